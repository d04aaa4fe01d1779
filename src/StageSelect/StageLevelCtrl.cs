/*
 * Shows the level-choice popup for one stage and starts the chosen level. Show stores the stage
 * id, sets the title, and sets each of the three level buttons from that stage's saved status
 * before activating the object. Each level button handler writes its level to
 * StageIdManager.NowStageLevel and then calls LoadScene. LoadScene closes the popup and passes the
 * stage's scene name to StageSelectUICtrl.instance, so the level reaches the next scene only
 * through that static field.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.StageSelect
{
    public class StageLevelCtrl : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProRuby tmprTitle;
        [SerializeField]
        private LevelButtonCtrl lbcNormal;
        [SerializeField]
        private LevelButtonCtrl lbcAddition;
        [SerializeField]
        private LevelButtonCtrl lbcSpecial;
        [SerializeField]
        private Ricimi.Popup _popupCtrl;
        /// <summary>
        /// Set by Show and read by LoadScene, so Show must run before any level button handler
        /// fires.
        /// </summary>
        private Common.StageIdManager.StageIdEnum stageId;

        public void Show(Common.StageIdManager.StageIdEnum stageId)
        {
           this.stageId = stageId;

            tmprTitle.Text = Common.StageIdManager.GetStageName(stageId);
            // A button is locked only when its status is exactly Locked; the next three calls mark
            // it cleared only when its status is exactly Cleared.
            lbcNormal.Lock(Common.StageIdManager.GetStageStatus(stageId, Common.StageIdManager.StageLevelEnum.Normal) == Common.StageIdManager.StageStatusType.Locked);
            lbcAddition.Lock(Common.StageIdManager.GetStageStatus(stageId, Common.StageIdManager.StageLevelEnum.Addition) == Common.StageIdManager.StageStatusType.Locked);
            lbcSpecial.Lock(Common.StageIdManager.GetStageStatus(stageId, Common.StageIdManager.StageLevelEnum.Special) == Common.StageIdManager.StageStatusType.Locked);

            lbcNormal.Crear(Common.StageIdManager.GetStageStatus(stageId, Common.StageIdManager.StageLevelEnum.Normal) == Common.StageIdManager.StageStatusType.Cleared);
            lbcAddition.Crear(Common.StageIdManager.GetStageStatus(stageId, Common.StageIdManager.StageLevelEnum.Addition) == Common.StageIdManager.StageStatusType.Cleared);
            lbcSpecial.Crear(Common.StageIdManager.GetStageStatus(stageId, Common.StageIdManager.StageLevelEnum.Special) == Common.StageIdManager.StageStatusType.Cleared);


            // Buttons for levels that IsExistStage reports as missing for this stage are switched
            // off last, after their lock and clear state is set.
            lbcNormal.SetActive(Common.StageIdManager.IsExistStage(stageId, Common.StageIdManager.StageLevelEnum.Normal));
            lbcAddition.SetActive(Common.StageIdManager.IsExistStage(stageId, Common.StageIdManager.StageLevelEnum.Addition));
            lbcSpecial.SetActive(Common.StageIdManager.IsExistStage(stageId, Common.StageIdManager.StageLevelEnum.Special));

            gameObject.SetActive(true);
        }

        public void OnNormalButton()
        {
            Common.StageIdManager.NowStageLevel = Common.StageIdManager.StageLevelEnum.Normal;
            LoadScene();
        }

        public void OnAdditionButton()
        {
            Common.StageIdManager.NowStageLevel = Common.StageIdManager.StageLevelEnum.Addition;
            LoadScene();
        }

        public void OnSpecialButton()
        {
            Common.StageIdManager.NowStageLevel = Common.StageIdManager.StageLevelEnum.Special;
            LoadScene();
        }

        public void LoadScene()
        {
            _popupCtrl.Close();
            // The scene name depends only on the stage id, so all three levels load the same
            // scene.
            string sceneName = Common.StageIdManager.GetSceneName(stageId);

             // With an empty name the popup still closes but no load starts.
             if (sceneName != "")
            {
                StageSelectUICtrl.instance.LoadScene(sceneName);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void CloseAnimaton() {
            _popupCtrl.Close();
            // Hide is invoked by name after 0.5 s, so the object stays active while the popup
            // closes; renaming Hide breaks this string-based call.
            Invoke("Hide", 0.5f);
        }

    }
}
