/*
 * Runs the two stands, sword on one side and armor on the other, that fruits are placed on, and
 * decides whether a stand's fruits complete the recipe for the current stage.
 * `MoveItemToMakingUnit` animates a fruit toward a stand and, after a delay, parents it there and
 * lays it out. It then checks, in this order: a blast if that stand was already complete, a red
 * sword match, then a blue armor match. A completed stand is emptied and marked with
 * `IsExistSword` or `IsExistArmor`, and `IsCompletedSwordAndArmor` reports when both are set.
 * `Init` cancels any pending placement and resets both stands.
 */
using UnityEngine;
using UnityEngine.UI;
using TELRIRIX.ProgLink.Common;
using static TELRIRIX.ProgLink.Combine.MakingUnitCtrl;

namespace TELRIRIX.ProgLink.Combine
{
    /// <summary>
    /// メイキングユニット
    /// </summary>
    public class MakingUnitCtrl : MonoBehaviour
    {
        // 調合ユニット
        public enum MakingUnitType
        {
            /// <summary>
            /// Chooses which stand, its items parent and its animator a call acts on.
            /// </summary>
            Sword,
            Armor,
        }

        //----------------------------------------------------------------------------------

        /// <summary>印カウント情報</summary>
        public Transform makingUnitSwordItems;                      //剣判定の印左側
        /// <summary>
        /// Each child of these transforms is a fruit placed on that stand. The recipe checks count
        /// and read these children.
        /// </summary>
        public Transform makingUnitArmorItems;  //鎧判定の印右側
        /// <summary>印アニメーター</summary>
        public Animator animatorMakingUnitA;           //剣判定の印左側
        public Animator animatorMakingUnitB;   //鎧判定の印右側

        /// <summary>プレイヤーコントローラ</summary>
        public CombinePlayerCtrl combineIttoCtrl;           //プレイヤー

        /// <summary>印看板にテキストを入れる</summary>
        public Text textSignBoardLBCount;                   //剣判定の数値（左下）
        public Text textSignBoardRBCount;                   //鎧判定の数値（右上）

        /// <summary>
        /// `IsPlaying` is cleared in the placement callback only when nothing completes. The blast
        /// and success paths leave it set, and the stand's `SetAnimationOver` clears it.
        /// `IsExistSword` and `IsExistArmor` are set on success and cleared by `Init` for that
        /// stand.
        /// </summary>
        public bool IsPlaying { get; set; } = false;
        public bool IsExistSword { get; set; } = false;
        public bool IsExistArmor { get; set; } = false;
        Coroutine _coroutine;

        //----------------------------------------------------------------------------------

        private void Start()
        {
            // The sign text shows the numbers that the two recipe checks require for the same
            // stage. On other stages the text is left as it is.
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_2:
                    textSignBoardLBCount.text = "<color=red>➊➊</color>";
                    textSignBoardRBCount.text = "<color=blue>➌</color>";
                    break;
                case StageIdManager.StageIdEnum.Stage_2_2:
                    textSignBoardLBCount.text = "<color=red>➊➋</color>";
                    textSignBoardRBCount.text = "<color=blue>➋➌</color>";
                    break;
                case StageIdManager.StageIdEnum.Stage_3_2:
                    textSignBoardLBCount.text = "<color=red>➌➍</color>";
                    textSignBoardRBCount.text = "<color=blue>➌➍</color>";
                    break;
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Init()
        {
            // Stopping the pending placement prevents its callback from parenting a fruit onto a
            // stand that has just been cleared.
            if(_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
            }
            Init(MakingUnitType.Sword);
            Init(MakingUnitType.Armor);
            IsPlaying = false;
        }
        /// <summary>
        /// 指定した判定部分の初期化処理
        /// </summary>
        private void Init(MakingUnitType makingUnitType)
        {
            // Destroys the fruits on one stand, sets that stand's "Init" animator trigger and
            // clears its completion flag.
            if (makingUnitType == MakingUnitType.Sword)
            {
                ProgLinkCommon.DestroyChildren(makingUnitSwordItems.gameObject);
                animatorMakingUnitA.SetTrigger("Init");
                IsExistSword = false;
            }
            else
            {
                ProgLinkCommon.DestroyChildren(makingUnitArmorItems.gameObject);
                animatorMakingUnitB.SetTrigger("Init");
                IsExistArmor = false;
            }
        }

        //----------------------------------------------------------------------------------
        /*メイキングユニットのくぼみに収めるアイテムの操作
////////////////////////////////////////////////////////*/

        /// <summary>
        /// アイテムをメイキングユニットに移動する
        /// </summary>
        public void MoveItemToMakingUnit(GameObject item, MakingUnitType makingUnitType)
        {
            IsPlaying = true;

            Transform transformItems = (makingUnitType == MakingUnitType.Sword) ? makingUnitSwordItems.transform : makingUnitArmorItems.transform;
            int itemCount = (makingUnitType == MakingUnitType.Sword) ? makingUnitSwordItems.childCount : makingUnitArmorItems.childCount;

            // The animation targets the stand's origin for the first fruit and a point 1.5 units
            // higher for later ones. The final position is set later by `LineUpItem`.
            item.GetComponent<CombineFruitCtrl>().StartPutFruitAnimation(item.transform.position, transformItems.position + ((itemCount == 0) ? Vector3.zero : Vector3.up * 1.5f));
            // Plays the clip assigned to this object's own `AudioSource`.
            GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);

            // After 3 seconds the fruit is parented to the stand, so the checks below count it.
            _coroutine = StartCoroutine(Coroutine(3.0f, () =>
            {
                //アイテムが存在しない時
                if (item == null) return;

                item.transform.parent = transformItems;
                item.transform.localPosition = Vector3.zero;

                LineUpItem();

                //完成している場合はブラッシュ出現
                if (makingUnitType == MakingUnitType.Sword && IsExistSword)
                {
                    // Placing a fruit on a stand that is already complete sets off the blast,
                    // empties the stand, calls `SetException` and skips the recipe checks.
                    animatorMakingUnitA.SetTrigger("Blast");
                    Init(MakingUnitType.Sword);
                    combineObjectsCtrl.SetException();
                    return;
                }
                else if (makingUnitType == MakingUnitType.Armor && IsExistArmor)
                {
                    animatorMakingUnitB.SetTrigger("Blast");
                    Init(MakingUnitType.Armor);
                    combineObjectsCtrl.SetException();
                    return;
                }

                //イットイのハーブw生成用の判定
                if (IsCompletedStandRed())
                {
                    // The red check runs first, whichever stand got the fruit. `Init` clears
                    // `IsExistSword`, so the flag must be set after it.
                    Init(MakingUnitType.Sword);
                    animatorMakingUnitA.SetTrigger("SuccessSowrd");
                    IsExistSword = true;
                }
                else if (IsCompletedStandBlue())
                {
                    Init(MakingUnitType.Armor);
                    animatorMakingUnitB.SetTrigger("SuccessArmor");
                    IsExistArmor = true;
                }
                else
                {
                    // This is the only path in the callback that clears `IsPlaying`.
                    IsPlaying = false;
                }
            }));
        }

        /// <summary>
        /// 指定時間待ってから指定関数を呼ぶ
        /// </summary>
        /// <param name="waitTime"></param>
        /// <returns></returns>
        System.Collections.IEnumerator Coroutine(float waitTime, System.Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }

        /// <summary>
        /// 剣判定結果
        /// </summary>
        private bool IsCompletedStandRed()
        {
            // 足りないアイテムリスト
            var needItems = new System.Collections.Generic.List<FruitInfo>();
            // The recipe depends on the stage. On any other stage the list stays empty, so the
            // count check below fails once the stand holds a fruit.
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_2:
                    needItems.Add(new FruitInfo(-1, 1, FruitIdManager.FruitColor.Red, false));
                    needItems.Add(new FruitInfo(-1, 1, FruitIdManager.FruitColor.Red, false));
                    break;
                case StageIdManager.StageIdEnum.Stage_2_2:
                    needItems.Add(new FruitInfo(-1, 1, FruitIdManager.FruitColor.Red, false));
                    needItems.Add(new FruitInfo(-1, 2, FruitIdManager.FruitColor.Red, false));
                    break;
                case StageIdManager.StageIdEnum.Stage_3_2:
                    needItems.Add(new FruitInfo(-1, 3, FruitIdManager.FruitColor.Red, false));
                    needItems.Add(new FruitInfo(-1, 4, FruitIdManager.FruitColor.Red, false));
                    break;
            }

            // アイテム個数のチェック
            if (makingUnitSwordItems.childCount != needItems.Count)
            {
                // The stand must hold exactly as many fruits as the recipe lists.
                return false;
            }

            // 剣の印上のアイテム
            var items = new System.Collections.Generic.List<CombineFruitCtrl>();
            foreach (Transform itemTra in makingUnitSwordItems)
            {
                items.Add(itemTra.GetComponent<CombineFruitCtrl>());
            }

            // 足りないアイテムリストへ減算していく
            for (int i = needItems.Count - 1; 0 <= i; --i)
            {
                // Each recipe entry takes the first unused fruit that matches it. For Stage_2_2
                // with fruits (red 2, red 1): entry 1 (red 2) takes the first fruit, then entry 0
                // (red 1) takes the second, leaving the list empty, so the check returns true.
                foreach (var fruitCtrl in items)
                {
                    var itemInfo = fruitCtrl.FruitInfo;
                    // Every recipe entry has IsDirty false, so a dirty fruit never matches.
                    if (itemInfo.Number == needItems[i].Number && itemInfo.Color == needItems[i].Color && itemInfo.IsDirty == needItems[i].IsDirty)
                    {
                        needItems.RemoveAt(i);
                        // The matched fruit is dropped so it cannot fill a second entry. The
                        // `break` right after it ends the `foreach` over the list that was just
                        // changed.
                        items.Remove(fruitCtrl);
                        break;
                    }
                }
            }

            // 足りないアイテムが0個であればtrueを返す
            if (needItems.Count != 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 鎧判定結果
        /// </summary>
        private bool IsCompletedStandBlue()
        {
            // 足りないアイテムリスト
            var needItems = new System.Collections.Generic.List<FruitInfo>();
            // The blue recipe for each stage. As with red, any other stage gives an empty list.
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_2:
                    needItems.Add(new FruitInfo(-1, 3, FruitIdManager.FruitColor.Blue, false));
                    break;
                case StageIdManager.StageIdEnum.Stage_2_2:
                    needItems.Add(new FruitInfo(-1, 2, FruitIdManager.FruitColor.Blue, false));
                    needItems.Add(new FruitInfo(-1, 3, FruitIdManager.FruitColor.Blue, false));
                    break;
                case StageIdManager.StageIdEnum.Stage_3_2:
                    needItems.Add(new FruitInfo(-1, 3, FruitIdManager.FruitColor.Blue, false));
                    needItems.Add(new FruitInfo(-1, 4, FruitIdManager.FruitColor.Blue, false));
                    break;
            }

            // アイテム個数のチェック
            if (makingUnitArmorItems.childCount != needItems.Count)
            {
                return false;
            }

            // 足りないアイテムリストへ減算していく
            for (int i = needItems.Count - 1; 0 <= i; --i)
            {
                // Each remaining entry is checked against the stand's children in sibling order.
                foreach (Transform itemTra in makingUnitArmorItems)
                {
                    var fruitCtrl = itemTra.GetComponent<CombineFruitCtrl>();
                    var itemInfo = fruitCtrl.FruitInfo;
                    if (itemInfo.Number == needItems[i].Number && itemInfo.Color == needItems[i].Color && itemInfo.IsDirty == needItems[i].IsDirty)
                    {
                        needItems.RemoveAt(i);
                        break;
                    }
                }
            }

            // 足りないアイテムが0個であればtrueを返す
            if (needItems.Count != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// フルーツを横に並べる
        /// </summary>
        public void LineUpItem()
        {
            // Uses a spacing of 2.1 units. The sword row is centred on its parent, and the armor
            // row starts at the parent and grows toward +x.
            float distance = 2.1f;

            for (int i = 0; i < makingUnitSwordItems.childCount; i++)
            {
                // For example, 2 sword fruits sit at -1.05 and 1.05.
                makingUnitSwordItems.GetChild(i).localPosition = new Vector3(distance * i - distance * (makingUnitSwordItems.childCount - 1) / 2f, 0f, 0f);
            }

            for (int i = 0; i < makingUnitArmorItems.childCount; i++)
            {
                // For example, 2 armor fruits sit at 0 and 2.1.
                makingUnitArmorItems.GetChild(i).localPosition = new Vector3(distance * i, 0f, 0f);
            }
        }

        /// <summary>
        /// 剣と鎧の判定済みかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsCompletedSwordAndArmor()
        {
            // True only while both stands hold a completed result; either stand's `Init` makes it
            // false again.
            return IsExistSword && IsExistArmor;
        }

        //----------------------------------------------------------------------------------

        /*オーブのハンドリング　作成場所は書く決まっているので参照が必要
        ////////////////////////////////////////////////////////////////*/
        [SerializeField] private CombineObjectsCtrl combineObjectsCtrl;
    }
}
