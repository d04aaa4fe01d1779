/*
 * Switches the accept button between usable and disabled by changing its interactivity, the click
 * hit-testing on its image and label, and its white or gray tint together. It starts disabled.
 */
using Ricimi;
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Challenge
{
    public class ButtonAcceptRootCtrl : MonoBehaviour
    {
        public AnimatedButton animatedButton;
        public Image imageAcceptButton;
        public Text textAcceptButton;

        private void Start()
        {
            SetEnable(false);
        }

        public void SetEnable(bool isEnable)
        {
            animatedButton.interactable = isEnable;
            // If raycastTarget stayed on, the grayed image and text would still catch pointer
            // clicks.
            imageAcceptButton.raycastTarget = isEnable;
            imageAcceptButton.color = isEnable ? Color.white : Color.gray;
            textAcceptButton.raycastTarget = isEnable;
            textAcceptButton.color = isEnable ? Color.white : Color.gray;
        }
    }
}
