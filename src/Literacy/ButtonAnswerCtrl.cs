/*
 * Drives one answer button: it shows an O or X mark over the button and either fills the button
 * with answer text or blanks it out. Start hides both marks. SetOX then shows at most one mark,
 * and SetAnswerText switches the button between an active white state and an inactive gray one.
 * Text reads back whatever the ruby text component currently holds.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Ricimi;

namespace TELRIRIX.ProgLink.Literacy
{
    public class ButtonAnswerCtrl : MonoBehaviour
    {
        //------------------------------------------------------------
        //
        // 定義
        //
        //------------------------------------------------------------
        #region 定義
        public enum Answer
        {
            /// <summary>
            /// None is the value that makes SetOX hide both marks.
            /// </summary>
            None,
            O,
            X,
        }

        // 〇オブジェクト
        public GameObject objO;
        // ×オブジェクト
        public GameObject objX;
        // TMPルビ
        public TextMeshProRuby textMeshProRubyAnswer;
        // ボタンの文字（TMP）
        public TMPro.TextMeshProUGUI textMeshProUGUIAnswer;
        // ボタンの画像（イメージ）
        public Image imageButton;

        // テキスト
        public string Text
        {
            get
            {
                return textMeshProRubyAnswer.Text;
            }
        }
        #endregion
        //------------------------------------------------------------
        //
        // メソッド
        //
        //------------------------------------------------------------
        #region メソッド
        //------------------------------------------------------------
        //
        // Start
        //
        //------------------------------------------------------------
        private void Start()
        {
            // 初期化処理
            Init();
        }

        //------------------------------------------------------------
        //
        // Init
        //
        //------------------------------------------------------------
        private void Init()
        {
            // ○×を非表示
            objO.SetActive(false);
            objX.SetActive(false);
        }

        //------------------------------------------------------------
        //
        // SetOX
        //
        //------------------------------------------------------------
        public void SetOX(Answer answer)
        {
            // 〇×に応じて、表示ON
            objO.SetActive(answer == Answer.O);
            // Each mark checks the value on its own, so O shows only objO, X shows only objX, and
            // None hides both.
            objX.SetActive(answer == Answer.X);
        }

        //------------------------------------------------------------
        //
        // SetAnswerText
        //
        //------------------------------------------------------------
        public void SetAnswerText(string answerText)
        {
            // Only null counts as an empty slot. Any non-null string takes the active branch, even
            // an empty one.
            if (answerText != null)
            {
                // アンサーに応じる
                textMeshProRubyAnswer.Text = answerText;
                // Both colors are set back to white so that a button grayed by an earlier null
                // call looks active again.
                textMeshProUGUIAnswer.color = Color.white;
                imageButton.color = Color.white;
                // GetComponent looks up the AnimatedButton on this same object on each call, and
                // that component's interactable flag is what enables or blocks taps.
                GetComponent<AnimatedButton>().interactable = true;
            }
            else
            {
                // アンサーに応じる
                textMeshProRubyAnswer.Text = "―";
                // For a null answer the button shows a dash, turns gray and stops taking taps.
                textMeshProUGUIAnswer.color = Color.gray;
                imageButton.color = Color.gray;
                GetComponent<AnimatedButton>().interactable = false;
            }

        }
        #endregion
    }
}
