/*
 * Runs the attack/defense command panel. ShowAtkDefButton shows only the button for the requested
 * type and starts its timer. A tap or a timeout disables both buttons, closes the panel through
 * its Animator and hands the result to challengeCtrl.BattleTatakabu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Challenge
{
    public class PanelAttackDefenseButtonsCtrl : MonoBehaviour
    {
        public enum TapAtkDefButtonType
        {
            /// <summary>
            /// Passed on when the timer ran out before either button was tapped.
            /// </summary>
            TimeOver,
            Attack,
            Defense
        }

        public CardCanvasCtrl cardCanvasCtrl;
        public AttackDefenseButtonCtrl attackDefenseButtonCtrl_Attack;
        public AttackDefenseButtonCtrl attackDefenseButtonCtrl_Defense;
        public GameObject objAttackButtonShadow;
        public GameObject objDefenseButtonShadow;
		public ChallengeCtrl challengeCtrl;
		public Animator animator;
		public AudioClip clipTimeOver;
        [SerializeField] private AudioClip clipShowPanel;

        public void Init()
        {
            attackDefenseButtonCtrl_Attack.Init();
            attackDefenseButtonCtrl_Defense.Init();

			GetComponent<AudioSource>().Stop();
        }

        /// <summary>
        /// ターゲットボタンを表示
        /// </summary>
        public void ShowAtkDefButton(TapAtkDefButtonType tapAtkDefButtonType)
        {
            // Only Attack selects the attack button; Defense and TimeOver both show the defense
            // button.
            if (tapAtkDefButtonType == TapAtkDefButtonType.Attack)
            {
                attackDefenseButtonCtrl_Attack.gameObject.SetActive(true);
                attackDefenseButtonCtrl_Defense.gameObject.SetActive(false);
                attackDefenseButtonCtrl_Attack.ShowButtonAndStartTimer();
                objAttackButtonShadow.SetActive(true);
                objDefenseButtonShadow.SetActive(false);
            }
            else
            {
                attackDefenseButtonCtrl_Attack.gameObject.SetActive(false);
                attackDefenseButtonCtrl_Defense.gameObject.SetActive(true);
                attackDefenseButtonCtrl_Defense.ShowButtonAndStartTimer();
                objAttackButtonShadow.SetActive(false);
                objDefenseButtonShadow.SetActive(true);
            }

            // clipShowPanel plays as a one-shot, and Play starts the clip assigned to the
            // AudioSource itself. Init's Stop call ends that clip when the panel closes.
            GetComponent<AudioSource>().PlayOneShot(clipShowPanel);
			GetComponent<AudioSource>().Play();
        }

        /// <summary>
        /// ボタンを選択したいっとくんの動きのみ実行
        /// </summary>
        public void BattleTatakabu(TapAtkDefButtonType tapAtkDefButtonType)
        {
			// コマンド決定ドアを閉める
			animator.SetTrigger("SlideOutAttackDefensePanel");

			// Init runs before the result reaches challengeCtrl, so the buttons are reset and the
			// panel sound is stopped first.
			Init();
            challengeCtrl.BattleTatakabu(tapAtkDefButtonType);
        }

        public void OnTapAttackButton()
        {
            cardCanvasCtrl.HideBalloon();

            // Both buttons are made non-interactable before the result is sent, so a second tap
            // cannot send another command in the same turn.
            attackDefenseButtonCtrl_Attack.GetComponent<Button>().interactable = false;
            attackDefenseButtonCtrl_Defense.GetComponent<Button>().interactable = false;

            BattleTatakabu(TapAtkDefButtonType.Attack);
        }

        public void OnTapDefenseButton()
        {
            cardCanvasCtrl.HideBalloon();

            attackDefenseButtonCtrl_Attack.GetComponent<Button>().interactable = false;
            attackDefenseButtonCtrl_Defense.GetComponent<Button>().interactable = false;

            BattleTatakabu(TapAtkDefButtonType.Defense);
        }

        /// <summary>
        /// タイマー切れ
        /// </summary>
        public void TimeoutAttackDefenseButton()
        {
            cardCanvasCtrl.HideBalloon();

            attackDefenseButtonCtrl_Attack.GetComponent<Button>().interactable = false;
            attackDefenseButtonCtrl_Defense.GetComponent<Button>().interactable = false;

            // The time-over clip is played after BattleTatakabu, whose Init has already called
            // Stop on this same AudioSource.
            BattleTatakabu(TapAtkDefButtonType.TimeOver);

            GetComponent<AudioSource>().PlayOneShot(clipTimeOver);
		}
    }
}
