/*
 * Builds the bacteria for the current stage and answers per-bacteria queries for other code. Init
 * picks a layout, which is randomised on Stage_2_1 and Stage_3_1. It clears the old children and
 * spawns one prefab clone per entry, giving each a BacteriaInfo with an Id and Hp. The other
 * methods then search the rebuilt list, either by that Id or by grid position, and pass the call
 * on to the matching BacteriaCtrl. Init must run before them, or every lookup finds nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELRIRIX.ProgLink.Collect
{
	public class BacteriasCtrl : MonoBehaviour
	{
		// Private Members
		List<BacteriaCtrl> listBacteriaCtrl = new List<BacteriaCtrl>();
		// Public Members
		public enum FruitType
		{
			None,
			Red,
			Blue,
			RedAndBrue,
			Poison,
		}
		public GameObject prefabBacteria;

		// Public
		public void Init()
		{
			// Each entry gives a grid cell, a Y rotation in degrees and fruit/poison counts;
			// stages not listed leave this empty, so nothing is spawned.
			List<BacteriaInfo> listBacteriaInfo = new List<BacteriaInfo>();

			switch (Common.StageIdManager.NowStageId)
			{
				case Common.StageIdManager.StageIdEnum.Stage_1_1:
					listBacteriaInfo.Add(new BacteriaInfo(pos: new Vector2Int(3, 0), direction: 270f, showRedFruits: 1, showBlueFruits: 1, showPoison: 0));
					break;
				case Common.StageIdManager.StageIdEnum.Stage_2_1:
					// A coin flip over Random.value swaps which of the two cells gets the fruit
					// and which the poison, so the poison cell changes between runs.
					if (Random.value < 0.5f)
					{
						listBacteriaInfo.Add(new BacteriaInfo(pos: new Vector2Int(1, 0), direction: 90f, showRedFruits: 1, showBlueFruits: 1, showPoison: 0));
						listBacteriaInfo.Add(new BacteriaInfo(pos: new Vector2Int(1, 2), direction: 180f, showRedFruits: 0, showBlueFruits: 0, showPoison: 1));
					}
					else
					{
						listBacteriaInfo.Add(new BacteriaInfo(pos: new Vector2Int(1, 0), direction: 90f, showRedFruits: 0, showBlueFruits: 0, showPoison: 1));
						listBacteriaInfo.Add(new BacteriaInfo(pos: new Vector2Int(1, 2), direction: 180f, showRedFruits: 1, showBlueFruits: 1, showPoison: 0));
					}
					break;

				case Common.StageIdManager.StageIdEnum.Stage_3_1:
					// Both branches use the same three cells; only the fruit and poison counts
					// move between them.
					if (Random.value < 0.5f)
					{
						listBacteriaInfo.Add(new BacteriaInfo(pos: new Vector2Int(1, 0), direction: 90f, showRedFruits: 0, showBlueFruits: 0, showPoison: 1));
						listBacteriaInfo.Add(new BacteriaInfo(pos: new Vector2Int(1, 2), direction: 180f, showRedFruits: 0, showBlueFruits: 1, showPoison: 0));
						listBacteriaInfo.Add(new BacteriaInfo(pos: new Vector2Int(3, 2), direction: 270f, showRedFruits: 1, showBlueFruits: 1, showPoison: 0));
					}
					else
					{
						listBacteriaInfo.Add(new BacteriaInfo(pos: new Vector2Int(1, 0), direction: 90f, showRedFruits: 1, showBlueFruits: 1, showPoison: 0));
						listBacteriaInfo.Add(new BacteriaInfo(pos: new Vector2Int(1, 2), direction: 180f, showRedFruits: 0, showBlueFruits: 0, showPoison: 1));
						listBacteriaInfo.Add(new BacteriaInfo(pos: new Vector2Int(3, 2), direction: 270f, showRedFruits: 0, showBlueFruits: 1, showPoison: 0));
					}
					break;
			}

			// Unity's Destroy takes effect at the end of the frame, so the old children still
			// exist briefly, but the list below is rebuilt and only tracks the new clones.
			foreach (Transform item in transform)
			{
				Destroy(item.gameObject);
			}

			listBacteriaCtrl.Clear();
			foreach (BacteriaInfo item in listBacteriaInfo)
			{
				GameObject clone = Instantiate(prefabBacteria, transform);
				// Grid x maps to local X and grid y to local Z, for example cell (1,2) becomes (1,
				// 0, 2) under this transform.
				clone.transform.localPosition = new Vector3(item.Pos.x, 0f, item.Pos.y);
				// The list count before Add serves as the index, giving names "Bacteria_00",
				// "Bacteria_01" and so on, and the same value becomes the Id.
				clone.name = "Bacteria_" + listBacteriaCtrl.Count.ToString("00");
				clone.transform.Rotate(0f, item.Direction, 0f);
				item.Id = listBacteriaCtrl.Count;
				// Random.Range with ints excludes the upper bound, so Stage_3_1 bacteria get 2, 3
				// or 4 HP; all other stages get 1.
				item.Hp = (Common.StageIdManager.NowStageId == Common.StageIdManager.StageIdEnum.Stage_3_1) ? Random.Range(2, 5) : 1;
				clone.GetComponent<BacteriaCtrl>().SetBacteriaInfo(item);
				listBacteriaCtrl.Add(clone.GetComponent<BacteriaCtrl>());
			}
		}

		/// <summary>
		/// Forwards to the first bacteria with this Id; an unknown id takes nothing and returns
		/// FruitType.None.
		/// </summary>
		public FruitType TakeFruit(int id)
		{
			FruitType take = FruitType.None;
			foreach (BacteriaCtrl item in listBacteriaCtrl)
			{
				if (item.BacteriaInfo.Id == id)
				{
					take = item.TakeFruit();
					break;
				}
			}
			return take;
		}

		/// <summary>
		/// Sums the fruit counts of all spawned bacteria; it returns 0 before Init or on a stage
		/// with no layout.
		/// </summary>
		public int GetFruitCount()
		{
			int count = 0;
			foreach (BacteriaCtrl item in listBacteriaCtrl)
			{
				count += item.GetFruitCount();
			}
			return count;
		}

		/// <summary>
		/// Applies damage only to the first bacteria with a matching Id; an unknown id is ignored.
		/// </summary>
		public void SetDamageBacteria(int bacteriaId, int damage)
		{
			foreach (BacteriaCtrl item in listBacteriaCtrl)
			{
				if (item.BacteriaInfo.Id == bacteriaId)
				{
					item.SetDamage(damage);
					return;
				}
			}
		}

		/// <summary>
		/// Matches on the grid cell given at spawn, not on the current world position; it returns
		/// null when no bacteria sits on the cell.
		/// </summary>
		public BacteriaInfo GetBacteriaInfo(Vector2Int pos)
		{
			BacteriaInfo bacteriaInfo = null;
			foreach (BacteriaCtrl item in listBacteriaCtrl)
			{
				if (pos.x == item.BacteriaInfo.Pos.x
					&& pos.y == item.BacteriaInfo.Pos.y)
				{
					bacteriaInfo = item.BacteriaInfo;
					break;
				}
			}
			return bacteriaInfo;
		}

		/// <summary>
		/// Returns false for a cell with no bacteria, which is the same answer as a bacteria that
		/// shows no fruit.
		/// </summary>
		public bool IsShowFruit(Vector2Int pos)
		{
			bool isShow = false;
			foreach (BacteriaCtrl item in listBacteriaCtrl)
			{
				if (pos.x == item.BacteriaInfo.Pos.x
					&& pos.y == item.BacteriaInfo.Pos.y)
				{
					isShow = item.IsShowFruit();
					break;
				}
			}
			return isShow;
		}

		/// <summary>
		/// Like IsShowFruit, a cell with no bacteria reads as false.
		/// </summary>
		public bool IsShowPoison(Vector2Int pos)
		{
			bool isShow = false;
			foreach (BacteriaCtrl item in listBacteriaCtrl)
			{
				if (pos.x == item.BacteriaInfo.Pos.x
					&& pos.y == item.BacteriaInfo.Pos.y)
				{
					isShow = item.IsShowPoison();
					break;
				}
			}
			return isShow;
		}
	}
}
