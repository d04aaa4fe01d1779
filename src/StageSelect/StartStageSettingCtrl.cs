/*
 * Runs the popup where the player picks a starting stage. Show turns on the twelve buttons, one
 * per stage and mission entry, and greys out entries that are no longer available. Pressing a
 * button calls PopupSaveAlertCanvas, which remembers the chosen index and spawns an alert canvas
 * in SaveConfig mode asking for confirmation. SaveConfig hands that index to
 * StageIdManager.SetStartStage and closes the popup. The public actions pass through
 * LockScreen500MilliSecond, which uses the CanvasGroup's interactable flag as a shared half-second
 * lock against repeated taps.
 */
using System.Collections;
using System.Collections.Generic;
using Ricimi;
using UnityEngine;
using UnityEngine.UI;

using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.StageSelect {
    public class StartStageSettingCtrl : MonoBehaviour
    {
        [SerializeField]
        private GameObject prefabAlertCanvas;

        [SerializeField]
        private Popup _popupCtrl;

        /// <summary>
        /// Needs at least twelve images, in the index order used by Show and by the switch in
        /// PopupSaveAlertCanvas; with fewer, Show throws.
        /// </summary>
        [SerializeField]
        private List<Image> listButtonImage;

        [SerializeField]
        private Sprite spriteYellow;
        [SerializeField]
        private Sprite spriteBlue;
        [SerializeField]
        private Sprite spriteGreen;
        [SerializeField]
        private Sprite spritePink;
        [SerializeField]
        private Sprite spriteGrey;

        /// <summary>
        /// 現在、アタッチされているステージインデックス
        /// </summary>
        private int stageIndex = -1;

        /// <summary>
        /// Set only when Awake runs, which Unity does the first time the object is active, so it is
        /// null until this popup has been active once.
        /// </summary>
        public static StartStageSettingCtrl instance;

        private void Awake()
        {
            instance = this;
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
            // Deactivating the object in CloseInvoke stops its coroutines, so an unlock queued by
            // LockScreen500MilliSecond may never run; interactable is forced back on here.
            this.GetComponent<CanvasGroup>().interactable = true;

            bool bRaycastTarget = false;
            // An entry is tappable and coloured only while it is still Locked. An unlocked or
            // cleared entry gets the grey sprite and ignores raycasts. Indices 0-2, 3-6 and 7-10
            // are worlds 1, 2 and 3 in yellow, blue and green; indices 4 and 8 are the Addition
            // missions of 2-1 and 3-1.
            bRaycastTarget = (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_1_1, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Locked);
            listButtonImage[0].raycastTarget = bRaycastTarget;
            listButtonImage[0].sprite = bRaycastTarget ? spriteYellow : spriteGrey;
            bRaycastTarget = (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_1_2, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Locked);
            listButtonImage[1].raycastTarget = bRaycastTarget;
            listButtonImage[1].sprite = bRaycastTarget ? spriteYellow : spriteGrey;
            bRaycastTarget = (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_1_3, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Locked);
            listButtonImage[2].raycastTarget = bRaycastTarget;
            listButtonImage[2].sprite = bRaycastTarget ? spriteYellow : spriteGrey;

            bRaycastTarget = (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_2_1, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Locked);
            listButtonImage[3].raycastTarget = bRaycastTarget;
            listButtonImage[3].sprite = bRaycastTarget ? spriteBlue : spriteGrey;
            bRaycastTarget = (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_2_1, StageIdManager.StageLevelEnum.Addition) == StageIdManager.StageStatusType.Locked);
            listButtonImage[4].raycastTarget = bRaycastTarget;
            listButtonImage[4].sprite = bRaycastTarget ? spriteBlue : spriteGrey;
            bRaycastTarget = (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_2_2, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Locked);
            listButtonImage[5].raycastTarget = bRaycastTarget;
            listButtonImage[5].sprite = bRaycastTarget ? spriteBlue : spriteGrey;
            bRaycastTarget = (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_2_3, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Locked);
            listButtonImage[6].raycastTarget = bRaycastTarget;
            listButtonImage[6].sprite = bRaycastTarget ? spriteBlue : spriteGrey;

            bRaycastTarget = (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_3_1, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Locked);
            listButtonImage[7].raycastTarget = bRaycastTarget;
            listButtonImage[7].sprite = bRaycastTarget ? spriteGreen : spriteGrey;
            bRaycastTarget = (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_3_1, StageIdManager.StageLevelEnum.Addition) == StageIdManager.StageStatusType.Locked);
            listButtonImage[8].raycastTarget = bRaycastTarget;
            listButtonImage[8].sprite = bRaycastTarget ? spriteGreen : spriteGrey;
            bRaycastTarget = (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_3_2, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Locked);
            listButtonImage[9].raycastTarget = bRaycastTarget;
            listButtonImage[9].sprite = bRaycastTarget ? spriteGreen : spriteGrey;
            bRaycastTarget = (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_3_3, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Locked);
            listButtonImage[10].raycastTarget = bRaycastTarget;
            listButtonImage[10].sprite = bRaycastTarget ? spriteGreen : spriteGrey;

            // The special entry follows a different rule: it stays pink and tappable until Stage
            // 3-3 Normal is Cleared, whether 3-3 is Locked or Unlocked.
            bRaycastTarget = !(StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_3_3, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Cleared);
            listButtonImage[11].raycastTarget = bRaycastTarget;
            listButtonImage[11].sprite = bRaycastTarget ? spritePink : spriteGrey;
        }

        /// <summary>
        /// スタートステージ設定ボタン選択
        /// </summary>
        public void PopupSaveAlertCanvas(int stageIndex)
        {
            // A second tap within half a second returns here, so only one alert canvas is spawned
            // per press.
            if (!LockScreen500MilliSecond())
            {
                return;
            }

            // Kept for SaveConfig, which runs later; before any press the field holds -1.
            this.stageIndex = stageIndex;

            // Instantiating under this popup's parent adds the alert as the last child, so it
            // draws above this popup rather than inside it.
            var obj = Instantiate(prefabAlertCanvas, this.transform.parent);
            obj.name = "StageOpenAlertCanvas";
            obj.GetComponent<AlertCanvasCtrl>().PopupMode = AlertCanvasCtrl.PopupModeType.SaveConfig;

            var normalText = "\n（ノーマルミッション）";
            var addText = "\n（<r=ついか>追加</r>ミッション）";
            var stageName = string.Empty;

            // For example, index 4 yields the Stage 2-1 name followed by the additional-mission
            // line. Any index outside 0-11 leaves stageName empty, so the message then begins with
            // a line break.
            switch (stageIndex)
            {
                case 0:
                    stageName = StageIdManager.GetStageName(StageIdManager.StageIdEnum.Stage_1_1) + normalText;
                    break;
                case 1:
                    stageName = StageIdManager.GetStageName(StageIdManager.StageIdEnum.Stage_1_2) + normalText;
                    break;
                case 2:
                    stageName = StageIdManager.GetStageName(StageIdManager.StageIdEnum.Stage_1_3) + normalText;
                    break;

                case 3:
                    stageName = StageIdManager.GetStageName(StageIdManager.StageIdEnum.Stage_2_1) + normalText;
                    break;
                case 4:
                    stageName = StageIdManager.GetStageName(StageIdManager.StageIdEnum.Stage_2_1) + addText;
                    break;
                case 5:
                    stageName = StageIdManager.GetStageName(StageIdManager.StageIdEnum.Stage_2_2) + normalText;
                    break;
                case 6:
                    stageName = StageIdManager.GetStageName(StageIdManager.StageIdEnum.Stage_2_3) + normalText;
                    break;

                case 7:
                    stageName = StageIdManager.GetStageName(StageIdManager.StageIdEnum.Stage_3_1) + normalText;
                    break;
                case 8:
                    stageName = StageIdManager.GetStageName(StageIdManager.StageIdEnum.Stage_3_1) + addText;
                    break;
                case 9:
                    stageName = StageIdManager.GetStageName(StageIdManager.StageIdEnum.Stage_3_2) + normalText;
                    break;
                case 10:
                    stageName = StageIdManager.GetStageName(StageIdManager.StageIdEnum.Stage_3_3) + normalText;
                    break;

                case 11:
                    // The special entry has no stage name and no mission suffix.
                    stageName = "スペシャルミッション";
                    break;
            }

            // The message is the entry text followed by the confirmation question, all passed as
            // one string with its <r=...> tags kept in place.
            obj.GetComponent<AlertCanvasCtrl>().SetInfoText(stageName + "\nを<r=かいほう>解放</r>します\nよろしいですか？");
        }

        public void CloseAnimaton()
        {
            // Closing is gated by the same lock, so a close requested within half a second of
            // another locked action is dropped.
            if (!LockScreen500MilliSecond())
            {
                return;
            }
            
            _popupCtrl.Close();
            // The object is hidden 0.5 s later, after the popup's close has had time to play.
            // Invoke finds the method by its name string, so renaming CloseInvoke silently breaks
            // this call.
            this.Invoke("CloseInvoke", 0.5f);
        }

        private void CloseInvoke()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 保存ボタンが押された時の処理
        /// </summary>
        public void SaveConfig()
        {
            // Uses the index stored by the last PopupSaveAlertCanvas; if that never ran, -1 is
            // passed.
            StageIdManager.SetStartStage(stageIndex);
            StageSelectUICtrl.instance.PlayLinkleBeat(isOn: false);

            // The half-second lock of the alert's button press may still be active; it is released
            // so that the popup closes.
            this.GetComponent<CanvasGroup>().interactable = true;
            CloseAnimaton();
        }

        /// <summary>
        /// 連打防止
        /// </summary>
        private bool LockScreen500MilliSecond()
        {
            // A false interactable means a lock period is running, or one was left on by a
            // coroutine stopped when the object was deactivated.
            if (this.GetComponent<CanvasGroup>().interactable == false)
            {
                return false;
            }

            this.GetComponent<CanvasGroup>().interactable = false;
            // WaitForSeconds follows Time.timeScale, so with a timeScale of 0 the unlock never
            // fires while time is paused.
            this.StartCoroutine(this.Coroutine(0.5f, () =>
            {
                this.GetComponent<CanvasGroup>().interactable = true;
            }));

            return true;
        }

        /// <summary>
        /// Generic delayed call: waits waitTime seconds of scaled time, then runs action once on
        /// the main thread.
        /// </summary>
        private IEnumerator Coroutine(float waitTime, System.Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }
    }
}
