using UnityEngine;

namespace TELRIRIX.ProgLink.Collect
{
	/// <summary>
	/// One bacteria on the map. It blocks its cell until its HP reaches 0; then it is gone and
	/// the cell shows what it held (poison, fruit or nothing) until Itto takes it.
	/// </summary>
	public class BacteriaCtrl : MonoBehaviour
	{
		// Public Members
		public GameObject objBacteria;
		public GameObject objRedFruit;
		public GameObject objBlueFruit;
		public GameObject objPoison;

		// Private Members
		BacteriaInfo bacteriaInfo;
		int redFruits;
		int blueFruits;
		int poison;

		public BacteriaInfo BacteriaInfo
		{
			get { return bacteriaInfo; }
		}

		public void SetBacteriaInfo(BacteriaInfo info)
		{
			bacteriaInfo = info;
			redFruits = info.ShowRedFruits;
			blueFruits = info.ShowBlueFruits;
			poison = info.ShowPoison;
			UpdateView();
		}

		public void SetDamage(int damage)
		{
			if (bacteriaInfo.Hp <= 0)
			{
				return;
			}
			bacteriaInfo.Hp = Mathf.Max(bacteriaInfo.Hp - damage, 0);
			if (bacteriaInfo.Hp == 0)
			{
				// 倒したらマスを落とした物にする
				CollectMapManager.TerrainType terrainType = CollectMapManager.TerrainType.Road;
				if (0 < poison)
				{
					terrainType = CollectMapManager.TerrainType.Poison;
				}
				else if (0 < GetFruitCount())
				{
					terrainType = CollectMapManager.TerrainType.Fruit;
				}
				CollectMapManager.SetTerrainType(bacteriaInfo.Pos, terrainType);
			}
			UpdateView();
		}

		/// <summary>
		/// Takes everything this bacteria dropped; poison comes before fruit.
		/// </summary>
		public BacteriasCtrl.FruitType TakeFruit()
		{
			BacteriasCtrl.FruitType take = BacteriasCtrl.FruitType.None;
			if (0 < poison)
			{
				take = BacteriasCtrl.FruitType.Poison;
			}
			else if (0 < redFruits && 0 < blueFruits)
			{
				take = BacteriasCtrl.FruitType.RedAndBrue;
			}
			else if (0 < redFruits)
			{
				take = BacteriasCtrl.FruitType.Red;
			}
			else if (0 < blueFruits)
			{
				take = BacteriasCtrl.FruitType.Blue;
			}
			redFruits = 0;
			blueFruits = 0;
			poison = 0;
			UpdateView();
			return take;
		}

		public int GetFruitCount()
		{
			return redFruits + blueFruits;
		}

		public bool IsShowFruit()
		{
			return bacteriaInfo.Hp <= 0 && 0 < GetFruitCount();
		}

		public bool IsShowPoison()
		{
			return bacteriaInfo.Hp <= 0 && 0 < poison;
		}

		void UpdateView()
		{
			bool isDefeated = bacteriaInfo.Hp <= 0;
			objBacteria.SetActive(!isDefeated);
			objRedFruit.SetActive(isDefeated && 0 < redFruits);
			objBlueFruit.SetActive(isDefeated && 0 < blueFruits);
			objPoison.SetActive(isDefeated && 0 < poison);
		}
	}
}
