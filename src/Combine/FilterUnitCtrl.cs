/*
 * Manages the fruits held in front of the character, which are kept as children of items. Init
 * empties the container, the getters read the first or last child's FruitInfo or find a child by
 * id, and LineUpItem spaces the children in a centered row. Every child is expected to carry a
 * CombineFruitCtrl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Combine
{
    public class FilterUnitCtrl : MonoBehaviour
    {
        [SerializeField]
        public Transform items;

        [SerializeField]
        public GameObject prefabItem;

        [SerializeField]
        public InputUnitCtrl inputUnitCtrl;

        public void Init()
        {
            //子オブジェクトの削除
            for (int i = items.childCount - 1; 0 <= i; i--)
            {
                Transform wkTransform = items.GetChild(i);
                wkTransform.parent = null;
                Destroy(wkTransform.gameObject);
            }
        }

        /// <summary>
        /// 結合場所の最後の実の上に乗っかっている実の情報を返す。
        /// </summary>
        /// <returns>実の情報</returns>
        public Vector2Int GetLastItem()
        {
            Vector2Int result = new Vector2Int(-1, -1);

            if (items.transform.childCount == 0)
            {
                return result;
            }
            else
            {
                //コンテナコンポーネント経由でメンバを参照
                result.x = items.transform.GetChild(items.transform.childCount - 1).GetComponent<CombineFruitCtrl>().FruitInfo.Id;
                result.y = items.transform.GetChild(items.transform.childCount - 1).GetComponent<CombineFruitCtrl>().FruitInfo.Number;
            }

            return result;
        }

        public GameObject GetItemObject(int itemId)
        {
            foreach (Transform wkTransform in items.transform)
            {
                //コンテナコンポーネント経由でメンバを参照
                if (wkTransform.GetComponent<CombineFruitCtrl>().FruitInfo.Id == itemId)
                {
                    return wkTransform.gameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// 実の配置を一直線に並ばせるメソッド
        /// </summary>
        public void LineUpItem()
        {
            // これは間隔なので実際に配置したいものよりちょい広くしてあります
            float span = 0.8f;

            // 平均が0になるように調整
            float correction = ((float)(items.transform.childCount - 1) / 2) * span;

            // 配置
            for (int i = 0; i < items.transform.childCount; i++)
            {
                Transform tfChild = items.transform.GetChild(i);

                // With 3 children the correction is 0.8, giving x positions -0.8, 0 and 0.8; with
                // 2 children it is 0.4, giving -0.4 and 0.4.
                tfChild.localPosition = new Vector3(span * i - correction, 0, 0);
            }
        }

        IEnumerator Coroutine(float waitTime, Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }

        /// <summary>
        /// 実を持っていた場合、持っている実の情報を返す。
        /// </summary>
        /// <returns></returns>
        public FruitInfo GetFruitInfo()
        {
            if (items.transform.childCount == 0)
            {
                return null;
            }

            // Uses the first child, whereas GetLastItem reads the last one.
            return items.transform.GetChild(0).GetComponent<CombineFruitCtrl>().FruitInfo;
        }

        /// <summary>
        /// ↳
        /// 積もっているホコリを減らす。
        /// </summary>
        public void HideFruitDust()
        {
            if (items.transform.childCount == 0)
            {
                return;
            }

            items.transform.GetChild(0).GetComponent<CombineFruitCtrl>().HideFruitDust();
        }

        public void EatFruits()
        {
            // Needs an Animator on this same object.
            this.GetComponent<Animator>().SetTrigger("EatFruits");
        }
    }
}
