/*
 * Janken choice panel made of three JankenButtonCtrl toggles, an accept button root and two
 * sounds. Show activates the panel with the buttons locked. A caller later unlocks them with
 * SetInteractableJankenPanel(true), which also plays a cue. OnAccept turns the selection into a
 * JankenType and passes it to actionsPattern.OnAcceptJanken.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Challenge
{
    public class PanelSelectJankenCtrl : MonoBehaviour
    {
        public ActionsPattern       actionsPattern;
        public JankenButtonCtrl     jankenButtonCtrlGuu;
        public JankenButtonCtrl     jankenButtonCtrlCho;
        public JankenButtonCtrl     jankenButtonCtrlPaa;
        public ButtonJankenAcceptRootCtrl  buttonJankenAcceptRootCtrl;
        [SerializeField] AudioClip  clipShowJankenPanel;
        [SerializeField] AudioClip  clipInteractableJankenPanel;

        /// <summary>
        /// Clears all three selections and disables the accept button, ready for a new round.
        /// </summary>
        public void Init()
        {
            jankenButtonCtrlGuu.IsSelect = false;
            jankenButtonCtrlCho.IsSelect = false;
            jankenButtonCtrlPaa.IsSelect = false;
            buttonJankenAcceptRootCtrl.SetEnable(false);
        }

        public void OnAccept()
        {
            // Stays None when no button is selected. If several buttons are selected, the first in
            // Goo, Cho, Paa order wins.
            ChallengeCtrl.JankenType jankenType = ChallengeCtrl.JankenType.None;

            if (jankenButtonCtrlGuu.IsSelect)
            {
                jankenType = ChallengeCtrl.JankenType.Goo;
            }
            else if (jankenButtonCtrlCho.IsSelect)
            {
                jankenType = ChallengeCtrl.JankenType.Cho;
            }
            else if (jankenButtonCtrlPaa.IsSelect)
            {
                jankenType = ChallengeCtrl.JankenType.Paa;
            }

            actionsPattern.OnAcceptJanken(jankenType);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            // 出現直後はジャンケンパネルを操作できないようにする
            SetInteractableJankenPanel(false);
			// 出現SE
			GetComponent<AudioSource>().PlayOneShot(clipShowJankenPanel);
		}

		/// <summary>
		/// じゃんけんパネルを操作
		/// </summary>
		public void SetInteractableJankenPanel(bool isInteractable)
        {
            jankenButtonCtrlGuu.GetComponent<Button>().interactable = isInteractable;
            jankenButtonCtrlCho.GetComponent<Button>().interactable = isInteractable;
            jankenButtonCtrlPaa.GetComponent<Button>().interactable = isInteractable;

			// 操作可をオンにする時は有効音を鳴らす
            if (isInteractable)
            {
                // Turning interaction off is silent, so the lock-out in Show plays no cue.
                GetComponent<AudioSource>().PlayOneShot(clipInteractableJankenPanel);
            }
        }
    }
}
