/*
 * One row of the result list. SetJudgement fills in the question number and a right or wrong label
 * and tints the row. The row's detail button asks the owning result panel to show that question's
 * explanation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Literacy
{
    /// <summary>
    /// 判定リストのセルを制御
    /// </summary>
    public class PanelResultCellCtrl : MonoBehaviour
    {
        [SerializeField, Header("問題番号のテキスト")]
        private TextMeshProRuby tmprNo;
        [SerializeField, Header("結果テキスト")]
        private TextMeshProRuby tmprResult;
        /// <summary>
        /// 問題の番号
        /// </summary>
        private int _questionIndex = -1;
        /// <summary>
        /// 判定パネルの制御クラス
        /// </summary>
        private PanelResultCtrl _panelResultCtrl;

        /// <summary>
        /// 判定を指定する
        /// </summary>
        /// <param name="questionIndex">問題の番号</param>
        /// <param name="isRight">結果</param>
        /// <param name="questionData">問題データ</param>
        /// <param name="panelResultCtrl">判定パネルの制御クラス</param>
        public void SetJudgement(int questionIndex, bool isRight, QuestionData questionData, PanelResultCtrl panelResultCtrl)
        {
            _questionIndex = questionIndex;
            _panelResultCtrl = panelResultCtrl;
            // Question numbers are shown 1-based and two digits wide: index 0 gives 01, and index
            // 11 gives 12.
            tmprNo.Text = "<r=だい>第</r>" + (questionIndex + 1).ToString("00") + "<r=もん>問</r>";
            tmprResult.Text = isRight ? "<color=blue><r=せいかい>正解</r></color>" : "<color=red><r=ふせいかい>不正解</r></color>";
            Color imageColor = isRight ? Color.blue : Color.red;
            // Blue or red is set to alpha 0.2 before being applied to the row's Image.
            imageColor.a = 0.2f;
            GetComponent<Image>().color = imageColor;
        }

        /// <summary>
        /// 解説ボタンを押すと解説を表示
        /// </summary>
        public void OnButtonDetail()
        {
            // A value of -1 means SetJudgement has not run yet, so there is no panel or question
            // to show.
            if (_questionIndex != -1)
            {
                _panelResultCtrl.ShowDetail(_questionIndex);
            }
        }
    }
}
