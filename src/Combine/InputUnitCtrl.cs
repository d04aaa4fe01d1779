/*
 * Keeps the row of fruits a player splits and hands on, using the children of `items` as the only
 * record of which fruits exist. `DeployFruit` builds the row from `FruitIdManager` and saves a
 * snapshot, and `LoadFruits` rebuilds the row from that snapshot later. `DivisionItem` replaces
 * one fruit with two halves in the same place. The query methods return a fruit's Id and Number,
 * or (-1,-1), and `MoveOrbFromTableToItto` takes one of those Ids. That method animates the fruit
 * and, after a delay, moves it into the filter unit's row. `IsPlaying` and `_coroutine` track that
 * pending move so `Init` can cancel it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Combine
{
    /// <summary>
    /// インプットハンドラー
    /// ●集める元になるフルーツを管理するクラス
    /// </summary>
    public class InputUnitCtrl : MonoBehaviour
    {
        /// <summary>
        /// These two references are used only at the end of `DivisionItem`, to hide the internal
        /// tutorial and force the cats' balloon.
        /// </summary>
        [SerializeField] CombineUICtrl combineUICtrl;
        [SerializeField] Collect.CatsCtrl catsCtrl;
        public GameObject itemPrefab;
        /// <summary>
        /// Each child of this transform is one fruit. Layout, queries, saving and locking all read
        /// the children in sibling order, so that order is the row's left-to-right order.
        /// </summary>
        public Transform items;
        /// <summary>
        /// This is where `MoveOrbFromTableToItto` sends a fruit. It must carry a `FilterUnitCtrl`,
        /// whose `items` becomes the fruit's new parent.
        /// </summary>
        public Transform filterUnit;
        public AudioClip clipTakeItem;
        public AudioClip clipDivisionItem;
        public AudioClip clipDivisionAllItem;
        public GameObject effectSmoke;

        /// <summary>
        /// These are scratch results: `GetDivisionResult` writes the two halves and `GetItemId`
        /// writes `maxItemId` (the value read after `FruitIdManager.UpdateFruitId`). `DivisionItem`
        /// reads each one right after the call that sets it, so each call must come before the
        /// `FruitInfo` it feeds.
        /// </summary>
        int divisionA;
        int divisionB;
        int maxItemId;

        /// <summary>
        /// Set to true when a move to the filter unit starts. It is cleared by that move's delayed
        /// callback, by an early return on a negative Id, or by `Init`.
        /// </summary>
        public bool IsPlaying { get; set; } = false;

        /// <summary>
        /// Holds the pending delayed callback of `MoveOrbFromTableToItto` so that `Init` can stop
        /// it.
        /// </summary>
        Coroutine _coroutine;

        //----------------------------------------------------------------------------------

        /// <summary>
        /// フルーツの分割
        /// </summary>
        /// <param name="itemNumber">分割するフルーツの値</param>
        /// <param name="item">分割するフルーツオブジェクト</param>
        public void DivisionItem(int itemNumber, GameObject item)
        {
            //位置を取っておく
            int siblingIndex = item.transform.GetSiblingIndex();
            // The sibling index and `FruitInfo` are read before the fruit is destroyed.
            // `DestroyImmediate` removes the fruit from the hierarchy at once, so the index is
            // free and `childCount` is correct for `LineUpItem`. Both halves keep the original's
            // Color and IsDirty.
            FruitInfo fruitInfo = item.GetComponent<CombineFruitCtrl>().FruitInfo;

            //分割する前のフルーツを消す
            DestroyImmediate(item);
            //分割後の値を取得
            GetDivisionResult(itemNumber);
            //フルーツのID取得
            GetItemId();
            //分割後を生成
            FruitInfo fruitInfoA = new FruitInfo(maxItemId, divisionA, fruitInfo.Color, fruitInfo.IsDirty);
            InstantiateItem(fruitInfoA, siblingIndex);
            //フルーツのID取得
            GetItemId();
            //分割後を生成
            FruitInfo fruitInfoB = new FruitInfo(maxItemId, divisionB, fruitInfo.Color, fruitInfo.IsDirty);
            // Both halves go to the same index, so B pushes A one place to the right. For example,
            // splitting 7 at index 1 leaves 4 at index 1 and 3 at index 2.
            InstantiateItem(fruitInfoB, siblingIndex);
            //アイテム並び替え
            LineUpItem();

            // The split sound plays only after the new fruits are in place and the row has been
            // laid out again.
            GetComponent<AudioSource>().PlayOneShot(clipDivisionItem);

            //チュートリアル：内部演出
            combineUICtrl.HideInternalTutorial();
            // Splitting a fruit ends the internal tutorial step.
            catsCtrl.ForceShowManzyuuBalloon();
        }

        /// <summary>
        /// 分割した値を取得する
        /// </summary>
        /// <param name="itemNumber"></param>
        void GetDivisionResult(int itemNumber)
        {
            // Integer division truncates, so for an odd value the extra 1 goes to B. For example,
            // 7 gives halfNumber 3, so A is 3 and B is 4. An even value such as 6 gives 3 and 3.
            int halfNumber = itemNumber / 2;

            //値が奇数の場合、片方に足して、偶数にする
            if (itemNumber % 2 == 0)
            {
                divisionA = halfNumber;
                divisionB = halfNumber;
            }
            else
            {
                divisionA = halfNumber;
                divisionB = halfNumber + 1;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(bool isInitialize = true)
        {
            // Stopping the pending move prevents its callback from moving a fruit into the filter
            // unit after the row has been reset.
            if(_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
            }

            IsPlaying = false;
            // The row is emptied before it is rebuilt. True builds a fresh row from
            // `FruitIdManager`; false restores the saved snapshot.
            ProgLinkCommon.DestroyChildren(items.gameObject);

            if (isInitialize)
                DeployFruit();
            else
                LoadFruits();
        }

        public void DeleteAll()
        {
            ProgLinkCommon.DestroyChildren(items.gameObject);
        }

        /// <summary>
        /// 配置開始
        /// </summary>
        public void DeployFruit()
        {
            // Builds the starting row from the list that `FruitIdManager` returns.
            List<FruitInfo> fruitInfoArr = FruitIdManager.GetFruitsInfo();

            foreach (FruitInfo info in fruitInfoArr)
            {
                // An index of 999 is past the end of the row, so each new fruit lands last and the
                // row keeps the list's order.
                InstantiateItem(info, 999);
            }

            LineUpItem();
            // Saving right after deployment gives `LoadFruits` the starting arrangement to
            // restore.
            SaveFruits();
        }

        /// <summary>
        /// フルーツ配置
        /// </summary>
        void InstantiateItem(FruitInfo fruitInfo, int siblingIndex)
        {
            // Each new fruit becomes a child of `items`, so it takes part in layout and queries at
            // once. Its name is built from its Id and Number.
            GameObject obj = Instantiate(itemPrefab, items);
            //フルーツ情報を設定
            obj.GetComponent<CombineFruitCtrl>().FruitInfo = fruitInfo;
            obj.name = "FruitId" + fruitInfo.Id.ToString() + "_No." + fruitInfo.Number.ToString();
            //兄弟設定
            obj.transform.SetSiblingIndex(siblingIndex);
            //フルーツ出現
            obj.GetComponent<CombineFruitCtrl>().PopFruit();
        }

        /// <summary>
        /// フルーツのIDを取得する
        /// </summary>
        void GetItemId()
        {
            //ID取得
            maxItemId = FruitIdManager.MaxItemId;
            //値を更新
            FruitIdManager.UpdateFruitId();
            //ID取得
            maxItemId = FruitIdManager.MaxItemId;
        }
        /// <summary>
        /// フルーツを横に並べる
        /// </summary>
        void LineUpItem()
        {
            // Positions follow sibling order and are only set here, so this must run again after
            // any fruit is added, removed or reordered.
            float distance = 2.0f;
            // The row is centred on the parent: with 3 fruits, offsetX = (3-1)/2*2 = 2, giving x
            // positions -2, 0 and 2.
            float offsetX = (items.transform.childCount - 1f) / 2f * distance;
            for (int i = 0; i < items.transform.childCount; i++)
            {
                var traItem = items.transform.GetChild(i);
                traItem.localPosition = new Vector3(distance * i - offsetX, 0f, 0f);
            }
        }

        /// <summary>
        /// 配置されているフルーツ一覧を取得
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, int> GetAllItems()
        {
            // Builds a map from Id to Number for every fruit in the row. `Dictionary.Add` throws
            // if two fruits share an Id.
            int itemid = 0;
            int itemnumber = 0;
            Dictionary<int, int> _dic = new Dictionary<int, int>();

            for (int i = 0; i < items.transform.childCount; i++)
            {
                var traItem = items.transform.GetChild(i);
                itemid = traItem.GetComponent<CombineFruitCtrl>().FruitInfo.Id;
                itemnumber = traItem.GetComponent<CombineFruitCtrl>().FruitInfo.Number;
                _dic.Add(itemid, itemnumber);
            }
            return _dic;
        }
        /// <summary>
        /// 先頭のフルーツ情報を取得
        /// フルーツが無い場合はX=-1,Y=-1
        /// </summary>
        /// <returns>Vector2のフルーツID,フルーツ値</returns>
        public Vector2Int GetNextItem()
        {
            // (-1,-1) is returned unchanged when there are no fruits. Callers such as
            // `MoveOrbFromTableToItto` treat a negative Id as "nothing to move".
            Vector2Int itemIdAndNumber = new Vector2Int(-1, -1);

            //フルーツが無い場合
            if (items.transform.childCount == 0)
            {
                return itemIdAndNumber;
            }

            // Child 0 is the leftmost fruit once `LineUpItem` has run.
            itemIdAndNumber.x = items.transform.GetChild(0).GetComponent<CombineFruitCtrl>().FruitInfo.Id;
            itemIdAndNumber.y = items.transform.GetChild(0).GetComponent<CombineFruitCtrl>().FruitInfo.Number;

            return itemIdAndNumber;
        }

        /// <summary>
        /// ランダムのフルーツ情報を取得
        /// フルーツが無い場合はX=-1,Y=-1
        /// </summary>
        /// <returns>Vector2のフルーツID,フルーツ値</returns>
        public Vector2Int GetNextItemRandom()
        {
            Vector2Int itemIdAndNumber = new Vector2Int(-1, -1);

            //フルーツが無い場合
            if (items.transform.childCount == 0)
            {
                return itemIdAndNumber;
            }

            // The integer form of `Random.Range` excludes its upper bound, so any child from 0 to
            // childCount-1 can be picked.
            int randomIndex = Random.Range(0, items.transform.childCount);
            itemIdAndNumber.x = items.transform.GetChild(randomIndex).GetComponent<CombineFruitCtrl>().FruitInfo.Id;
            itemIdAndNumber.y = items.transform.GetChild(randomIndex).GetComponent<CombineFruitCtrl>().FruitInfo.Number;

            return itemIdAndNumber;
        }

        /// <summary>
        /// 色で指定したフルーツ情報を取得
        /// フルーツが無い場合はX=-1,Y=-1
        /// </summary>
        /// <returns>Vector2のフルーツID,フルーツ値</returns>
        public Vector2Int GetFruitId(FruitIdManager.FruitColor color)
        {
            // The fruits are shuffled before the search, so when several fruits share the colour
            // one of them is picked at random. The result is also (-1,-1) when fruits exist but
            // none has the colour.
            Vector2Int itemIdAndNumber = new Vector2Int(-1, -1);

            //フルーツが無い場合
            if (items.transform.childCount == 0)
            {
                return itemIdAndNumber;
            }

            //フルーツリストを取得して、ランダムで選べるようにする
            List<CombineFruitCtrl> fruitCtrlList = new List<CombineFruitCtrl>();
            foreach (Transform itemObject in items)
            {
                fruitCtrlList.Add(itemObject.gameObject.GetComponent<CombineFruitCtrl>());
            }

            //要素の数を取得
            int n = fruitCtrlList.Count;
            //フルーツのID取得
            while (1 < n)
            {
                // This is a Fisher-Yates shuffle. With 3 fruits it swaps index 2 with a random
                // index from 0 to 2, then index 1 with a random index from 0 to 1.
                n--;
                //(0～n)の範囲のランダム値を生成して、空の配列のIndexをずらす
                int nextIndex = Random.Range(0, n + 1);
                //nが小さい場合にnの要素と入れ替える
                Swap(fruitCtrlList, nextIndex, n);
            }

            //コンボの指定色を探す
            foreach (CombineFruitCtrl item in fruitCtrlList)
            {
                // The first match in shuffled order wins, and `break` stops the search.
                if (item.FruitInfo.Color == color)
                {
                    itemIdAndNumber.x = item.FruitInfo.Id;
                    itemIdAndNumber.y = item.FruitInfo.Number;
                    break;
                }
            }

            return itemIdAndNumber;
        }

        /// <summary>
        /// 値で指定したフルーツ情報を取得
        /// フルーツが無い場合はX=-1,Y=-1
        /// </summary>
        /// <returns>Vector2のフルーツID,フルーツ値</returns>
        public Vector2Int GetFruitId(int number)
        {
            // Works like the colour overload but matches Number, so a random fruit with that value
            // is returned, or (-1,-1) if there is none.
            Vector2Int itemIdAndNumber = new Vector2Int(-1, -1);

            //フルーツが無い場合
            if (items.transform.childCount == 0)
            {
                return itemIdAndNumber;
            }

            //フルーツリストを取得して、ランダムで選べるようにする
            List <CombineFruitCtrl> fruitCtrlList = new List<CombineFruitCtrl>();
            foreach (Transform itemObject in items)
            {
                fruitCtrlList.Add(itemObject.gameObject.GetComponent<CombineFruitCtrl>());
            }

            //要素の数を取得
            int n = fruitCtrlList.Count;
            //フルーツのID取得
            while (1 < n)
            {
                n--;
                //(0～n)の範囲のランダム値を生成して、空の配列のIndexをずらす
                int nextIndex = Random.Range(0, n + 1);
                //nが小さい場合にnの要素と入れ替える
                Swap(fruitCtrlList, nextIndex, n);
            }

            //指定値を探す
            foreach (CombineFruitCtrl item in fruitCtrlList)
            {
                if (item.FruitInfo.Number == number)
                {
                    itemIdAndNumber.x = item.FruitInfo.Id;
                    itemIdAndNumber.y = item.FruitInfo.Number;
                    break;
                }
            }

            return itemIdAndNumber;
        }

        /// <summary>
        /// 要素入れ替え
        /// </summary>
        /// <param name="itemFruitCtrls"></param>
        /// <param name="nextIndex"></param>
        /// <param name="n"></param>
        void Swap(List<CombineFruitCtrl> itemFruitCtrls, int nextIndex, int n)
        {
            CombineFruitCtrl temp = itemFruitCtrls[nextIndex];
            itemFruitCtrls[nextIndex] = itemFruitCtrls[n];
            itemFruitCtrls[n] = temp;
        }

        /// <summary>
        /// IDと一致するフルーツGameObjectを取得する
        /// IDが無い場合はnullを返す
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public GameObject GetItemObject(int itemId)
        {
            // Searches the row in sibling order and returns the first fruit with the Id, or null
            // if no fruit has it.
            foreach (Transform item in items.transform)
            {
                if (item.GetComponent<CombineFruitCtrl>().FruitInfo.Id == itemId)
                {
                    return item.gameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// インプットタワーを表示する
        /// </summary>
        public void SetActiveOrb()
        {
            // Shows every fruit in the row, plays the all-split sound and spawns the smoke effect
            // as a child of this object.
            foreach (Transform item in items.transform)
            {
                item.gameObject.SetActive(true);
            }
            GetComponent<AudioSource>().PlayOneShot(clipDivisionAllItem);
            Instantiate(effectSmoke, this.transform);
        }

        /// <summary>
        /// テーブルのオーブをイットイに投げる
        /// </summary>
        public void MoveOrbFromTableToItto(int itemId)
        {
            IsPlaying = true;

            FilterUnitCtrl filterUnitCtrl = filterUnit.GetComponent<FilterUnitCtrl>();
            // The filter unit is reset before the Id check, so it is cleared even when there is
            // nothing to move.
            filterUnitCtrl.Init();

            // A negative Id, such as the (-1,-1) from the query methods, moves nothing and clears
            // `IsPlaying` at once.
            if (itemId < 0)
            {
                IsPlaying = false;
                return;
            }

            GameObject itemObj = GetItemObject(itemId);

            //出現アニメーション
            itemObj.GetComponent<CombineFruitCtrl>().StartTakeAnimation(itemObj.transform.position, filterUnit.position);
            PlayOrbMoveSE();

            // The fruit stays in this row during the 2-second take animation and changes parent
            // only in the callback.
            _coroutine = StartCoroutine(Coroutine(2.0f, () =>
            {
                // The fruit may have been destroyed during the wait; Unity's null check on a
                // destroyed object covers that case.
                if (itemObj != null)
                {
                    itemObj.transform.SetParent(filterUnitCtrl.items);
                    itemObj.transform.localPosition = Vector3.zero;
                }

                // Both rows are laid out again: this one closes the gap, and the filter unit
                // places the new fruit.
                LineUpItem();
                filterUnitCtrl.LineUpItem();
                IsPlaying = false;
            }));
        }

        /// <summary>
        /// 指定時間待ってから指定関数を呼ぶ
        /// </summary>
        /// <param name="waitTime"></param>
        /// <returns></returns>
        IEnumerator Coroutine(float waitTime, System.Action action)
        {
            // `WaitForSeconds` counts scaled time, so the delay stretches or stops with
            // `Time.timeScale`.
            yield return new WaitForSeconds(waitTime);
            action();
        }

        /// <summary>
        /// オーブ移動SEを再生する
        /// </summary>
        public void PlayOrbMoveSE()
        {
            GetComponent<AudioSource>().PlayOneShot(clipTakeItem);
        }

        //----------------------------------------------------------------------------------

        /// <summary>
        /// フルーツを動けないようにする
        /// </summary>
        /// <param name="isLock"></param>
        public void LockFruits(bool isLock)
        {
            foreach (Transform item in items.transform)
            {
                // Passes the same lock flag to every fruit currently in the row.
                item.GetComponent<CombineFruitCtrl>().Lock(isLock);
            }
        }

        //----------------------------------------------------------------------------------

        List<FruitInfo> saveItemNumberList = new List<FruitInfo>();

        /// <summary>
        /// Replaces the snapshot with the `FruitInfo` of each child, in sibling order.
        /// </summary>
        public void SaveFruits()
        {
            saveItemNumberList.Clear();

            foreach (Transform item in items.transform)
            {
                CombineFruitCtrl fruitCtrl = item.GetComponent<CombineFruitCtrl>();
                saveItemNumberList.Add(fruitCtrl.FruitInfo);
            }
        }

        public void LoadFruits()
        {
            // With an empty snapshot the row is left as it is. Because `Init` has already emptied
            // it, `Init(false)` then leaves no fruits.
            if (saveItemNumberList.Count == 0)
                return;

            ProgLinkCommon.DestroyChildren(items.gameObject);

            //アイテムを並び替え
            int siblingIndex = 999;
            foreach (FruitInfo info in saveItemNumberList)
            {
                //ステージ３の場合、ダーティフラグを立てる
                if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_3_2)
                {
                    // On Stage_3_2 each restored fruit is marked dirty. The flag is set on the
                    // object held in the snapshot, so it stays set on later loads, and
                    // `MakingUnitCtrl` only accepts fruits that are not dirty.
                    info.IsDirty = true;
                }
                // Every fruit is placed past the end of the row, so they come back in saved order.
                InstantiateItem(info, siblingIndex);
            }

            //フルーツを横に並べる
            LineUpItem();
        }

        //----------------------------------------------------------------------------------
    }
}
