/*
 * Runs the ending screen. On start it plays a fade-in and fills the message text with the player's
 * nickname, followed by a fixed closing story. The title button resets the current stage and loads
 * the Title scene behind a fade. Both transitions instantiate the same fader prefab under the
 * first child of this object.
 */
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Ending
{
    /// <summary>
    /// ゴール画面を制御
    /// </summary>
    public class EndingUICtrl : MonoBehaviour
    {
        /// <summary>
        /// エンディングを表示するテキスト
        /// </summary>
        [SerializeField]
        private TextMeshProRuby tmprMessage;
        [SerializeField]
        private GameObject prefabSceneSwitchFader;

        /// <summary>
        /// ゴール画面のテキストと終了ボタンを表示
        /// </summary>
        private void Start()
        {
            // A new fader is created for each transition; here it fades in over 0.5 seconds.
            Instantiate(prefabSceneSwitchFader, transform.GetChild(0)).GetComponent<SceneSwitchFaderCtrl>().StartFadeIn(0.5f, "");
            ShowEnding();
        }

        /// <summary>
        /// ゴール画面の表示
        /// </summary>
        private void ShowEnding()
        {
            // LoadPlayerName returns a pair, and only its second item, the nickname, is used.
            string nickName = SaveDataManager.LoadPlayerName(ConfigManager.PlayerID).Item2;
            // Each <r=reading>text</r> tag is ruby markup for TextMeshProRuby, which places the
            // kana reading over the kanji.
            tmprMessage.Text = nickName + "の\nかつやくによって、\n" +
                "<r=どうぶつ>動物</r>たちはウイルスの\n" +
                "きょういから<r=かいほう>解放</r>され、\n" +
                "ログリン<r=とう>島</r>に<r=へいわ>平和</r>が\n" +
                "<r=おとず>訪</r>れました。";
        }

        /// <summary>
        /// タイトルへボタンを押したときの処理
        /// </summary>
        public void OnClose()
        {
            StageIdManager.NowStageId = StageIdManager.StageIdEnum.None;
            Instantiate(prefabSceneSwitchFader, transform.GetChild(0)).GetComponent<SceneSwitchFaderCtrl>().StartLoadScene("Title", 0.5f, "");
        }
    }
}
