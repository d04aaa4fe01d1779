/*
 * Keeps one static 6 by 6 grid of terrain types, filled for a stage by CreateMap and read through
 * position queries. GetTerrainType and IsPassableBlock treat any position outside the grid as None
 * or impassable, while SetTerrainType writes without a bounds check. CreateMap clears every cell
 * to None and then lays out the stage, so cells a stage does not name stay None and block
 * movement. GetBacteriaCount scans the whole grid.
 */
using TELRIRIX.ProgLink.Common;
using UnityEngine;

namespace TELRIRIX.ProgLink.Collect
{
    /// <summary>
    /// コネクトテトリスの地形を管理するクラス
    /// </summary>
    public class CollectMapManager : MonoBehaviour
    {
        /// <summary>地形の種類</summary>
        public enum TerrainType
        {
            None = 0,
            Road,
            Goal,
            Bacteria,
            Fruit,
            Poison,
            Pit
        }
        /// <summary>
        /// The array is sized from these values when the class is first initialized, while the
        /// bounds checks read the fields on each call.
        /// </summary>
        public static int MapWidth = 6;
        public static int MapHeight = 6;
        /// <summary>
        /// Indexed as [x, y], with x running along MapWidth and y along MapHeight.
        /// </summary>
        static CollectMapManager.TerrainType[,] collectMap = new TerrainType[MapWidth, MapHeight];

        /// <summary>
        /// 指定したブロックの地形を取得する
        /// </summary>
        /// <param name="pos">ブロック位置</param>
        static public CollectMapManager.TerrainType GetTerrainType(Vector2Int pos)
        {
            // Negative coordinates lie outside the grid and give None instead of throwing.
            if (pos.x < 0 || pos.y < 0)
                return CollectMapManager.TerrainType.None;

            // The upper bound is exclusive: with width 6, x = 5 reads the last column and x = 6
            // gives None.
            if (CollectMapManager.MapWidth <= pos.x || CollectMapManager.MapHeight <= pos.y)
                return CollectMapManager.TerrainType.None;

            return collectMap[pos.x, pos.y];
        }

        /// <summary>
        /// 指定したブロックの地形を変更する
        /// </summary>
        /// <param name="pos">ブロック位置</param>
        /// <param name="terrainType">地形の種類</param>
        static public void SetTerrainType(Vector2Int pos, CollectMapManager.TerrainType terrainType)
        {
            // No bounds check here; a position outside the grid throws IndexOutOfRangeException
            // from the array access.
            collectMap[pos.x, pos.y] = terrainType;
        }

        /// <summary>
        /// マップを生成する
        /// </summary>
        /// <param name="stageId">ステージID</param>
        static public void CreateMap(StageIdManager.StageIdEnum stageId)
        {
            //一旦全て未設定にしておく
            for (int y = 0; y < CollectMapManager.MapHeight; y++)
            {
                for (int x = 0; x < CollectMapManager.MapWidth; x++)
                {
                    // Because the grid is static, clearing first keeps cells of a previously built
                    // stage out of the new one.
                    collectMap[x, y] = CollectMapManager.TerrainType.None;
                }
            }

            //ステージを作る
            switch (stageId)
            {
                // Stage_1_1 runs along y = 0 from (1, 0) to a bacteria cell at (3, 0), then up
                // column x = 3 past pits at (3, 1) and (3, 3) to the goal at (3, 4).
                case StageIdManager.StageIdEnum.Stage_1_1:
                    collectMap[1, 0] = CollectMapManager.TerrainType.Road;
                    collectMap[2, 0] = CollectMapManager.TerrainType.Road;
                    collectMap[3, 0] = CollectMapManager.TerrainType.Bacteria;
                    collectMap[3, 1] = CollectMapManager.TerrainType.Pit;
                    collectMap[3, 2] = CollectMapManager.TerrainType.Road;
                    collectMap[3, 3] = CollectMapManager.TerrainType.Pit;
                    collectMap[3, 4] = CollectMapManager.TerrainType.Goal;
                    break;
                // Stage_2_1 and Stage_3_1 share a path with bacteria at (1, 0) and (1, 2) and the
                // goal at (1, 4); Stage_3_1 adds road at (2, 2) and a third bacteria at (3, 2).
                case StageIdManager.StageIdEnum.Stage_2_1:
                    collectMap[1, 0] = CollectMapManager.TerrainType.Bacteria;
                    collectMap[2, 0] = CollectMapManager.TerrainType.Road;
                    collectMap[3, 0] = CollectMapManager.TerrainType.Road;
                    collectMap[1, 1] = CollectMapManager.TerrainType.Road;
                    collectMap[1, 2] = CollectMapManager.TerrainType.Bacteria;
                    collectMap[1, 3] = CollectMapManager.TerrainType.Road;
                    collectMap[1, 4] = CollectMapManager.TerrainType.Goal;
                    break;
                case StageIdManager.StageIdEnum.Stage_3_1:
                    collectMap[1, 0] = CollectMapManager.TerrainType.Bacteria;
                    collectMap[2, 0] = CollectMapManager.TerrainType.Road;
                    collectMap[3, 0] = CollectMapManager.TerrainType.Road;
                    collectMap[1, 1] = CollectMapManager.TerrainType.Road;
                    collectMap[1, 2] = CollectMapManager.TerrainType.Bacteria;
                    collectMap[2, 2] = CollectMapManager.TerrainType.Road;
                    collectMap[3, 2] = CollectMapManager.TerrainType.Bacteria;
                    collectMap[1, 3] = CollectMapManager.TerrainType.Road;
                    collectMap[1, 4] = CollectMapManager.TerrainType.Goal;
                    break;
				// Stage_Demo_1 uses only road cells plus its goal at (0, 4), with no bacteria or
				// pits.
				case StageIdManager.StageIdEnum.Stage_Demo_1:
					collectMap[1, 0] = CollectMapManager.TerrainType.Road;
					collectMap[2, 0] = CollectMapManager.TerrainType.Road;
					collectMap[3, 0] = CollectMapManager.TerrainType.Road;
					collectMap[0, 1] = CollectMapManager.TerrainType.Road;
					collectMap[1, 1] = CollectMapManager.TerrainType.Road;
					collectMap[3, 1] = CollectMapManager.TerrainType.Road;
					collectMap[0, 2] = CollectMapManager.TerrainType.Road;
					collectMap[3, 2] = CollectMapManager.TerrainType.Road;
					collectMap[0, 3] = CollectMapManager.TerrainType.Road;
					collectMap[2, 3] = CollectMapManager.TerrainType.Road;
					collectMap[3, 3] = CollectMapManager.TerrainType.Road;
					collectMap[1, 4] = CollectMapManager.TerrainType.Road;
					collectMap[2, 4] = CollectMapManager.TerrainType.Road;
					collectMap[0, 4] = CollectMapManager.TerrainType.Goal;
					break;
				default:
                    // Tutorial_1 and any stage without its own case get a straight four-cell road
                    // along y = 0, with the goal at (3, 0).
                    collectMap[0, 0] = CollectMapManager.TerrainType.Road;
                    collectMap[1, 0] = CollectMapManager.TerrainType.Road;
                    collectMap[2, 0] = CollectMapManager.TerrainType.Road;
                    collectMap[3, 0] = CollectMapManager.TerrainType.Goal;
                    break;
            }
        }

        /// <summary>
        /// 指定したブロック位置が移動できるか取得する
        /// </summary>
        static public bool IsPassableBlock(Vector2Int pos)
        {
            bool result = false;

            //マップ外はfalse
            if (pos.x <= -1 || pos.y <= -1) return false;
            // Off-grid positions are impassable, so stepping off an edge is refused the same way
            // as a blocked cell.
            if (CollectMapManager.MapWidth <= pos.x || CollectMapManager.MapHeight <= pos.y) return false;

            switch (collectMap[pos.x, pos.y])
            {
                // Fruit and Poison cells can be entered; CreateMap never places them, so they
                // appear only through SetTerrainType.
                case TerrainType.Road://通れる
                case TerrainType.Goal:
                case TerrainType.Fruit:
                case TerrainType.Poison:
                    result = true;
                    break;
                case TerrainType.Bacteria://通れない
                case TerrainType.Pit:
                    result = false;
                    break;
                // None lands here, so unset cells block movement just like Bacteria and Pit.
                default://通れない
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// バイキンの数を取得する
        /// </summary>
        static public int GetBacteriaCount()
        {
            int bacteriaNum = 0;
            // Walks the array's own bounds rather than MapWidth and MapHeight; after CreateMap for
            // Stage_3_1 the count is 3.
            for (int i = collectMap.GetLowerBound(0); i <= collectMap.GetUpperBound(0); i++)
            {
                for (int j = collectMap.GetLowerBound(1); j <= collectMap.GetUpperBound(1); j++)
                {
                    if (collectMap[i, j] == TerrainType.Bacteria)
                        bacteriaNum += 1;
                }
            }
            return bacteriaNum;
        }
    }
}
