namespace TELRIRIX.ProgLink.Collect
{
	/// <summary>
	/// イット（プレイヤー）。The move directions are numeric-keypad codes: 2 down (south),
	/// 4 left (west), 6 right (east), 8 up (north).
	/// </summary>
	public class IttoPlayer
	{
		public enum MoveDirCode
		{
			South = 2,
			West = 4,
			East = 6,
			North = 8,
		}
	}
}
