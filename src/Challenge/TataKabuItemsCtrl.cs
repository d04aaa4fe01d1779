/*
 * Shows or hides the hammer and helmet items of the player and the enemy, one object per method.
 * Init shows all four for a fresh round.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Challenge
{
	public class TataKabuItemsCtrl : MonoBehaviour
	{
		public GameObject objHammerItto;
		public GameObject objHelmetItto;
		public GameObject objHammerEnemy;
		public GameObject objHelmetEnemy;

		public void Init()
		{
			ShowHammerItto(true);
			ShowHelmetItto(true);
			ShowHammerEnemy(true);
			ShowHelmetEnemy(true);
		}

		public void ShowHammerItto(bool isShow)
		{
			objHammerItto.SetActive(isShow);
		}

		public void ShowHelmetItto(bool isShow)
		{
			objHelmetItto.SetActive(isShow);
		}

		public void ShowHammerEnemy(bool isShow)
		{
			objHammerEnemy.SetActive(isShow);
		}

		public void ShowHelmetEnemy(bool isShow)
		{
			objHelmetEnemy.SetActive(isShow);
		}
	}
}
