/*
 * Lets the player pick any mix of three number cards worth 1, 2 and 4. The accept button stays
 * enabled only while at least one card is selected, and on accept the sum is shown and passed to
 * the actions pattern.
 */
using TELRIRIX.ProgLink.Common;
using UnityEngine;

namespace TELRIRIX.ProgLink.Challenge
{
    public class CardCtrl : MonoBehaviour
    {
        public NumberCardCtrl numberCardCtrl01;
        public NumberCardCtrl numberCardCtrl02;
        public NumberCardCtrl numberCardCtrl04;
        public ButtonAcceptRootCtrl buttonAcceptRootCtrl;
        public ActionsPattern actionsPattern;
        [SerializeField] private TextMeshProRuby tmprTitle;
        [SerializeField] private TextMeshProRuby tmprSum;

        [SerializeField] private AudioSource audioSource;
        [SerializeField] private AudioClip clipCardPush;
        [SerializeField] private AudioClip clipCardPull;

        // Start is called before the first frame update
        void Start()
        {
            buttonAcceptRootCtrl.SetEnable(false);
        }

        public void Init()
        {
            numberCardCtrl01.Init();
            numberCardCtrl02.Init();
            numberCardCtrl04.Init();
            buttonAcceptRootCtrl.SetEnable(false);
        }

        /// <summary>
        /// ORs the three selection flags, so the button is enabled if any card is selected.
        /// </summary>
        public void SetAcceptButtonInteractable()
        {
            bool isEnable = false;
            isEnable |= numberCardCtrl01.isSelect;
            isEnable |= numberCardCtrl02.isSelect;
            isEnable |= numberCardCtrl04.isSelect;
            buttonAcceptRootCtrl.SetEnable(isEnable);
        }

        public void OnAccept()
        {
            // Weights of 1, 2 and 4 give every subset a distinct total from 0 to 7, so selecting
            // the 1 and 4 cards gives 5.
            int cardNumber = 0;
            cardNumber += numberCardCtrl01.isSelect ? 1 : 0;
            cardNumber += numberCardCtrl02.isSelect ? 2 : 0;
            cardNumber += numberCardCtrl04.isSelect ? 4 : 0;

            // タイトル表示
            tmprTitle.Text = "カードのもようの合計";
            tmprSum.Text = cardNumber.ToString();

            actionsPattern.OnAcceptCard(cardNumber);
        }

        public void PlayCardPush(bool isPush)
        {
            // Plays the push clip when true and the pull clip otherwise, without stopping sounds
            // that are already playing.
            audioSource.PlayOneShot(isPush ? clipCardPush : clipCardPull);
        }
    }
}
