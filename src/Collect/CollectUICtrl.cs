/*
 * Sets up the Collect stage UI on Start, showing the tutorial overlay only on Tutorial_1, and
 * passes speech-bubble requests to linkleUICtrl.
 */
using TELRIRIX.ProgLink.Common;
using UnityEngine;

namespace TELRIRIX.ProgLink.Collect
{
    public class CollectUICtrl : StageUIBaseCtrl
    {
        public LinkleUICtrl linkleUICtrl;

        public GameObject objTutorialUI;

        private void Start()
        {
            Init();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            stageUICtrl.Init();
            // The stage is read each time Init runs, so calling it again after a stage change
            // updates the overlay.
            bool isShowTutorialUI = StageIdManager.NowStageId == StageIdManager.StageIdEnum.Tutorial_1;
            objTutorialUI.SetActive(isShowTutorialUI);
        }

        /// <summary>
        /// リンクールの吹き出し表示する
        /// </summary>
        public void SetLinkleUIMessage(LinkleUICtrl.MessageType messageType)
        {
            linkleUICtrl.SetMessage(messageType);
        }
    }
}
