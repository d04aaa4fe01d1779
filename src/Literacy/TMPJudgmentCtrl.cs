/*
 * Shows a correct or incorrect popup during play. It swaps the sprite on this object's Image and
 * fires the Popup animator trigger. Init hides the image until the first answer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Literacy
{
    /// <summary>
    /// ゲーム中の正解、不正解を表示するテキストを制御
    /// </summary>
    public class TMPJudgmentCtrl : MonoBehaviour
    {
        [Header("正解メッセージのスプライト画像")]
        public Sprite spriteOK;
        [Header("不正解メッセージのスプライト画像")]
        public Sprite spriteNG;

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Init()
        {
            GetComponent<Image>().enabled = false;
        }

        /// <summary>
        /// 結果に応じたスプライト画像を貼ってポップアップ表示
        /// </summary>
        /// <param name="isCorrect"></param>
        public void ShowCorrectAnswer(bool isCorrect)
        {
            // Init leaves the image off, so it is turned back on each time a result is shown.
            GetComponent<Image>().enabled = true;
            if (isCorrect)
            {
                GetComponent<Image>().sprite = spriteOK;
            }
            else
            {
                GetComponent<Image>().sprite = spriteNG;
            }
            GetComponent<Animator>().SetTrigger("Popup");
        }
    }
}
