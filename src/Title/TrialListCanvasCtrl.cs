/*
 * Controls a trial-list popup on the title screen. Show makes it visible. CloseAnimaton closes the
 * popup and, half a second later, hides this object and shows the settings canvas. Each stage
 * button records the title as the previous screen, sets a stage id and level in StageIdManager's
 * static properties, then spawns a fader under the stage select canvas to load the Collect scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ricimi;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Title
{
    public class TrialListCanvasCtrl : MonoBehaviour
    {
        //ポップアップコントロールコンポーネント
        public Popup _popupCtrl;
        //Fader用プレハブ
        public GameObject prefabSceneSwitchFader;
        //ステージ画面のCanvas
        public Transform transformCanvasStageSelect;
        //設定画面Canvas
        [SerializeField]
        SettingCanvasCtrl settingCanvasCtrl;

        public void Show()
        {
            gameObject.SetActive(true);
        }
        //閉じ用
        public void CloseAnimaton()
        {
            _popupCtrl.Close();
            // Invoke finds the method by its name string, so renaming CloseInvoke breaks the
            // delayed close without a compile error. The 0.5 s delay lets the popup close before
            // the object is deactivated.
            Invoke("CloseInvoke", 0.5f);
        }
        private void CloseInvoke()
        {
            gameObject.SetActive(false);
            settingCanvasCtrl.Show();
        }
        //チュートリアルの設定
        public void OnTutorialButton()
        {
            //以前の画面を記憶させる　Title
            StageIdManager.NowPreviousStatus = StageIdManager.PreviousStatusEnum.Title;
            //Tutorialの設定
            StageIdManager.NowStageId = StageIdManager.StageIdEnum.Tutorial_1;
            StageIdManager.NowStageLevel = StageIdManager.StageLevelEnum.Normal;
            //Fader起動
            GameObject fader = Instantiate(prefabSceneSwitchFader, transformCanvasStageSelect);
            SceneSwitchFaderCtrl sceneSwitchFaderCtrl = fader.GetComponent<SceneSwitchFaderCtrl>();
            sceneSwitchFaderCtrl.StartLoadScene("Collect", 0.5f, "");
        }
        //Stage1の設定
        public void OnStageButton_1()
        {
            StageIdManager.NowPreviousStatus = StageIdManager.PreviousStatusEnum.Title;
            StageIdManager.NowStageId = StageIdManager.StageIdEnum.Stage_Demo_1;
            StageIdManager.NowStageLevel = StageIdManager.StageLevelEnum.Normal;
            //Fader起動
            GameObject fader = Instantiate(prefabSceneSwitchFader, transformCanvasStageSelect);
            SceneSwitchFaderCtrl sceneSwitchFaderCtrl = fader.GetComponent<SceneSwitchFaderCtrl>();
            sceneSwitchFaderCtrl.StartLoadScene("Collect", 0.5f, "");
        }
        /// <summary>
        /// Waits waitTime seconds, then runs action, once it is started with StartCoroutine.
        /// </summary>
        IEnumerator Coroutine(float waitTime, System.Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }
    }
}
