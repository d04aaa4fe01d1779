/*
 * Coordinates the combine stage's scene objects and routes stage commands to them: the table
 * (InputUnitCtrl), the area in front of the character (FilterUnitCtrl), the sword and armor area
 * (MakingUnitCtrl) and the character performance (CombinePlayerCtrl). The first Init clears the
 * table and plays the put-front performance. When the character reports that PutFruits has
 * finished, FinishOpeningAnimation notifies CombineCtrl and fills the table. Command methods move
 * fruits between units and start the matching performance, and GetStageProgress works out success
 * or failure from the making unit and the table.
 */
using System.Collections.Generic;
using UnityEngine;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Combine
{
    public class CombineObjectsCtrl : StageObjectsCtrl
    {
        #region 変数
        /// <summary>
        /// 入力ユニットの表示をコントロールするクラス
        /// </summary>
        [SerializeField]
        public InputUnitCtrl inputUnitCtrl;

        /// <summary>
        /// 結合エリアの表示をコントロールするクラス
        /// </summary>
        [SerializeField]
        public FilterUnitCtrl filterUnitCtrl;

        /// <summary>
        /// 作成ユニットの表示をコントロールするクラス
        /// </summary>
        [SerializeField]
        public MakingUnitCtrl makingUnitCtrl;

        /// <summary>
        /// 演出表示をコントロールするクラス
        /// </summary>
        [SerializeField]
        public CombinePlayerCtrl combinePlayerCtrl;

        /// <summary>
        /// Used to report the end of the opening and to set the exception flag.
        /// </summary>
        public CombineCtrl combineCtrl;

        /// <summary>
        /// ↳
        /// オープニングアニメーション再生完了前
        /// </summary>
        private bool isPlayOpeningAnimation = true;

        /// <summary>
        /// True while any of the three animated units still reports playing; each unit clears its
        /// own flag.
        /// </summary>
        public override bool IsPlayingAnimation()
        {
            return inputUnitCtrl.IsPlaying || makingUnitCtrl.IsPlaying || combinePlayerCtrl.IsPlaying;
        }

        #endregion 変数

        #region メソッド
        /// <summary> 
        /// 初期化
        /// </summary>
        /// <param name="isInitialize">プレイヤーが指定した方法で結合を行うとき</param>
        public void Init(bool isInitialize)
        {
            // The base StageObjectsCtrl initialization runs before any unit is reset.
            this.Init();

            // The first Init plays the opening where the fruits are placed; the table is filled
            // later by FinishOpeningAnimation and not here.
            if (this.isPlayOpeningAnimation)
            {
                this.inputUnitCtrl.DeleteAll();
                AnimatePutFrontOrb();
                this.isPlayOpeningAnimation = false;
            } else {
                // Later calls pass the player's choice straight to the table unit.
                this.inputUnitCtrl.Init(isInitialize);
            }
            // These three units are reset on every call, whether or not the opening plays.
            this.filterUnitCtrl.Init();
            this.makingUnitCtrl.Init();
            this.combinePlayerCtrl.Init();
        }

        /// <summary>
        /// Starts the opening performance; the table stays empty until FinishOpeningAnimation runs.
        /// </summary>
        private void AnimatePutFrontOrb()
        {
            this.combinePlayerCtrl.Play(CombinePlayerCtrl.ActionId.PutFrontItem, "");
            this.inputUnitCtrl.DeleteAll();
        }

        /// <summary>
        /// 結合前のエリアの初期化
        /// </summary>
        public void InitFilterUnitCtrl() {
            this.filterUnitCtrl.Init();
        }
        /// <summary>
        /// 結合の進捗以外のUnitを初期化。
        /// </summary>
        public void InitOtherInputUnit()
        {
            // Matches the tail of Init and leaves the table and its fruit order untouched.
            this.filterUnitCtrl.Init();
            this.makingUnitCtrl.Init();
            this.combinePlayerCtrl.Init();
        }

        /// <summary>
        /// 次に選択候補になっている実をランダムで教えるメソッド
        /// </summary>
        /// <returns></returns>
        public Vector2Int GetNextItemIdRandom()
        {
            return this.inputUnitCtrl.GetNextItemRandom();
        }

        /// <summary>
        /// 指定した色を持つ実をランダムで教えるメソッド
        /// </summary>
        /// <returns></returns>
        public Vector2Int GetFruitId(FruitIdManager.FruitColor color)
        {
            return this.inputUnitCtrl.GetFruitId(color);
        }

        /// <summary>
        /// 指定した実の番号をもつ実をランダムで教えるメソッド
        /// </summary>
        /// <returns></returns>
        public Vector2Int GetFruitId(int number)
        {
            return this.inputUnitCtrl.GetFruitId(number);
        }

        /// <summary>
        /// 結合ユニットの先頭の実を処理する。
        /// </summary>
        public void EatFruit()
        {
            this.filterUnitCtrl.EatFruits();
        }

        /// <summary>
        /// 結合エリアの実の状態を取得する
        /// 
        /// Key：ユニークID
        /// Value：実の情報
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, int> GetAllItems()
        {
            return this.inputUnitCtrl.GetAllItems();
        }

        /// <summary>
        /// 結合エリアの先頭の実を移し替える
        /// 
        /// 剣もしくは防具のエリア側に入力します。
        /// </summary>
        public void TranslateItem(MakingUnitCtrl.MakingUnitType makingUnitType, string orderName)
        {
            // GetLastItem returns (-1, -1) when nothing is held, so a negative x means there is no
            // fruit to move.
            Vector2Int result = this.filterUnitCtrl.GetLastItem();
            bool isExistObj = 0 <= result.x;
            if (isExistObj)
            {
                GameObject lastObj = filterUnitCtrl.GetItemObject(result.x);
                // If the held id has no matching object, the method stops without playing any
                // performance.
                if (lastObj == null)
                {
                    return;
                }
                this.makingUnitCtrl.MoveItemToMakingUnit(lastObj, makingUnitType);
            }

            // Sword maps to the left animation and every other type to the right; isShowX is true
            // only when nothing was moved, so a call with an empty front area plays PutLeft or
            // PutRight with the X mark.
            if (makingUnitType == MakingUnitCtrl.MakingUnitType.Sword)
            {
                combinePlayerCtrl.Play(CombinePlayerCtrl.ActionId.PutLeft, orderName, !isExistObj);
            }
            else
            {
                combinePlayerCtrl.Play(CombinePlayerCtrl.ActionId.PutRight, orderName, !isExistObj);
            }
        }

        /// <summary>
        /// クリア扱いしない例外開始が有効にされました。
        /// </summary>
        public void SetException()
        {
            //コンテナコンポーネント経由でメンバを変更
            combineCtrl._isException = true;
        }

        /// <summary>
        /// ユニークIDをもつアイテムを、結合エリアの前方に移動する
        /// </summary>
        public void SetItemToFilterUnit(int itemId, string kotonohaName)
        {
            // An itemId of -1 is still passed to the table unit, and it also turns on the X mark
            // in the performance.
            inputUnitCtrl.MoveOrbFromTableToItto(itemId);
            bool isShowX = itemId == -1;
            combinePlayerCtrl.Play(CombinePlayerCtrl.ActionId.TakeItem, kotonohaName, isShowX);
        }

        public StageCtrl.StageProgress GetStageProgress()
        {
            // Completion is checked first, so a finished sword and armor counts as success even
            // when the table is empty; an empty table without completion is failure, and anything
            // else keeps the stage running.
            if (this.makingUnitCtrl.IsCompletedSwordAndArmor())
            {
                return StageCtrl.StageProgress.Success;
            }
            else if (this.inputUnitCtrl.GetAllItems().Count == 0
                && !this.makingUnitCtrl.IsCompletedSwordAndArmor())
            {
                return StageCtrl.StageProgress.Feild;
            }
            else
            {
                return StageCtrl.StageProgress.Running;
            }
        }

        /// <summary>
        /// LINKLE編から呼ばれる。
        /// </summary>
        /// <param name="actionId"></param>
        public void Play(CombinePlayerCtrl.ActionId actionId, string textOrder = "", bool isShowX = false)
        {
            this.combinePlayerCtrl.Play(actionId, textOrder, isShowX);
        }

        /// <summary>
        /// 上に乗せている実をロックする。
        /// </summary>
        /// <param name="isLock">ロックする場合は true</param>
        public void LockFruits(bool isLock)
        {
            inputUnitCtrl.LockFruits(isLock);
        }

        /// <summary>
        /// プレイヤー操作による実の上下入れ替えを保存する。
        /// </summary>
        public void SaveFruits()
        {
            inputUnitCtrl.SaveFruits();
        }

        /// <summary>
        /// 持っている実の情報を取得する。
        /// </summary>
        /// <returns></returns>
        public FruitInfo GetHavingFruitInfo()
        {
            // Reads the first child of the front area, or null when it holds nothing.
            return filterUnitCtrl.GetFruitInfo();
        }

        /// <summary>
        /// 積まれている実の数を取得する。
        /// </summary>
        /// <returns>積まれている実の数を返す。</returns>
        public int GetFruitCountOnTable()
        {
            // Counts the entries of the table's item dictionary.
            return this.inputUnitCtrl.GetAllItems().Count;
        }

        public bool IsCompletedSwordAndArmor()
        {
            return this.makingUnitCtrl.IsCompletedSwordAndArmor();
        }

        /// <summary>
        /// ↳
        /// 結合エリア上の実に積もっているホコリを一つ減らす。
        /// </summary>
        public void HideFruitDust()
        {
            // Affects only the first fruit in the front area and does nothing when the area is
            // empty.
            this.filterUnitCtrl.HideFruitDust();
        }

        #endregion メソッド

        /// <summary>
        /// ↳
        /// 七つの実を置く演出が再生完了したことを告知する。
        /// </summary>
        public void FinishOpeningAnimation()
        {
            // Reached through CombinePlayerCtrl.SetAnimationOver with PutFruits; CombineCtrl is
            // told first, then the table is filled with the initialization flag set to true.
            this.combineCtrl.FinishOpeningAnimation();
            this.inputUnitCtrl.Init(true);
        }
    }
}
