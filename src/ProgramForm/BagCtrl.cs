/*
 * Fills a palette with one KotonohaCtrl object per KotonohaInfo, choosing the setup by the info's
 * type, and lets the player resize the palette in three steps. Start stores the design-time scale.
 * The two buttons move bagScale within 1 to 3, and SetBagSize turns that into a scale factor and a
 * column count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TELRIRIX.ProgLink.Common;
using static TELRIRIX.ProgLink.Common.KotonohaIdManager;

namespace TELRIRIX.ProgLink.ProgramForm
{
    public class BagCtrl : MonoBehaviour
    {
        //コトノハを作成するためのプレハブ
        public GameObject prefabKotonoha;
        public ProgramFormCtrl programFormCtrl;

        private Vector3 baseLocalScale = Vector3.one;
        private int bagScale = 1;

        private void Start()
        {
            // Stores the editor scale so that each resize multiplies this base value instead of
            // the current scale, and sizes do not stack up.
            baseLocalScale = this.GetComponent<RectTransform>().localScale;
            bagScale = 1;
        }

        public void DeleteAll()
        {
            foreach (Transform block in transform)
            {
                // Destroy waits until the end of the frame, so the children still exist until
                // then.
                Destroy(block.gameObject);
            }
        }

        /// <summary>
        /// コトノハ情報に合わせたコトノハをバックに追加
        /// コトノハは命令コトノハ or 条件コトノハ or 関数
        /// </summary>
        /// <param name="kotonohaInfo"></param>
        public void AddKotonoha(KotonohaInfo kotonohaInfo)
        {
            // Any type not listed here adds nothing.
            switch (kotonohaInfo.Type)
            {
                case KotonohaType.Order:
                    AddOrderItem(kotonohaInfo);
                    break;
                case KotonohaType.If:
                    AddIfForm(kotonohaInfo);
                    break;
                case KotonohaType.Loop:
                    AddLoopForm(kotonohaInfo);
                    break;
                case KotonohaType.Function:
                    AddFunctionForm(kotonohaInfo);
                    break;
                default:
                    break;
            }
        }
        private void AddOrderItem(KotonohaInfo kotonohaInfo)
        {
            GameObject obj = Instantiate(prefabKotonoha, this.transform);
            obj.GetComponent<KotonohaCtrl>().SetKotonohaInfo(KotonohaType.Order, kotonohaInfo.Id, kotonohaInfo.ConditionsInfo, kotonohaInfo.IsUse);
        }
        private void AddIfForm(KotonohaInfo kotonohaInfo)
        {
            GameObject obj = Instantiate(prefabKotonoha, this.transform);
            // If and Loop palette entries are created with KotonohaId.None instead of the info's
            // id.
            obj.GetComponent<KotonohaCtrl>().SetKotonohaInfo(KotonohaType.If,KotonohaId.None, kotonohaInfo.ConditionsInfo, kotonohaInfo.IsUse);
        }
        private void AddLoopForm(KotonohaInfo kotonohaInfo)
        {
            GameObject obj = Instantiate(prefabKotonoha, this.transform);
            obj.GetComponent<KotonohaCtrl>().SetKotonohaInfo(KotonohaType.Loop, KotonohaId.None, kotonohaInfo.ConditionsInfo, kotonohaInfo.IsUse);
        }
        private void AddFunctionForm(KotonohaInfo kotonohaInfo)
        {
            GameObject obj = Instantiate(prefabKotonoha, this.transform);
            obj.GetComponent<KotonohaCtrl>().SetKotonohaInfo(KotonohaType.Function, kotonohaInfo.Id, kotonohaInfo.ConditionsInfo, kotonohaInfo.IsUse);
        }

        //指定タイプの最初のコトノハに条件の選択肢を設定する
        public void SetConditionsOptions(KotonohaIdManager.KotonohaType type, List<ConditionsInfo> listConditionsInfo)
        {
            // Only the first matching entry gets the new conditions; the break stops the search
            // after it.
            foreach (Transform g in transform)
            {
                var kotonoha = g.GetComponent<KotonohaCtrl>();
                if (kotonoha != null && kotonoha.KotonohaInfo.Type == type)
                {
                    kotonoha.KotonohaInfo.ConditionsInfo = listConditionsInfo;
                    break;
                }
            }
        }

        public void OnBigButton()
        {
            // A lower bagScale means a larger scale, so the "big" button lowers it, stopping at 1.
            bagScale--;
            if (bagScale < 1)
            {
                bagScale = 1;
            }

            SetBagSize(bagScale);
        }

        public void OnSmallButton()
        {
            // Raising bagScale shrinks the palette, up to at most 3.
            bagScale++;
            if (bagScale > 3)
            {
                bagScale = 3;
            }

            SetBagSize(bagScale);
        }

        //コンストラクト横の数  BagSizeによってコトノハの大きさと横の数を調整する
        private void SetBagSize(int bagSize)
        {
            float scaleSize = 1;

            // Level 2, for example, gives 0.7 times the base scale and 3 columns; level 3 gives
            // 0.52 and 4 columns.
            switch (bagSize)
            {
                case 1:
                    scaleSize = 1;
                    break;
                case 2:
                    scaleSize = 0.7f;
                    break;
                case 3:
                    scaleSize = 0.52f;
                    break;
                default:
                    scaleSize = 1;
                    break;
            }

            //BagのスケールをScaleサイズに
            GetComponent<RectTransform>().localScale = baseLocalScale * scaleSize;

            //コトノハの横配置数を(bagSize-1）変更する
            GetComponent<GridLayoutGroup>().constraintCount = 2 + (bagSize - 1);
        }
    }
}
