/*
 * Shows or hides a result window, choosing on each show which of two message groups appears.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Common
{
    public class ResultWinUICtrl : MonoBehaviour
    {
        [SerializeField]
        private GameObject objGroupNextStage = default;

        [SerializeField]
        private GameObject objGroupAdditionMission = default;

        public enum MessageEnum
        {
            None,
            NextStage,
            AdditionMission,
        }

        /// <summary>
        /// Both groups are set on every call, so one left on earlier turns off when its flag is
        /// false.
        /// </summary>
        public void Show(
            bool isShowNextStageMessage,
            bool isShowAdditionStageMessage)
        {
            this.objGroupNextStage
                .SetActive(isShowNextStageMessage);
            this.objGroupAdditionMission
                .SetActive(isShowAdditionStageMessage);
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            // Group states are kept until the next Show.
            this.gameObject.SetActive(false);
        }
    }
}
