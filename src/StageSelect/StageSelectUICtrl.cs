/*
 * Runs the stage select screen. Awake publishes the first instance through the static instance
 * field, which StageLevelCtrl uses to start loads. Start fades the screen in, hides the level
 * popup, and sets each stage panel's unlock state and crown count from saved progress. It also
 * shows the player name and chooses between the beating and idle animation on the Linkle button.
 * Every scene change goes through a newly instantiated fader prefab under the stage select canvas,
 * and the level popup is opened through ShowStageLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.StageSelect
{
    public class StageSelectUICtrl : MonoBehaviour
    {
        /// <summary>
        /// UnlockStagePanel indexes this array directly at 4 to 11, so it needs at least 12 entries
        /// in that order.
        /// </summary>
        public StagePanelCtrl[] stagePanelCtrls; // ステージボタン

        [HideInInspector]
        public static StageSelectUICtrl instance;

        [SerializeField]
        private TextMeshProRuby tmpr;

        [SerializeField]
        private StageLevelCtrl stageLevelCtrl;
        [SerializeField]
        private Animator animatorLinkleButton;

        public AudioSource audioSource;
        public LinkleUICtrl linkleUICtrl;
        public GameObject prefabSceneSwitchFader;
        public Transform transformCanvasStageSelect;

        public PanelObjectsCtrl objPanelObjectsCtrl;

        private void Awake()
        {
            if (instance == null) instance = this;
        }

        private void Start()
        {
            Init();
        }

        private void Init()
        {
            // Each entry to the screen starts a 0.5 s fade-in with no caption.
            var obj = Instantiate(prefabSceneSwitchFader, transformCanvasStageSelect);
            obj.GetComponent<SceneSwitchFaderCtrl>().StartFadeIn(0.5f, "");

            // The popup starts hidden and is only shown again through ShowStageLevel.
            stageLevelCtrl.Hide();
            objPanelObjectsCtrl.Init();

            //StagePanelを初期化
            UnlockStagePanel();

            // Only the second tuple item is used as the displayed name.
            string playerName = SaveDataManager.LoadPlayerName(ConfigManager.PlayerID).Item2;
            tmpr.Text = "プレイヤー：" + playerName;

            // When this saved flag check returns true, the button goes idle and the flag is saved
            // again; otherwise the button beats.
            if (SaveDataManager.IsLinkleUIFirstDisplay(ConfigManager.PlayerID, StageIdManager.StageIdEnum.None, StageIdManager.StageLevelEnum.None))
            {
                PlayLinkleBeat(false);
            }
            else
            {
                PlayLinkleBeat(true);
            }
        }

        // ステージ解放
        private void UnlockStagePanel()
        {
            // ステージパネルに王冠追加
            foreach (var stagePanelCtrl in stagePanelCtrls)
            {
                var normalStatus = StageIdManager.GetStageStatus(stagePanelCtrl.stageId, StageIdManager.StageLevelEnum.Normal);
                var additionStatus = StageIdManager.GetStageStatus(stagePanelCtrl.stageId, StageIdManager.StageLevelEnum.Addition);
                var specialStatus = StageIdManager.GetStageStatus(stagePanelCtrl.stageId, StageIdManager.StageLevelEnum.Special);
                // Only the normal level's status decides whether the panel unlocks: UnLockedFirst
                // passes true, Cleared and UnLocked pass false, and Locked leaves the panel
                // untouched.
                switch (normalStatus)
                {
                    case StageIdManager.StageStatusType.Cleared:
                        stagePanelCtrl.UnlockStagePanel(false);
                        break;
                    case StageIdManager.StageStatusType.UnLocked:
                        stagePanelCtrl.UnlockStagePanel(false);
                        break;
                    case StageIdManager.StageStatusType.UnLockedFirst:
                        stagePanelCtrl.UnlockStagePanel(true);
                        break;
                    case StageIdManager.StageStatusType.Locked:
                        break;
                }

                // リタラシーのクラウンは別管理 
                if (stagePanelCtrl.stageId == StageIdManager.StageIdEnum.Stage_1_4 || stagePanelCtrl.stageId == StageIdManager.StageIdEnum.Stage_2_4 || stagePanelCtrl.stageId == StageIdManager.StageIdEnum.Stage_3_4)
                {
                    // リタラシーのクラウン=スコアに応じて付与
                    var literacyScore = SaveDataManager.LoadLiteracyScore(ConfigManager.PlayerID, stagePanelCtrl.stageId, StageIdManager.StageLevelEnum.Normal);
                    // Literacy crowns ignore the addition and special levels: a score of 10 gives
                    // 3, 9 gives 2, 7 or 8 gives 1, and anything lower gives 0.
                    if (literacyScore == 10)
                    {
                        stagePanelCtrl.ShowCrown(3);
                    }
                    else if (literacyScore >= 9)
                    {
                        stagePanelCtrl.ShowCrown(2);
                    }
                    else if (literacyScore >= 7)
                    {
                        stagePanelCtrl.ShowCrown(1);
                    }
                    else
                    {
                        stagePanelCtrl.ShowCrown(0);
                    }
                }
                else // リタラシー以外のクラウン
                {

                    // クラウンなし
                    if (normalStatus != StageIdManager.StageStatusType.Cleared)
                    {
                        // Once normal is cleared, every combination of the other two statuses
                        // reaches one of the branches below, so every panel gets a crown count.
                        stagePanelCtrl.ShowCrown(0); // クラウンなし
                    }
                    // 金
                    else if (normalStatus == StageIdManager.StageStatusType.Cleared && additionStatus == StageIdManager.StageStatusType.Cleared && specialStatus == StageIdManager.StageStatusType.Cleared)
                    {
                        stagePanelCtrl.ShowCrown(3); // Normal + Addition + Special
                    }
                    else if (additionStatus == StageIdManager.StageStatusType.Cleared && specialStatus == StageIdManager.StageStatusType.Cleared)
                    {
                        stagePanelCtrl.ShowCrown(3); // Normal + Addition + Special
                    }
                    else if (additionStatus == StageIdManager.StageStatusType.None && specialStatus == StageIdManager.StageStatusType.Cleared)
                    {
                        // With normal cleared, on a stage with no extra level a cleared special
                        // level is enough for three crowns.
                        stagePanelCtrl.ShowCrown(3); // Normal + Special
                    }
                    // 銀
                    else if (normalStatus == StageIdManager.StageStatusType.Cleared && additionStatus == StageIdManager.StageStatusType.Cleared && specialStatus != StageIdManager.StageStatusType.Cleared)
                    {
                        // For example, normal and addition cleared with special Locked gives 2.
                        stagePanelCtrl.ShowCrown(2); // Normal + Addition
                    }
                    else if (normalStatus == StageIdManager.StageStatusType.Cleared && additionStatus != StageIdManager.StageStatusType.Cleared && specialStatus == StageIdManager.StageStatusType.Cleared)
                    {
                        // This branch also takes normal and special cleared when addition is
                        // Locked rather than None, giving 2 instead of 3.
                        stagePanelCtrl.ShowCrown(2); // Normal + Special
                    }
                    else if (normalStatus == StageIdManager.StageStatusType.Cleared && additionStatus == StageIdManager.StageStatusType.Cleared && specialStatus != StageIdManager.StageStatusType.Cleared)
                    {
                        stagePanelCtrl.ShowCrown(2); // Normal + Addition
                    }
                    // 銅
                    else if (normalStatus == StageIdManager.StageStatusType.Cleared && additionStatus != StageIdManager.StageStatusType.Cleared && specialStatus != StageIdManager.StageStatusType.Cleared)
                    {
                        // Bronze covers normal cleared with neither addition nor special cleared,
                        // such as both still Locked.
                        stagePanelCtrl.ShowCrown(1); // Normal
                    }
                }

            }


            // 「おり紙でうごかす球体」がクリアしていたら、正六面体のステージを解放
            if (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_1_3, StageIdManager.StageLevelEnum.Normal) != StageIdManager.StageStatusType.Cleared)
            {
                // While Stage_1_3 normal is not cleared, panels 4 to 7 get ShowBaseImage(false);
                // once it is cleared, nothing here touches them.
                stagePanelCtrls[4].ShowBaseImage(false);
                stagePanelCtrls[5].ShowBaseImage(false);
                stagePanelCtrls[6].ShowBaseImage(false);
                stagePanelCtrls[7].ShowBaseImage(false);
            }

            // 「ずをいろでかこもう」がクリアしていたら、8個の条件のステージを解放
            if (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_2_3, StageIdManager.StageLevelEnum.Normal) != StageIdManager.StageStatusType.Cleared)
            {
                // The same gate applies to panels 8 to 11, keyed on Stage_2_3 normal.
                stagePanelCtrls[8].ShowBaseImage(false);
                stagePanelCtrls[9].ShowBaseImage(false);
                stagePanelCtrls[10].ShowBaseImage(false);
                stagePanelCtrls[11].ShowBaseImage(false);
            }

        }

        public void LoadScene(string sceneName)
        {
            // The music stops and the Linkle button goes idle, which also saves the first-display
            // flag, before a 1 s fader loads the scene with a loading caption.
            audioSource.Stop();
            PlayLinkleBeat(false);
            var obj = Instantiate(prefabSceneSwitchFader, transformCanvasStageSelect);
            obj.GetComponent<SceneSwitchFaderCtrl>().StartLoadScene(sceneName, 1.0f, "よみこみ中...");
        }

        public void OnBackButton()
        {
            // Unlike LoadScene, going back leaves the Linkle button animation and the saved flag
            // unchanged.
            audioSource.Stop();
            var obj = Instantiate(prefabSceneSwitchFader, transformCanvasStageSelect);
            obj.GetComponent<SceneSwitchFaderCtrl>().StartLoadScene("Title", 1.0f, "よみこみ中...");
        }

        public void LoadTitleScene()
        {
            // A faster 0.5 s switch with no caption, and the music is not stopped here.
            var obj = Instantiate(prefabSceneSwitchFader, transformCanvasStageSelect);
            obj.GetComponent<SceneSwitchFaderCtrl>().StartLoadScene("Title", 0.5f, "");
        }

        public void OnExplanation()
        {
            // Until Stage_1_1 normal is cleared, the first-visit message is shown; after that, the
            // message depends on whether IsGameCompleted reports the whole game done.
            if (StageIdManager.GetStageStatus(StageIdManager.StageIdEnum.Stage_1_1, StageIdManager.StageLevelEnum.Normal) == StageIdManager.StageStatusType.Cleared)
            {
                if (StageIdManager.IsGameCompleted())
                {
                    linkleUICtrl.ShowMessage(LinkleUICtrl.MessageType.StageSelect_Complete);
                }
                else
                {
                    linkleUICtrl.ShowMessage(LinkleUICtrl.MessageType.StageSelect_Normal);
                }
            }
            else
            {
                linkleUICtrl.ShowMessage(LinkleUICtrl.MessageType.StageSelect_First);
            }
            // Opening any message stops the beat and saves the first-display flag.
            PlayLinkleBeat(false);

        }

        public void OnTutorialButton()
        {
            // The tutorial is started by writing the previous screen, stage and level into
            // StageIdManager's static fields, then loading the Collect scene.
            StageIdManager.NowPreviousStatus = StageIdManager.PreviousStatusEnum.StageSelect;
            StageIdManager.NowStageId = StageIdManager.StageIdEnum.Tutorial_1;
            StageIdManager.NowStageLevel = StageIdManager.StageLevelEnum.Normal;

            var obj = Instantiate(prefabSceneSwitchFader, transformCanvasStageSelect);
            obj.GetComponent<SceneSwitchFaderCtrl>().StartLoadScene("Collect", 0.5f, "");
        }

        public void ShowStageLevel(StageIdManager.StageIdEnum stageId)
        {
            stageLevelCtrl.Show(stageId);
        }

        public void PlayLinkleBeat(bool isOn)
        {
            if (isOn)
            {
                // The strings "LinkleBeat" and "Idol" must match state names in the button's
                // Animator controller.
                animatorLinkleButton.Play("LinkleBeat");
            }
            else
            {
                animatorLinkleButton.Play("Idol");
                // The flag is saved on every switch to idle, not only the first one.
                SaveDataManager.SaveLinkleUIFirstDisplay(ConfigManager.PlayerID, StageIdManager.StageIdEnum.None, StageIdManager.StageLevelEnum.None);
            }
        }

    }
}
