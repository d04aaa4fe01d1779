/*
 * Result screen for a literacy round. It shows the score line and the pass or fail verdict,
 * records stage clears and best scores, and switches between the summary, the per-question list
 * and a single explanation. The list and detail panels are hidden whenever the result text is set.
 * PanelResultTableCtrl rebuilds the list each time it is opened.
 */
using TELRIRIX.ProgLink.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Literacy
{
    /// <summary>
    /// リザルトパネルを制御
    /// </summary>
    public class PanelResultCtrl : MonoBehaviour
    {
        [SerializeField, Header("総合点テキスト")]
        private TextMeshProRuby tmprResult1;
        [SerializeField, Header("判定テキスト")]
        private TextMeshProRuby tmprResult2;
        [SerializeField, Header("LiteracyUICtrlクラス")]
        private LiteracyUICtrl literacyUICtrl;
        [SerializeField, Header("リザルトテーブルの制御クラス")]
        private PanelResultTableCtrl panelResultTableCtrl;
        [SerializeField, Header("結果リストを表示しているパネルの制御クラス")]
        private PanelResultListCtrl panelResultListCtrl;
        [SerializeField, Header("詳細を表示しているパネルの制御クラス")]
        private PanelDetailCtrl panelDetailCtrl;

        /// <summary>
        /// リザルトの結果を表すテキストを設定
        /// </summary>
        /// <param name="numberOfQuestions"></param>
        /// <param name="score"></param>
        public void SetResultText(int numberOfQuestions, int score)
        {
            // For 10 questions with 7 right, this reads 10問中 7 問正解, with the score in yellow.
            tmprResult1.Text = "<size=90>" + numberOfQuestions.ToString() + "</size><r=もんちゅう>問中</r><size=90><color=yellow>" + score.ToString() + "</color></size> <r=もんせいかい>問正解</r>";

            string resultText2 = "<color=red><r=ふごうかく>不合格</r></color><size=64>です…</size>"; 
            // The pass decision comes from LiteracyUICtrl, not from the score passed in. Only a
            // pass marks the current stage and level as cleared.
            if (literacyUICtrl.IsPass())
            {
                resultText2 = "<color=yellow><r=ごうかく>合格</r></color><size=64>です！</size>";
                StageIdManager.SetClearedAtStage(StageIdManager.NowStageId, StageIdManager.NowStageLevel);
            }
            tmprResult2.Text = resultText2;

            // Only a higher score is saved: with 7 stored, 8 is written, but 7 or lower is not.
            if (SaveDataManager.LoadLiteracyScore(ConfigManager.PlayerID, StageIdManager.NowStageId, StageIdManager.NowStageLevel) < score)
                SaveDataManager.SaveLiteracyScore(ConfigManager.PlayerID, StageIdManager.NowStageId, StageIdManager.NowStageLevel, score);
            panelResultListCtrl.Hide();
            panelDetailCtrl.Hide();
        }

        /// <summary>
        /// 「結果リスト」ボタンをおした時の処理
        /// 判定リストとその解説を表示する
        /// </summary>
        public void OnResultList()
        {
            panelResultListCtrl.Show();
            panelResultTableCtrl.ShowExplanation();
        }

        /// <summary>
        /// 解説を表示する
        /// </summary>
        /// <param name="index"></param>
        public void ShowDetail(int index)
        {
            List<QuestionData> listQuestionData = literacyUICtrl.GetQuestion();
            // The index must be valid for the question list returned by GetQuestion.
            panelDetailCtrl.Show(index, listQuestionData[index]);
        }
    }
}
