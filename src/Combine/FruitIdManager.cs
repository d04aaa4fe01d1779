/*
 * Defines the fruit data record and the starting fruits for each stage. FruitInfo carries id,
 * number, color and dust flag. FruitIdManager builds the fruit list for the current stage and
 * keeps a static running id counter.
 */
using System.Collections.Generic;
using TELRIRIX.ProgLink.Common;
using UnityEngine;

namespace TELRIRIX.ProgLink.Combine
{
    public class FruitInfo
    {
        public int Id { get; set; }
        public int Number { get; set; }

        /// <summary>
        /// ホコリの有無
        /// </summary>
        public bool IsDirty { get; set; }

        [HideInInspector]
        public FruitIdManager.FruitColor Color;

        public FruitInfo(int id, int number, FruitIdManager.FruitColor color, bool isDirty)
        {
            this.Id = id;
            this.Number = number;
            Color = color;
            IsDirty = isDirty;
        }
        /// <summary>
        /// Copies all four fields into a new, independent instance, so later edits to one don't
        /// reach the other.
        /// </summary>
        public FruitInfo(FruitInfo fruitInfo)
        {
            this.Id = fruitInfo.Id;
            this.Number = fruitInfo.Number;
            Color = fruitInfo.Color;
            IsDirty = fruitInfo.IsDirty;
        }
    }

    public class FruitIdManager
    {
        public enum FruitColor { None, Red, Blue };

        /// <summary>
        /// Static, so the counter is shared by all callers and only grows through UpdateFruitId;
        /// nothing here resets it.
        /// </summary>
        private static int _maxItemId = 7;
        public static int MaxItemId
        {
            get { return _maxItemId; }
        }

        public static void UpdateFruitId()
        {
            _maxItemId++;
        }

        public static List<FruitInfo> GetFruitsInfo()
        {
            // Ids start at 1 and rise by one per fruit, so Stage_3_2 yields ids 1, 2 and 3 with
            // numbers 7, 4 and 7, all dirty.
            int index = 1;
            List<FruitInfo> fruitInfos = new List<FruitInfo>();

            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_2:
                    fruitInfos.Add(new FruitInfo(index++, 4, FruitColor.Red, false));
                    fruitInfos.Add(new FruitInfo(index++, 5, FruitColor.Blue, false));
                    break;
                case StageIdManager.StageIdEnum.Stage_2_2:
                    fruitInfos.Add(new FruitInfo(index++, 6, FruitColor.Red, false));
                    fruitInfos.Add(new FruitInfo(index++, 7, FruitColor.Blue, false));
                    break;
                case StageIdManager.StageIdEnum.Stage_3_2:
                    fruitInfos.Add(new FruitInfo(index++, 7, FruitColor.Red, true));
                    fruitInfos.Add(new FruitInfo(index++, 4, FruitColor.Blue, true));
                    fruitInfos.Add(new FruitInfo(index++, 7, FruitColor.Blue, true));
                    break;
                default:
                    // Any other stage gets one red fruit of number 1, which
                    // CombineFruitCtrl.CanDivision would not split.
                    fruitInfos.Add(new FruitInfo(index++, 1, FruitColor.Red, false));
                    break;
            }

            return fruitInfos;
        }
    }
}
