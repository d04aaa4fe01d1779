using UnityEngine;

namespace TELRIRIX.ProgLink.Collect
{
	/// <summary>
	/// One bacteria of the stage: where it stands, which way it faces and what it drops when
	/// defeated. BacteriasCtrl sets Id and Hp when it builds the bacteria.
	/// </summary>
	public class BacteriaInfo
	{
		public Vector2Int Pos { get; }
		public float Direction { get; }
		public int ShowRedFruits { get; }
		public int ShowBlueFruits { get; }
		public int ShowPoison { get; }
		public int Id { get; set; }
		public int Hp { get; set; }

		public BacteriaInfo(Vector2Int pos, float direction, int showRedFruits, int showBlueFruits, int showPoison)
		{
			Pos = pos;
			Direction = direction;
			ShowRedFruits = showRedFruits;
			ShowBlueFruits = showBlueFruits;
			ShowPoison = showPoison;
		}
	}
}
