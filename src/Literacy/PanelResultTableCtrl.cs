/*
 * Builds the per-question result list. Each call hides the detail panel, clears the old rows and
 * creates one cell per question showing whether it was answered right.
 */
using TELRIRIX.ProgLink.Common;
using System.Collections.Generic;
using UnityEngine;

namespace TELRIRIX.ProgLink.Literacy
{
    /// <summary>
    /// 判定リストを制御
    /// </summary>
    public class PanelResultTableCtrl : MonoBehaviour
    {
        [SerializeField, Header("PanelResultCellプレハブ")]
        private GameObject prefabPanelResultCell;
        [SerializeField, Header("LiteracyUICtrlクラス")]
        private LiteracyUICtrl literacyUICtrl;
        [SerializeField, Header("PanelResultCtrlクラス")]
        private PanelResultCtrl panelResultCtrl;
        [SerializeField, Header("PanelDetailオブジェクト")]
        private GameObject objPanelDetail;

        /// <summary>
        /// 判定結果のリストを表示
        /// </summary>
        public void ShowExplanation()
        {
            objPanelDetail.SetActive(false);
            // Previous cells are removed first, so opening the list again does not add duplicate
            // rows.
            ProgLinkCommon.DestroyChildren(gameObject);
            List<QuestionData> listQuestionData = literacyUICtrl.GetQuestion();
            for (int i = 0; i < listQuestionData.Count; i++)
            {
                var cell = Instantiate(prefabPanelResultCell, transform).GetComponent<PanelResultCellCtrl>();
                // Each cell gets its index and the result panel, so its detail button can call
                // back to PanelResultCtrl.ShowDetail.
                cell.SetJudgement(i, literacyUICtrl.IsRightAnswer(i), listQuestionData[i], panelResultCtrl);
            }
        }
    }
}
