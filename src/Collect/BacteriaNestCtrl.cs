/*
 * Keeps only the bacteria object that matches the current stage on startup: Stage_1_1 keeps
 * objBacteriaA, Stage_2_1 keeps objBacteriaB, Stage_3_1 keeps objBacteriaC, and any other stage
 * destroys none of them.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Collect
{
	public class BacteriaNestCtrl : MonoBehaviour
	{
		// Public Members
		public GameObject objBacteriaA;
		public GameObject objBacteriaB;
		public GameObject objBacteriaC;

		private void Start()
		{
			switch (Common.StageIdManager.NowStageId)
			{
				case Common.StageIdManager.StageIdEnum.Stage_1_1:
					Destroy(objBacteriaB);
					Destroy(objBacteriaC);
					break;

				case Common.StageIdManager.StageIdEnum.Stage_2_1:
					Destroy(objBacteriaA);
					Destroy(objBacteriaC);
					break;

				case Common.StageIdManager.StageIdEnum.Stage_3_1:
					Destroy(objBacteriaA);
					Destroy(objBacteriaB);
					break;
			}
		}
	}
}
