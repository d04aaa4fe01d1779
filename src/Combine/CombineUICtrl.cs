/*
 * Holds the combine stage's UI pieces. Start initializes the inherited stage UI,
 * SetLinkleUIMessage forwards a message type to the LinkleUICtrl panel, and HideInternalTutorial
 * deactivates the tutorial object.
 */
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Combine
{
    public class CombineUICtrl : StageUIBaseCtrl
    {
        [SerializeField]
        public LinkleUICtrl linkleUICtrl;

        [SerializeField]
        private InternalTutorialCtrl internalTutorialCtrl;

        // Start is called before the first frame update
        void Start()
        {
            this.Init();
        }

        public void Init()
        {
            // stageUICtrl is inherited from StageUIBaseCtrl.
            this.stageUICtrl.Init();
        }


        public void SetLinkleUIMessage(LinkleUICtrl.MessageType messageType)
        {
            linkleUICtrl.SetMessage(messageType);
        }

        /// <summary>
        /// ↳
        /// 内部チュートリアルを非表示にする。
        /// </summary>
        public void HideInternalTutorial()
        {
            internalTutorialCtrl.gameObject.SetActive(false);
        }
    }
}
