/*
 * Starts the first tutorial stage at normal level from the opening screen: it records the stage in
 * StageIdManager, then spawns a scene-switch fader that loads the "Collect" scene with a 0.5
 * second fade.
 */
using UnityEngine;
using Ricimi;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Opening
{
    public class OpeningUICtrl : MonoBehaviour
    {
        [SerializeField] private AnimatedButton animatedButton;
        [SerializeField] private GameObject prefabSceneSwitchFader;

        public void OnSkipButton()
        {
            // Disabled first so that repeated taps during the fade cannot spawn a second fader.
            animatedButton.interactable = false;
            LoadStageTutorial();
        }

        //チュートリアルステージを開始
        public void LoadStageTutorial()
        {
            // チュートリアルステージ情報を登録
            StageIdManager.NowStageId = StageIdManager.StageIdEnum.Tutorial_1;
            StageIdManager.NowStageLevel = StageIdManager.StageLevelEnum.Normal;

            // SceneSwitchFaderを生成
            GameObject objSceneSwitchFader = Instantiate(prefabSceneSwitchFader, gameObject.transform.GetChild(0));
            SceneSwitchFaderCtrl ctrlSceneSwitchFader = objSceneSwitchFader.GetComponent<SceneSwitchFaderCtrl>();

            // シーン切替
            ctrlSceneSwitchFader.StartLoadScene("Collect", 0.5f, "");
        }
    }
}
