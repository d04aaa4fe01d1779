/*
 * Drives the enemy side of a challenge battle: StageIdManager.NowStageId selects a spider, penguin
 * or wolf, and the code fires that monster's animator triggers, shows action labels and lowers the
 * enemy heart gauge. Init must run before each battle, because it resets the gauge, stops pending
 * coroutines and activates exactly one monster. Every Animate method sets IsPlaying to true, then
 * starts a delayed coroutine through the shared Coroutine helper that sets it back to false.
 * Damage that should land mid-animation runs through the same helper, so stopping coroutines
 * cancels both the HP loss and the playback reset.
 */
using TELRIRIX.ProgLink.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace TELRIRIX.ProgLink.Challenge
{
    public class ChallengeMonsterCtrl : MonoBehaviour
    {
        /// <summary>
        /// 再生中か
        /// </summary>
        public bool IsPlaying { get; set; }
        /// <summary>
        /// These are general actions for AnimateGeneral. Only the wolf handles Guard, so on the
        /// spider and penguin stages Guard falls to the default branch.
        /// </summary>
        public enum ActionId
        {
            Hit, Guard, Win, KnockDown, Escape
        }

        /// <summary>
        /// This is the prefab for an action label. ShowOrder instantiates a fresh copy under
        /// transformOrderDisplayRoot on every call.
        /// </summary>
        public GameObject prefabOrderDisplay;
        public Transform transformOrderDisplayRoot;

        /// <summary>
        /// The penguin and wolf spawn this as a child of this object when knocked down. The
        /// spider's knock-down does not use it.
        /// </summary>
        public GameObject prefabEscapeEffect;

        /// <summary>
        /// Only the animator for the current stage is driven. Every trigger and state name used
        /// below must exist in that animator's controller.
        /// </summary>
        public Animator spiderAnimator;
        public Animator penguinAnimator;
        public Animator wolfAnimator;

        /// <summary>
        /// This is the enemy HP gauge. The HP property reads and writes it directly, and each
        /// damage path clamps the new value at 0 before assigning it.
        /// </summary>
        public HeartGageCtrl heartGageCtrl;

        public ChallengeSoundEffectCtrl challengeSoundEffectCtrl;

        public CharacterEffectCtrl characterEffectCtrl;

        public GameObject objSpider;

        [SerializeField]
        PenguinRootCtrl penguinRootCtrl;
        public GameObject objWolf;


        /// <summary>
        /// Holds the most recent delayed damage coroutine from a Hit or Guard, so Init can stop it
        /// before it lowers the HP of a new battle.
        /// </summary>
        Coroutine damageCoroutine = null;

        /// <summary>
        /// Init resets this on every battle, and every Escape plays its AnimationGakuburu.
        /// </summary>
        [SerializeField]
        NewVirusCtrl newVirusCtrl;

        // 各キャラクターのモンスター色設定用
        [Header("モンスター色設定用")]
        [SerializeField]
        SkinnedMeshRenderer skinnedMeshRendererSpider;
        [SerializeField]
        SkinnedMeshRenderer skinnedMeshRendererPenguin;
        [SerializeField]
        SkinnedMeshRenderer skinnedMeshRendererWolf;

        /// <summary>
        /// Init assigns materialSpider on the spider stage and materialWolf on the wolf stage.
        /// </summary>
        [SerializeField]
        Material materialSpider;
        [SerializeField]
        Material materialPenguin;
        [SerializeField]
        Material materialWolf;
        /// <summary>
        /// Resets the enemy side for a new battle. It must run before any Animate call, because it
        /// also chooses which monster is active; enemyHP goes straight to the gauge's Reset.
        /// </summary>
        public void Init(int enemyHP)
        {
            // Cleared here because StopAllCoroutines below cancels any pending delayed reset;
            // without this line IsPlaying could stay true forever.
            IsPlaying = false;

            // Escape in every AnimateGeneral variant disables this canvas, so it is turned back on
            // for each new battle.
            heartGageCtrl.GetComponent<Canvas>().enabled = true;

            heartGageCtrl.Reset(enemyHP);

            // A damage step queued in the previous battle is stopped here so it cannot land after
            // the reset. The field is then set to null.
            if (damageCoroutine != null)
            {
                StopCoroutine(damageCoroutine);
            }
            damageCoroutine = null;

            // This also cancels pending IsPlaying resets and delayed damage-text calls, including
            // those not held in damageCoroutine.
            StopAllCoroutines();

            // ウィルス
            newVirusCtrl.Init();

            // ステージによる表示変更
            switch (StageIdManager.NowStageId)
            {
                // Stage_1_3 and any stage not listed show the spider. AnimateBattle and
                // AnimateGeneral have no default branch, so on an unlisted stage they play nothing
                // and leave IsPlaying unchanged.
                case StageIdManager.StageIdEnum.Stage_1_3:
                default:
                    objSpider.SetActive(true);
                    penguinRootCtrl.gameObject.SetActive(false);
                    objWolf.SetActive(false);

                    spiderAnimator.Play("SpiderIdle0");
                    // モンスター色設定
                    skinnedMeshRendererSpider.material = materialSpider;

                    break;
                case StageIdManager.StageIdEnum.Stage_2_3:
                    objSpider.SetActive(false);
                    penguinRootCtrl.gameObject.SetActive(true);
                    objWolf.SetActive(false);

                    penguinAnimator.Play("Idle A");
                    // Runs after the penguin root is activated and its animator has been sent to
                    // the idle state.
                    penguinRootCtrl.Init();
                    break;

                case StageIdManager.StageIdEnum.Stage_3_3:
                    objSpider.SetActive(false);
                    penguinRootCtrl.gameObject.SetActive(false);
                    objWolf.SetActive(true);

                    wolfAnimator.Play("Idle");
                    skinnedMeshRendererWolf.material = materialWolf;
                    break;
            }

            // エフェクトチャージ停止
            characterEffectCtrl.StopEffectCharge();

            // 宝箱非表示
            characterEffectCtrl.ShowTreasureChest(false);
        }

        /// <summary>
        /// 画面左側のアニメーション
        /// 敵の行動パターンをもとにアニメーションさせる
        /// IsPlayingをtrueにしたら処理終了と判断する
        /// </summary>
        /// <param name="enemyStatus">敵側のステータス</param>
        /// <param name="ittoStatus">イット側のステータス</param>
        public void AnimateBattle(ActionsPattern.EnemyStatus enemyStatus, ActionsPattern.IttoStatus ittoStatus)
        {
            // Routes on the same stage id as Init, so the monster animated here is the one Init
            // activated only if the stage id has not changed since then.
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_3:
                    AnimateBattleSpider(enemyStatus, ittoStatus);
                    break;
                case StageIdManager.StageIdEnum.Stage_2_3:
                    AnimatePenguin(enemyStatus, ittoStatus);
                    break;
                case StageIdManager.StageIdEnum.Stage_3_3:
                    AnimateBattleWolf(enemyStatus, ittoStatus);
                    break;
            }
        }
        /// <summary>
        /// Fires one spider trigger for each move or attack type and shows the action name. An
        /// action type not listed here shows nothing but still holds IsPlaying true for 2 seconds;
        /// ittoStatus is not read.
        /// </summary>
        void AnimateBattleSpider(ActionsPattern.EnemyStatus enemyStatus, ActionsPattern.IttoStatus ittoStatus)
        {
            IsPlaying = true;

            switch (enemyStatus.actionType)
            {
                case ChallengeCtrl.EnemyActionType.Spider_MoveFromNoneToRock:
                    // スパイダーを岩の位置へ移動するアニメーション
                    spiderAnimator.SetTrigger("MoveFromNoneToRock");
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.Spider_MoveFromRockToRedWeb:
                    // スパイダーを赤い網の位置へ移動するアニメーション
                    spiderAnimator.SetTrigger("MoveFromRockToRedWeb");
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.Spider_MoveFromRedWebToRock:
                    // スパイダーを岩の位置へ移動するアニメーション
                    spiderAnimator.SetTrigger("MoveFromRedWebToRock");
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.Spider_MoveFromRockToBlueWeb:
                    // スパイダーを青い網の位置へ移動するアニメーション
                    spiderAnimator.SetTrigger("MoveFromRockToBlueWeb");
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.Spider_MoveFromRedWebToBlueWeb:
                    // スパイダーを赤い網から青い網へ移動するアニメーション
                    spiderAnimator.SetTrigger("MoveFromRedWebToBlueWeb");
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.Spider_MoveFromRedWebToNone:
                    // スパイダーを赤い網からいない位置へ移動するアニメーション
                    spiderAnimator.SetTrigger("MoveFromRedWebToNone");
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.Spider_MoveFromBlueWebToRock:
                    // スパイダーを青い網から岩へ移動するアニメーション
                    spiderAnimator.SetTrigger("MoveFromBlueWebToRock");
                    ShowOrder(enemyStatus.actionName);
                    break;
                // Attack is the only spider battle action that also plays the swing sound.
                case ChallengeCtrl.EnemyActionType.SpiderAttack:
                    // スパイダー攻撃アニメーション
                    spiderAnimator.SetTrigger("Attack");
                    challengeSoundEffectCtrl.PlaySwing(0.5f);
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.AlreadyDown:
                    // スパイダーもともとダウンアニメーション
                    spiderAnimator.SetTrigger("KnockDown");
                    ShowOrder(enemyStatus.actionName);
                    break;
            }

            // 2秒後再生可能
            StartCoroutine(Coroutine(2f, () =>
            {
                // The spider uses a fixed 2 seconds for every battle action, shorter than the
                // penguin's and wolf's default of 3 seconds.
                IsPlaying = false;
            }));
        }

        /// <summary>
        /// Penguin turn: playback lasts 3 seconds, or 1 second when the penguin was already down.
        /// </summary>
        void AnimatePenguin(ActionsPattern.EnemyStatus enemyStatus, ActionsPattern.IttoStatus ittoStatus)
        {
            IsPlaying = true;

            float stopTime = 3f;

            switch (enemyStatus.actionType)
            {
                // Shows a fixed label instead of enemyStatus.actionName.
                case ChallengeCtrl.EnemyActionType.None: // 行動不能アニメーション
                    penguinAnimator.SetTrigger("Howl");
                    ShowOrder("行動不能");
                    break;
                case ChallengeCtrl.EnemyActionType.PenguinAttack: // ペンギン攻撃
                    penguinAnimator.SetTrigger("Attack");
                    challengeSoundEffectCtrl.PlaySwing(0.5f);
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.PenguinDefense: // ペンギンガード
                    penguinAnimator.SetTrigger("Defense");
                    challengeSoundEffectCtrl.PlaySwing(0.5f);
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.PenguinHammerVsHammer: // アイスハンマー対グレートハンマー
                    penguinAnimator.SetTrigger("DrawAttack");
                    challengeSoundEffectCtrl.PlaySwing(0.5f);
                    // Only the damage text appears, 1 second after the swing; this branch does not
                    // change HP.
                    StartCoroutine(Coroutine(1.0f, () =>
                    {
                        heartGageCtrl.ShowHitDamageText(enemyStatus.damage);
                    }));
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.AlreadyDown: // ペンギンもともとダウンアニメーション
                    penguinAnimator.SetTrigger("Death");
                    ShowOrder(enemyStatus.actionName);
                    stopTime = 1f;
                    break;
                case ChallengeCtrl.EnemyActionType.Rush: // ペンギンの突撃
                    // IsHitRush is true unless the Itto action is VsPenguin_Avoid. It is set in
                    // the same call as the Rush trigger, so the animator sees both on its next
                    // update.
                    penguinAnimator.SetBool("IsHitRush", ittoStatus.actionType != ChallengeCtrl.IttoActionType.VsPenguin_Avoid);
                    penguinAnimator.SetTrigger("Rush");
                    ShowOrder(enemyStatus.actionName);
                    break;
            }
            StartCoroutine(Coroutine(stopTime, () =>
            {
                IsPlaying = false;
            }));
        }

        /// <summary>
        /// Wolf turn: the charge effect stops first, and playback lasts 3 seconds, or 1 second for
        /// AlreadyDown.
        /// </summary>
        void AnimateBattleWolf(ActionsPattern.EnemyStatus enemyStatus, ActionsPattern.IttoStatus ittoStatus)
        {
            IsPlaying = true;

            float stopTime = 3f;

            // エフェクトチャージ停止
            characterEffectCtrl.StopEffectCharge();

            switch (enemyStatus.actionType)
            {
                case ChallengeCtrl.EnemyActionType.None: // 行動不能アニメーション
                    wolfAnimator.SetTrigger("Howl");
                    ShowOrder("行動不能");
                    break;
                case ChallengeCtrl.EnemyActionType.Claw: // 連続引っかき
                    wolfAnimator.SetTrigger("AttackClaw");
                    challengeSoundEffectCtrl.PlaySwing(0.5f);
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.Rush: // ウルフラッシュ
                    wolfAnimator.SetTrigger("AttackRush");
                    challengeSoundEffectCtrl.PlaySwing(0.5f);
                    ShowOrder(enemyStatus.actionName);
                    challengeSoundEffectCtrl.PlayDamage();
                    // The rush hurts the wolf itself at once, and the subtraction below floors at
                    // 0; for example, HP 4 with selfDamage 6 gives 0.
                    heartGageCtrl.ShowHitDamageText(enemyStatus.selfDamage);
                    heartGageCtrl.HP = Mathf.Max(heartGageCtrl.HP - enemyStatus.selfDamage, 0);
                    break;
                case ChallengeCtrl.EnemyActionType.Bite: // しめつける
                    wolfAnimator.SetTrigger("AttackClose");
                    challengeSoundEffectCtrl.PlaySwing(0.5f);
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.Guard: // シールド
                    // Guard fires no animator trigger; it only shows the shield, passing 3.0f.
                    heartGageCtrl.ShowShield(3.0f);
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.Avoid: // ひらりマント
                    // isSuccess picks the Run or Hit trigger. A failed attempt passes isShowX, so
                    // its label is marked.
                    if (enemyStatus.isSuccess)
                    {
                        // 成功
                        wolfAnimator.SetTrigger("Run");
                        ShowOrder(enemyStatus.actionName);
                    }
                    else
                    {
                        // 失敗
                        wolfAnimator.SetTrigger("Hit");
                        ShowOrder(enemyStatus.actionName, true);
                    }
                    break;
                case ChallengeCtrl.EnemyActionType.Counter: // カウンター
                    // Both outcomes fire the same Counter trigger; only the marked label tells
                    // them apart.
                    if (enemyStatus.isSuccess)
                    {
                        // 成功
                        wolfAnimator.SetTrigger("Counter");
                        ShowOrder(enemyStatus.actionName);
                    }
                    else
                    {
                        // 失敗
                        wolfAnimator.SetTrigger("Counter");
                        ShowOrder(enemyStatus.actionName, true);
                    }
                    break;
                case ChallengeCtrl.EnemyActionType.Howl: // 挑発
                    wolfAnimator.SetTrigger("Howl");
                    ShowOrder(enemyStatus.actionName);
                    break;
                case ChallengeCtrl.EnemyActionType.AlreadyDown: // もともとダウンアニメーション
                    wolfAnimator.SetTrigger("AlreadyDown");
                    ShowOrder(enemyStatus.actionName);
                    stopTime = 1f;
                    break;
                default:
                    // Unhandled action types clear IsPlaying at once. The delayed reset below
                    // still starts and clears it again.
                    IsPlaying = false;
                    break;
            }
            StartCoroutine(Coroutine(stopTime, () =>
            {
                IsPlaying = false;
            }));
        }

        /// <summary>
        /// Uses the same stage routing as AnimateBattle, for the actions in ActionId rather than
        /// the enemy's pattern actions.
        /// </summary>
        public void AnimateGeneral(ActionId actionId, ActionsPattern.EnemyStatus enemyStatus, ActionsPattern.IttoStatus ittoStatus)
        {
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_3:
                    AnimateGeneralSpider(actionId, enemyStatus, ittoStatus);
                    break;
                case StageIdManager.StageIdEnum.Stage_2_3:
                    AnimateGeneralPenguin(actionId, enemyStatus, ittoStatus);
                    break;
                case StageIdManager.StageIdEnum.Stage_3_3:
                    AnimateGeneralWolf(actionId, enemyStatus, ittoStatus);
                    break;
            }
        }
        /// <summary>
        /// 画面左側のアニメーション
        /// 一般行動のアニメーション
        /// IsPlayingをtrueにしたら処理終了と判断する
        /// </summary>
        /// <param name="actionId">敵側の行動パターン番号</param>
        public void AnimateGeneralSpider(ActionId actionId, ActionsPattern.EnemyStatus enemyStatus, ActionsPattern.IttoStatus ittoStatus)
        {
            IsPlaying = true;

            switch (actionId)
            {
                // Spider Hit fires no trigger of its own. After 1 second the bitten effect, damage
                // sound and damage text play and enemyStatus.damage is subtracted, so Hit needs a
                // non-null enemyStatus.
                case ActionId.Hit:
                    damageCoroutine = StartCoroutine(Coroutine(1.0f, () =>
                    {
                        characterEffectCtrl.PlayBittenEffect(false);
                        challengeSoundEffectCtrl.PlayDamage();
                        heartGageCtrl.ShowHitDamageText(enemyStatus.damage);
                        // Clamped at 0: HP 2 with damage 5 gives 0, never a negative value.
                        heartGageCtrl.HP = Mathf.Max(heartGageCtrl.HP - enemyStatus.damage, 0);
                    }));
                    break;
                case ActionId.Win:
                    spiderAnimator.SetTrigger("Win");
                    break;
                case ActionId.KnockDown:
                    spiderAnimator.SetTrigger("KnockDown");
                    break;
                case ActionId.Escape:
                    // Hides the HP gauge until the next Init turns it back on.
                    heartGageCtrl.GetComponent<Canvas>().enabled = false;
                    spiderAnimator.SetTrigger("Escape");
                    newVirusCtrl.AnimationGakuburu();
                    break;
                default:
                    Debug.Log("未設定ActionID:" + actionId.ToString());
                    IsPlaying = false;
                    break;
            }

            // Every action, including the default branch, keeps this 3-second reset, so Hit's
            // damage at 1 second lands well before playback ends.
            StartCoroutine(Coroutine(3, () =>
            {
                IsPlaying = false;
            }));
        }

        public void AnimateGeneralPenguin(ActionId actionId, ActionsPattern.EnemyStatus enemyStatus, ActionsPattern.IttoStatus ittoStatus)
        {
            IsPlaying = true;

            switch (actionId)
            {
                case ActionId.Hit:
                    // The penguin's Damage trigger fires at once, and the HP loss follows 0.5
                    // seconds later.
                    penguinAnimator.SetTrigger("Damage");
                    damageCoroutine = StartCoroutine(Coroutine(0.5f, () =>
                    {
                        characterEffectCtrl.PlayBittenEffect(false);
                        challengeSoundEffectCtrl.PlayDamage();
                        heartGageCtrl.ShowHitDamageText(enemyStatus.damage);
                        heartGageCtrl.HP = Mathf.Max(heartGageCtrl.HP - enemyStatus.damage, 0);
                    }));
                    break;
                case ActionId.Win:
                    penguinAnimator.SetTrigger("Win");
                    challengeSoundEffectCtrl.PlayPenguinRoar();
                    break;
                case ActionId.KnockDown:
                    // The escape effect is parented to this object before the Death trigger fires.
                    Instantiate(prefabEscapeEffect, transform);
                    penguinAnimator.SetTrigger("Death");
                    break;
                case ActionId.Escape:
                    heartGageCtrl.GetComponent<Canvas>().enabled = false;
                    penguinAnimator.SetTrigger("Escape");
                    newVirusCtrl.AnimationGakuburu();
                    break;
                default:
                    IsPlaying = false;
                    break;
            }

            StartCoroutine(Coroutine(3, () =>
            {
                IsPlaying = false;
            }));
        }

        public void AnimateGeneralWolf(ActionId actionId, ActionsPattern.EnemyStatus enemyStatus, ActionsPattern.IttoStatus ittoStatus)
        {
            IsPlaying = true;

            switch (actionId)
            {
                case ActionId.Hit:
                    // For the wolf the Hit trigger fires inside the delayed step, together with
                    // the HP loss, 1 second after the call.
                    damageCoroutine = StartCoroutine(Coroutine(1.0f, () =>
                    {
                        characterEffectCtrl.PlayBittenEffect(false);
                        challengeSoundEffectCtrl.PlayDamage();
                        wolfAnimator.SetTrigger("Hit");
                        heartGageCtrl.ShowHitDamageText(enemyStatus.damage);
                        heartGageCtrl.HP = Mathf.Max(heartGageCtrl.HP - enemyStatus.damage, 0);
                    }));
                    break;
                case ActionId.Guard:
                    // Guard still deals enemyStatus.damage, after 0.5 seconds and with no hit
                    // trigger, and it replaces damageCoroutine.
                    damageCoroutine = StartCoroutine(Coroutine(0.5f, () =>
                    {
                        characterEffectCtrl.PlayBittenEffect(false);
                        challengeSoundEffectCtrl.PlayDamage();
                        heartGageCtrl.ShowHitDamageText(enemyStatus.damage);
                        heartGageCtrl.HP = Mathf.Max(heartGageCtrl.HP - enemyStatus.damage, 0);
                    }));
                    break;
                case ActionId.KnockDown:
                    Instantiate(prefabEscapeEffect, transform);
                    wolfAnimator.SetTrigger("Down");
                    // Knock-down, win and escape also stop the charge effect.
                    characterEffectCtrl.StopEffectCharge();
                    break;
                case ActionId.Win:
                    wolfAnimator.SetTrigger("Howl");
                    characterEffectCtrl.StopEffectCharge();
                    break;
                case ActionId.Escape:
                    heartGageCtrl.GetComponent<Canvas>().enabled = false;
                    wolfAnimator.SetTrigger("Escape");
                    newVirusCtrl.AnimationGakuburu();
                    characterEffectCtrl.StopEffectCharge();
                    break;
                default:
                    IsPlaying = false;
                    break;
            }

            StartCoroutine(Coroutine(3, () =>
            {
                IsPlaying = false;
            }));
        }

        /// <summary>
        /// HPゲージ
        /// </summary>
        public int HP { get => heartGageCtrl.HP; set => heartGageCtrl.HP = value; }

        /// <summary>
        /// Creates a new label from the prefab under the order root. The second SetText argument is
        /// always false here, and isShowX is passed as the third.
        /// </summary>
        void ShowOrder(string text, bool isShowX = false)
        {
            var display = Instantiate(prefabOrderDisplay, transformOrderDisplayRoot).GetComponent<OrderDisplayCtrl>();
            display.SetText(text, false, isShowX);
        }

        /// <summary>
        /// Waits waitTime seconds of scaled time, then runs action. If the coroutine is stopped or
        /// this object is disabled first, action never runs.
        /// </summary>
        private IEnumerator Coroutine(float waitTime, Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }

        /// <summary>
        /// 宝箱を表示する
        /// </summary>
        /// <param name="isShowMap"></param>
        public void ShowTreasureChest(bool isShowMap)
        {
            // Forwards to the effect controller, whose chest Init hides with false on every reset.
            characterEffectCtrl.ShowTreasureChest(isShowMap);
        }

        /// <summary>
        /// Passes the colour straight through to penguinRootCtrl, whatever the current stage.
        /// </summary>
        public PenguinRootCtrl.PenguinColorType PenguinColor
        {
            get => penguinRootCtrl.PenguinColor;
            set => penguinRootCtrl.PenguinColor = value;
        }
    }
}
