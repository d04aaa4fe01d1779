/*
 * Drives the player character's on-screen reactions in a challenge. It plays Animator triggers,
 * applies delayed damage to the heart gauge, plays sound and character effects, shows the chosen
 * command through the kotonoha viewer, and loops the Linkle companion's idle animation. A caller
 * resets it with Init, then each turn calls AnimateBattle or AnimateGeneral. Both of those set
 * IsPlaying true and start a timed coroutine that clears it again, so the caller can poll
 * IsPlaying to learn when the turn's animation has ended. Every damage path clamps HP at zero.
 */
using TELRIRIX.ProgLink.Common;
using System.Collections;
using UnityEngine;

namespace TELRIRIX.ProgLink.Challenge
{
    public class ChallengePlayerCtrl : MonoBehaviour
    {
        [SerializeField] private KotonohaViewerCtrl kotonohaViewerCtrl;

        // いっとくんのパラメータ制御系
        public HeartGageCtrl			heartGageCtrl;				// ハートゲージ制御
		public ChallengeSoundEffectCtrl	challengeSoundEffectCtrl;	// サウンドエフェクト制御

		public Animator					ittoVer4Animator;			// いっとくんのアニメーション制御
		public CharacterEffectCtrl		characterEffectCtrl;		// キャラクターエフェクト制御

		public Animator					animatorLinkle;				// プロコンリンクルのアニメーション

		/// <summary>
		/// Handle to the most recent delayed damage coroutine. Each damage path overwrites it, and
		/// Init stops it before setting it to null.
		/// </summary>
		private Coroutine				damageCoroutine;			// 被ダメージ処理のコルーチン
		/// <summary>
		/// True from the start of an AnimateBattle or AnimateGeneral call until the delayed
		/// IttoAnimationOver runs, or until Init resets it.
		/// </summary>
		public bool IsPlaying { get; private set; } = false;

		/// <summary>
		/// Equipment models on the character. Init chooses which of them are visible from the
		/// current stage id.
		/// </summary>
		public GameObject objIttoSwordWood;
		public GameObject objIttoHammer;
		public GameObject objIttoHelmet;
		public GameObject objIttoSwordSilver;
		public GameObject objIttoShield;

		// UIKotonohaは表示順指定に利用するenumと同じ順番
		public enum ActionId
		{
			InabilityAct = 0,
			SmallAttack = 1,
			Accumulate = 2,
			LargeAttack = 3,
			Deathblow = 4,
			Defense = 5,
			Avoidance = 6,
			Counter = 7,
			Success = 8,
			Failure = 9,

			// Animator制御用ID
			Hit = 10,
			Guard = 11,
			HitHammer = 12,
			Otetuki = 13,
			BeLynched = 14,
		}

		/// <summary>
		/// Returns the character to a fresh state for a new attempt: the gauge is refilled to
		/// ittoHP, the Animator gets its Init trigger, pending coroutines are cancelled, the charge
		/// effect is stopped and IsPlaying is cleared.
		/// </summary>
		public void Init(int ittoHP)
		{
			heartGageCtrl.Reset(ittoHP);

			ittoVer4Animator.SetTrigger("Init");
			if (damageCoroutine != null)
			{
				StopCoroutine(damageCoroutine);
			}
			damageCoroutine = null;
			// This also cancels any pending IttoAnimationOver timers started by the Animate
			// methods. That is why IsPlaying is cleared directly just below instead of being left
			// to those timers.
			StopAllCoroutines();

			characterEffectCtrl.StopEffectCharge();
			IttoAnimationOver();

			// PlayAnimationLinkle reschedules itself with Invoke, so the pending call is cancelled
			// first. Without this, each Init would start one more overlapping chain.
			CancelInvoke(nameof(PlayAnimationLinkle));
			PlayAnimationLinkle();

			SetLinkleTurn(false);

			// Only Stage_1_3 shows the wooden sword, and only Stage_3_3 shows the silver sword and
			// shield. The hammer and helmet stay hidden in every branch, and any other stage hides
			// everything.
			switch (StageIdManager.NowStageId)
			{
				case StageIdManager.StageIdEnum.Stage_1_3:
					objIttoSwordWood.SetActive(true);
					objIttoHammer.SetActive(false);
					objIttoHelmet.SetActive(false);
					objIttoSwordSilver.SetActive(false);
					objIttoShield.SetActive(false);

					break;
				case StageIdManager.StageIdEnum.Stage_2_3:
					objIttoSwordWood.SetActive(false);
					objIttoHammer.SetActive(false);
					objIttoHelmet.SetActive(false);
					objIttoSwordSilver.SetActive(false);
					objIttoShield.SetActive(false);

					break;
				case StageIdManager.StageIdEnum.Stage_3_3:
					objIttoSwordWood.SetActive(false);
					objIttoHammer.SetActive(false);
					objIttoHelmet.SetActive(false);
					objIttoSwordSilver.SetActive(true);
					objIttoShield.SetActive(true);

					break;
				default:
					objIttoSwordWood.SetActive(false);
					objIttoHammer.SetActive(false);
					objIttoHelmet.SetActive(false);
					objIttoSwordSilver.SetActive(false);
					objIttoShield.SetActive(false);

					break;
			}
		}

		public void IttoAnimationOver()
		{
			IsPlaying = false;
        }

        /// <summary>
        /// Plays a non-battle reaction chosen by actionId. Damage is applied inside a delayed
        /// coroutine, so the gauge drops when the hit lands. For example, a Hit with HP 2 and
        /// damage 3 sets HP to max(2-3, 0) = 0 after 1 s. IsPlaying is cleared after waitTime,
        /// which is 3 s by default and 2 s for Otetuki and BeLynched.
        /// </summary>
        public void AnimateGeneral(ActionId actionId, ActionsPattern.IttoStatus ittoStatus, ActionsPattern.EnemyStatus enemyStatus)
        {
            IsPlaying = true;

            float waitTime = 3f;

            switch (actionId)
            {
                case ActionId.Hit:
                    // ダメージアニメーション設定
                    damageCoroutine = StartCoroutine(Coroutine(1f, () =>
                    {
                        // The bite effect is told whether any damage was dealt, so a zero-damage
                        // hit still animates but passes false.
                        characterEffectCtrl.PlayBittenEffect(ittoStatus.damage != 0);

                        ittoVer4Animator.SetTrigger("Hit");

                        challengeSoundEffectCtrl.PlayDamage(0f);

                        heartGageCtrl.ShowHitDamageText(ittoStatus.damage);
                        heartGageCtrl.HP = Mathf.Max(heartGageCtrl.HP - ittoStatus.damage, 0);
                    }));
                    break;

                case ActionId.HitHammer:
                    damageCoroutine = StartCoroutine(Coroutine(1f, () =>
                    {
                        characterEffectCtrl.PlayBittenEffect(true);

                        ittoVer4Animator.SetTrigger("HitHammer");

                        challengeSoundEffectCtrl.PlayDamage(0f);

                        heartGageCtrl.ShowHitDamageText(ittoStatus.damage);
                        heartGageCtrl.HP = Mathf.Max(heartGageCtrl.HP - ittoStatus.damage, 0);
                    }));

                    break;

                case ActionId.Guard:
                    // 盾構えもどきアニメーション設定
                    damageCoroutine = StartCoroutine(Coroutine(0.5f, () =>
                    {
                        characterEffectCtrl.PlayBittenEffect(ittoStatus.damage != 0);

                        challengeSoundEffectCtrl.PlayDamage(0f);

                        heartGageCtrl.ShowHitDamageText(ittoStatus.damage);
                        heartGageCtrl.HP = Mathf.Max(heartGageCtrl.HP - ittoStatus.damage, 0);
                    }));

                    break;
                case ActionId.Success:
                    ittoVer4Animator.SetTrigger("Clear");
                    characterEffectCtrl.StopEffectCharge();
                    break;

                case ActionId.Failure:
                    ittoVer4Animator.SetTrigger("Fail");

                    characterEffectCtrl.StopEffectCharge();
                    break;

                // Self-inflicted damage uses selfDamage and is applied at once rather than through
                // a delayed coroutine.
                case ActionId.Otetuki:
                    // いっとが自滅してしまった時のアニメーション
                    ittoVer4Animator.SetTrigger("HitHammer");
                    heartGageCtrl.ShowHitDamageText(ittoStatus.selfDamage);
                    heartGageCtrl.HP = Mathf.Max(heartGageCtrl.HP - ittoStatus.selfDamage, 0);
                    heartGageCtrl.ShowOtetukiPanel();

                    waitTime = 2f;
                    break;

                case ActionId.BeLynched:
                    // 攻撃手段なしで袋叩きにあったときのアニメーション
                    ittoVer4Animator.SetTrigger("BeLynched");

                    damageCoroutine = StartCoroutine(Coroutine(0.5f, () =>
                    {
                        heartGageCtrl.ShowHitDamageText(ittoStatus.damage);
                        heartGageCtrl.HP = Mathf.Max(heartGageCtrl.HP - ittoStatus.damage, 0);
                    }));

                    waitTime = 2f;
                    break;

                // Clears IsPlaying immediately. The trailing coroutine below still runs and clears
                // it again after 3 s.
                default:
                    IttoAnimationOver();
                    break;
            }

            // Its handle is not stored, so only Init's StopAllCoroutines can cancel it.
            StartCoroutine(Coroutine(waitTime, () =>
            {
                IttoAnimationOver();
            }));
        }

        /// <summary>
        /// Plays the character's side of one battle turn, chosen by ittoStatus.actionType, and
        /// shows the matching command. When ShowOrder's second argument is true, the command is
        /// shown with an X. enemyStatus is read only by the spider cases. As in AnimateGeneral,
        /// IsPlaying is cleared after waitTime, which is 3 s except 2 s for VsSpider_Wait.
        /// </summary>
        public void AnimateBattle(ActionsPattern.IttoStatus ittoStatus, ActionsPattern.EnemyStatus enemyStatus)
        {
            IsPlaying = true;

            float waitTime = 3f;

            // Any charge effect left from an earlier turn is stopped first, and the Charge case
            // starts it again.
            characterEffectCtrl.StopEffectCharge();

            switch (ittoStatus.actionType)
            {
				case ChallengeCtrl.IttoActionType.AttackHammer:
					ittoVer4Animator.SetTrigger("AttackHammer");

					// Hammer self-damage is applied after 1 s only when selfDamage is nonzero, and
					// the otetuki panel is shown at the same time.
					if (ittoStatus.selfDamage != 0)
					{
						damageCoroutine = StartCoroutine(Coroutine(1f, () =>
						{
							challengeSoundEffectCtrl.PlayDamage(0f);
							heartGageCtrl.ShowHitDamageText(ittoStatus.selfDamage);
							heartGageCtrl.HP = Mathf.Max(heartGageCtrl.HP - ittoStatus.selfDamage, 0);
							heartGageCtrl.ShowOtetukiPanel();
						}));
					}
					break;

				case ChallengeCtrl.IttoActionType.GuardHelmet:
					ittoVer4Animator.SetTrigger("GuardHelmet");
					break;

				// A hammer clash always runs the delayed self-damage step, even when selfDamage is
				// 0, so the otetuki panel appears either way.
				case ChallengeCtrl.IttoActionType.HammerVsHammer:
					ittoVer4Animator.SetTrigger("DrawHammer");
					damageCoroutine = StartCoroutine(Coroutine(1f, () =>
					{
						challengeSoundEffectCtrl.PlayDamage(0f);
						heartGageCtrl.ShowHitDamageText(ittoStatus.selfDamage);
						heartGageCtrl.HP = Mathf.Max(heartGageCtrl.HP - ittoStatus.selfDamage, 0);
						heartGageCtrl.ShowOtetukiPanel();
					}));
					break;

				// No action was chosen, so the command is shown with an X and no animation plays.
				case ChallengeCtrl.IttoActionType.None:
					ShowOrder(ittoStatus.actionName, true);
					break;

				// action_const_define.json内の"show_kotonoha"はこのケースを利用
				case ChallengeCtrl.IttoActionType.AttackLight:
					ittoVer4Animator.SetTrigger("Attack_Small");
					challengeSoundEffectCtrl.PlaySwing(0.5f);
					ShowOrder(ittoStatus.actionName);
					break;

				case ChallengeCtrl.IttoActionType.Charge:
					ShowOrder(ittoStatus.actionName);
					characterEffectCtrl.PlayAccumulate();
					break;

				// On failure the large attack is not animated; only the X-marked command is shown.
				case ChallengeCtrl.IttoActionType.AttackHard:
					if (ittoStatus.isSuccess)
					{
						ittoVer4Animator.SetTrigger("Attack_Large");
						challengeSoundEffectCtrl.PlaySwing(1f);
						ShowOrder(ittoStatus.actionName);
					}
					else
					{
						ShowOrder(ittoStatus.actionName, true);
					}
					break;

				case ChallengeCtrl.IttoActionType.AttackSpecial:
					if (ittoStatus.isSuccess)
					{
						ittoVer4Animator.SetTrigger("Attack_Special");
						challengeSoundEffectCtrl.PlaySwing(0.3f);
						challengeSoundEffectCtrl.PlaySwing(0.8f);
						ShowOrder(ittoStatus.actionName);

						// A successful special attack also costs the character selfDamage after 1
						// s, clamped at zero.
						damageCoroutine = StartCoroutine(Coroutine(1f, () =>
						{
							challengeSoundEffectCtrl.PlayDamage(0f);
							heartGageCtrl.ShowHitDamageText(ittoStatus.selfDamage);
							heartGageCtrl.HP = Mathf.Max(heartGageCtrl.HP - ittoStatus.selfDamage, 0);
						}));
					}
					else
					{
						ShowOrder(ittoStatus.actionName, true);
					}
					break;

				case ChallengeCtrl.IttoActionType.Guard:
					heartGageCtrl.ShowShield(3f);
					ittoVer4Animator.SetTrigger("ShieldGuard");
					ShowOrder(ittoStatus.actionName);
					break;

				case ChallengeCtrl.IttoActionType.Avoid:
					ittoVer4Animator.SetTrigger("Avoid");
					ShowOrder(ittoStatus.actionName);
					break;

				// A successful counter reuses the small-attack trigger, and the Counter trigger is
				// used for the failed case.
				case ChallengeCtrl.IttoActionType.Counter:
					if (ittoStatus.isSuccess)
					{
						ittoVer4Animator.SetTrigger("Attack_Small");
						ShowOrder(ittoStatus.actionName);
					}
					else
					{
						ittoVer4Animator.SetTrigger("Counter");
						ShowOrder(ittoStatus.actionName, true);
					}
					break;

				case ChallengeCtrl.IttoActionType.VsSpider_Wait:
					// Waiting counts as correct only while the spider moves from the rock to a
					// web. Otherwise the command is shown with an X.
					bool isWait = enemyStatus.actionType == ChallengeCtrl.EnemyActionType.Spider_MoveFromRockToBlueWeb || enemyStatus.actionType == ChallengeCtrl.EnemyActionType.Spider_MoveFromRockToRedWeb;

					ShowOrder(ittoStatus.actionName, !isWait);
					waitTime = 2f;

					break;
				case ChallengeCtrl.IttoActionType.VsSpider_AttackRedWeb:
					ittoVer4Animator.SetTrigger("AttackRedWeb");
					challengeSoundEffectCtrl.PlaySwing(0.5f);
					// The web attack is shown with an X when it dealt the enemy no damage.
					ShowOrder(ittoStatus.actionName, enemyStatus.damage == 0);
					break;

				case ChallengeCtrl.IttoActionType.VsSpider_AttackBlueWeb:
					ittoVer4Animator.SetTrigger("AttackBlueWeb");
					challengeSoundEffectCtrl.PlaySwing(0.5f);
					ShowOrder(ittoStatus.actionName, enemyStatus.damage == 0);
					break;

				case ChallengeCtrl.IttoActionType.VsPenguin_Avoid:
					ittoVer4Animator.SetTrigger("VsPenguin_Avoid");
					ShowOrder(ittoStatus.actionName);
					break;

				default:
					IttoAnimationOver();
					break;
			}

			StartCoroutine(Coroutine(waitTime, () =>
			{
				IttoAnimationOver();
			}));
        }

        /// <summary>
        /// Reads and writes the heart gauge directly, so a write here skips the zero clamp that the
        /// damage paths apply.
        /// </summary>
        public int HP { get => heartGageCtrl.HP; set => heartGageCtrl.HP = value; }

        private void ShowOrder(string kotonohaName, bool isShowX = false)
        {
            kotonohaViewerCtrl.ShowOrder(kotonohaName, isShowX);
        }

		// 実行まで時間指定できるコルーチン
		private IEnumerator Coroutine(float waitTime, System.Action action)
		{
			// WaitForSeconds uses scaled time, so a changed Time.timeScale stretches every delay
			// started by this class.
			yield return new WaitForSeconds(waitTime);
			action();
		}

		public void SetLinkleTurn(bool isTurn)
		{
			// Init sets this to false.
			animatorLinkle.SetBool("LinkleTurn", isTurn);
        }

        /// <summary>
        /// Picks Flight or Speak with equal chance, since Random.Range(0, 2) returns 0 or 1. It
        /// then calls itself again 2 to 3 seconds later, looping until CancelInvoke stops it.
        /// </summary>
        private void PlayAnimationLinkle()
        {
            int type = Random.Range(0, 2);

            animatorLinkle.SetTrigger(type == 0 ? "Flight" : "Speak");

            float waitTime = Random.Range(2f, 3f);

            Invoke(nameof(PlayAnimationLinkle), waitTime);
        }
    }
}
