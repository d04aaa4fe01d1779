using System;
using Ricimi;
using UnityEngine;
using TELRIRIX.ProgLink.Title;
using TELRIRIX.ProgLink.StageSelect;
using TELRIRIX.ProgLink.Literacy;

namespace TELRIRIX.ProgLink.Common
{
    /// <summary>
    /// 確認表示（アラート）プレハブの制御。The caller sets PopupMode and the texts after
    /// Instantiate; Yes acts by the mode, and Yes and No both close the popup.
    /// </summary>
    public class AlertCanvasCtrl : MonoBehaviour
    {
        /// <summary>
        /// DataFullWarning has no case in OnYesButton, so for it Yes only closes the popup, like
        /// No.
        /// </summary>
        public enum PopupModeType
        {
            SelfMade,                       // SetYesButtonEventHandler で渡された処理
            DataFullWarning,                // メッセージのみ
            PlayerDeleteConfirmation,       // プレイヤー削除
            BackStageSelect,                // ステージからもどる
            SaveConfig,                     // 開始ステージの設定
            GoToStageSelectFromLiteracy,    // 識字力ステージからもどる
        }

        /// <summary>なんのポップアップか</summary>
        public PopupModeType PopupMode { get; set; }

        /// <summary>ポップアップコントロール</summary>
        [SerializeField]
        private Popup _popupCtrl;

        /// <summary>見出し</summary>
        [SerializeField]
        private TextMeshProRuby tmprHeader;

        /// <summary>メッセージ</summary>
        [SerializeField]
        private TextMeshProRuby tmprInfo;

        /// <summary>はい・いいえボタン</summary>
        [SerializeField]
        private GameObject objYesNoButtons;

        /// <summary>閉じるボタン（メッセージのみの時）</summary>
        [SerializeField]
        private GameObject objCloseButton;

        /// <summary>SelfMade で Yes を押した時の処理</summary>
        private Action yesButtonEventHandler;

        public void SetInfoText(string text)
        {
            tmprInfo.Text = text;
        }

        public void SetHeaderText(string text)
        {
            tmprHeader.Text = text;
        }

        /// <summary>
        /// true shows Yes and No; false shows the message with only a close button.
        /// </summary>
        public void ShowButton(bool isShow)
        {
            objYesNoButtons.SetActive(isShow);
            objCloseButton.SetActive(!isShow);
        }

        public void SetYesButtonEventHandler(Action handler)
        {
            // A later call replaces the earlier handler. The handler is only run in SelfMade mode.
            yesButtonEventHandler = handler;
        }

        public void OnYesButton()
        {
            switch (PopupMode)
            {
                case PopupModeType.SelfMade:
                    // With no handler set, Yes in SelfMade mode just closes the popup.
                    yesButtonEventHandler?.Invoke();
                    break;
                case PopupModeType.PlayerDeleteConfirmation:
                    // This acts on the first PlayersListCanvasCtrl found. If none is in the scene,
                    // the [0] index throws, Close is never reached, and the popup stays open.
                    FindObjectsOfType<PlayersListCanvasCtrl>()[0].DeletePlayer();
                    break;
                case PopupModeType.BackStageSelect:
                    StageUICtrl.instance.BackStageSelect();
                    break;
                case PopupModeType.SaveConfig:
                    StartStageSettingCtrl.instance.SaveConfig();
                    break;
                case PopupModeType.GoToStageSelectFromLiteracy:
                    LiteracyUICtrl.instance.BackStageSelect();
                    break;
            }
            // Close runs after the action, so the action sees the popup still in place. It runs
            // for every mode, including those with no case.
            Close();
        }

        public void OnNoButton()
        {
            Close();
        }

        private void Close()
        {
            _popupCtrl.Close();
            // 閉じるアニメーションの後に削除する
            Destroy(gameObject, 0.5f);
        }
    }
}
