/*
 * Resolves one turn of a card battle against the spider, penguin or wolf, chosen by
 * StageIdManager.NowStageId, and then plays that turn as a short series of animation steps. Init
 * sets both HP values for the stage and must run before the first turn. Each Battle* method turns
 * a card id into an IttoActionType and fills an IttoStatus and an EnemyStatus with damage. It
 * subtracts that damage from PlayerHP and EnemyHP with a floor of zero and hands both statuses to
 * AnimateBattle, which sets numberOfCut to 1. Update then steps numberOfCut through 1, 2 and 3
 * back to 0, advancing only while challengeObjectsCtrl reports no animation playing. State is
 * shared with challengeCtrl through its spider position, janken result, enemy-alive flag and
 * exception flag.
 */
using System;
using UnityEngine;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Challenge
{
    /// <summary>
    /// Holds both the turn rules and the per-frame animation driver, so the damage a Battle* method
    /// writes into a status is exactly what the Update steps later read back to choose animations.
    /// </summary>
    public class ActionsPattern : MonoBehaviour
    {
        /// <summary>
        /// Every animation call, the penguin colour and the item display helpers go through this
        /// reference; the Update steps also poll its IsPlayingAnimation before each step. It is not
        /// assigned anywhere in this class.
        /// </summary>
        public ChallengeObjectsCtrl  challengeObjectsCtrl;
        /// <summary>
        /// Shared battle controller: this class reads and writes its _spiderPosType, JankenResult,
        /// SelectJankenType, _isLiveingEnemy and _isException, and calls it for enemy action names,
        /// janken display, card display and retry handling. It is not assigned anywhere in this
        /// class.
        /// </summary>
        public ChallengeCtrl  challengeCtrl;

        //--- カードを出したか
        private bool isIttoCharge = false;

        //--- プロパティ
        public int PlayerHP{ get; set;  }
        /// <summary>
        /// Like PlayerHP, set per stage by Init and only lowered by the Battle* methods, never
        /// below zero because every subtraction goes through Mathf.Max with 0. The pair decides
        /// GetBattleStatusType and IsBattleComplete.
        /// </summary>
        public int EnemyHP { get; set;  }
        /// <summary>
        /// Written by Init (reset to 0) and OnAcceptCard only; nothing in this class reads it back.
        /// </summary>
        public int LeafCount { get; set;  }
        /// <summary>
        /// Attack, Defense or TimeOver button from the last penguin turn, saved by BattlePenguin so
        /// UpdateBattlePenguin can pick animations in a later frame. It starts as TimeOver, the
        /// same as BattlePenguin's default argument.
        /// </summary>
        private PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType _tapAtkDefButtonType = PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver;
        /// <summary>
        /// Private copy of the janken outcome taken on the PutHand turn. BattlePenguin clears
        /// challengeCtrl.JankenResult right after the following hammer, helmet or avoid turn, but
        /// this copy survives until UpdateBattlePenguin has used it for that turn's animation and
        /// resets it to None.
        /// </summary>
        private BattleStatusType _jankenResult = BattleStatusType.None;
        /// <summary>
        /// The player status from the most recent Battle* call, read by the Update steps and by
        /// GetIttoHP. It stays null until AnimateBattle runs the first time, so GetIttoHP needs at
        /// least one finished Battle* call.
        /// </summary>
        private IttoStatus _statusItto;
        /// <summary>
        /// The enemy status from the most recent Battle* call. UpdateBattlePenguin may change its
        /// actionType and actionName while animating, and later steps of the same turn see those
        /// changes because the same object is used.
        /// </summary>
        private EnemyStatus _statusEnemy;

        /// <summary>
        /// Animation step counter: 0 means idle, 1 to 3 are the steps of the current turn. A normal
        /// turn runs 1, 2, 3, 0; some cases jump from 1 straight to 3, or from 2 straight to 0,
        /// when a step has nothing to show.
        /// </summary>
        private int numberOfCut = 0; // なんコマ目を実行しているか(アニメーションが始まる順番)

        /// <summary>
        /// バトル開始時に呼び出す初期化処理
        /// </summary>
        public void Init()
        {
            // Starting HP per stage as (player, enemy): spider 1 and 3, penguin 3 and 3, wolf 4
            // and 12. Any other stage gets the spider values, which matches Update sending unknown
            // stages to UpdateBattleSpider.
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_3: // クモを倒すステージ
                    PlayerHP = 1;
                    EnemyHP = 3;
                    break;
                case StageIdManager.StageIdEnum.Stage_2_3: // ペンギンを倒すステージ
                    PlayerHP = 3;
                    EnemyHP = 3;
                    break;
                case StageIdManager.StageIdEnum.Stage_3_3: // オオカミを倒すステージ
                    PlayerHP = 4;
                    EnemyHP = 12;
                    break;
                default:
                    PlayerHP = 1;
                    EnemyHP = 3;
                    break;
            }
            // LeafCount is reset to 0 for the new battle.
            LeafCount = 0;

            // Clearing the step counter stops any animation sequence left over from a previous
            // battle; Update returns at once while it is 0.
            numberOfCut = 0;
            // The wolf's hard attack only succeeds right after a Charge turn, so the carried
            // charge flag must not leak from an earlier battle.
            isIttoCharge = false;

            // Clears the seven used-card flags so IsUseAllAction counts only cards played in this
            // battle.
            useActionCheck.Init();

            // The Update steps check this flag before playing enemy hit or reaction animations; it
            // becomes false when a knock-down animation is played.
            challengeCtrl._isLiveingEnemy = true;
        }

        /// <summary>
        /// Entry for a card input: the count is kept locally and challengeCtrl.AcceptLeaf then
        /// takes over; nothing else in this class changes.
        /// </summary>
        public void OnAcceptCard(int leafCount)
        {
            // The count is stored as LeafCount before challengeCtrl is told.
            LeafCount = leafCount;
            challengeCtrl.AcceptLeaf();
        }

        /// <summary>
        /// Passes the chosen janken hand straight to challengeCtrl; the hand only comes back here
        /// as challengeCtrl.SelectJankenType on the next PutHand turn of BattlePenguin.
        /// </summary>
        public void OnAcceptJanken(ChallengeCtrl.JankenType jankenType)
        {
            challengeCtrl.AcceptJanken(jankenType);
        }

        /// <summary>
        /// クモとのバトルの流れ
        /// </summary>
        /// <param name="kotonohaId"></param>
        /// <param name="enemyActionType"></param>
        /// <param name="enemyActionName"></param>
        public void BattleSpider(KotonohaIdManager.KotonohaId kotonohaId, ChallengeCtrl.EnemyActionType enemyActionType, string enemyActionName)
        {
            // In the spider fight only the spider can be damaged by these rules: every case below
            // leaves statusItto.damage at 0. The player's loss is shown later by
            // UpdateBattleSpider, which sets _statusItto.HP to 0 on a SpiderAttack without
            // changing PlayerHP.
            IttoStatus statusItto = new IttoStatus(KotonohaId2IttoActionType(kotonohaId));
            // Once the enemy has no HP left, whatever action was passed in is swapped for
            // AlreadyDown and its display name is fetched again from challengeCtrl, so the turn
            // shows a downed enemy.
            if (EnemyHP <= 0)
            {
                enemyActionType = ChallengeCtrl.EnemyActionType.AlreadyDown;
                enemyActionName = challengeCtrl.GetEnemyActionName(enemyActionType);
            }
            // A new EnemyStatus starts with both damage values at 0 and isSuccess true, so every
            // case below that sets 0 simply keeps the defaults.
            EnemyStatus statusEnemy = new EnemyStatus(enemyActionType);

            // ダメージ判定
            switch (statusItto.actionType)
            {
                // No card played: nothing hits either side, whatever the spider's position.
                case ChallengeCtrl.IttoActionType.None:
                    // The spider's position is read from challengeCtrl; it was set by
                    // UpdateBattleSpider during earlier turns' animations, so it reflects where
                    // the spider ended up after the previous turn.
                    switch (challengeCtrl._spiderPosType)
                    {
                        // 入力なしは攻撃されない
                        case ChallengeCtrl.SpiderPosType.None:
                        case ChallengeCtrl.SpiderPosType.OnRock:
                        case ChallengeCtrl.SpiderPosType.OnRedWeb:
                        case ChallengeCtrl.SpiderPosType.OnBlueWeb:
                        case ChallengeCtrl.SpiderPosType.OnItto:
                            statusEnemy.damage = 0;
                            statusItto.damage = 0;
                            break;
                    }
                    break;
                // Waiting also leaves both sides untouched; this card only matters because the
                // spider's own move is animated in the steps that follow.
                case ChallengeCtrl.IttoActionType.VsSpider_Wait:
                    switch (challengeCtrl._spiderPosType)
                    {
                        // 待つだけでは攻撃されない
                        case ChallengeCtrl.SpiderPosType.None:
                        case ChallengeCtrl.SpiderPosType.OnRock:
                        case ChallengeCtrl.SpiderPosType.OnRedWeb:
                        case ChallengeCtrl.SpiderPosType.OnBlueWeb:
                        case ChallengeCtrl.SpiderPosType.OnItto:
                            statusEnemy.damage = 0;
                            statusItto.damage = 0;
                            break;
                    }
                    break;
                // A red-web strike only hurts the spider when it is standing on the red web.
                // Example: spider OnRedWeb and EnemyHP 3, so enemy damage 1 gives EnemyHP 2; three
                // such hits bring it to 0.
                case ChallengeCtrl.IttoActionType.VsSpider_AttackRedWeb:
                    switch (challengeCtrl._spiderPosType)
                    {
                        // 赤糸にいなかったらクモにダメージなし
                        case ChallengeCtrl.SpiderPosType.None:
                        case ChallengeCtrl.SpiderPosType.OnRock:
                        case ChallengeCtrl.SpiderPosType.OnBlueWeb:
                        case ChallengeCtrl.SpiderPosType.OnItto:
                            statusEnemy.damage = 0;
                            statusItto.damage = 0;
                            break;
                        // 赤い糸の上にいたらクモにダメージ
                        case ChallengeCtrl.SpiderPosType.OnRedWeb:
                            statusEnemy.damage = 1;
                            statusItto.damage = 0;
                            break;
                    }
                    break;
                // Same rule as the red web, but the spider must be standing on the blue web.
                case ChallengeCtrl.IttoActionType.VsSpider_AttackBlueWeb:
                    switch (challengeCtrl._spiderPosType)
                    {
                        // 青糸にいなかったらクモにダメージなし
                        case ChallengeCtrl.SpiderPosType.None:
                        case ChallengeCtrl.SpiderPosType.OnRock:
                        case ChallengeCtrl.SpiderPosType.OnRedWeb:
                        case ChallengeCtrl.SpiderPosType.OnItto:
                            statusEnemy.damage = 0;
                            statusItto.damage = 0;
                            break;
                        // 青い糸の上にいたらクモにダメージ
                        case ChallengeCtrl.SpiderPosType.OnBlueWeb:
                            statusEnemy.damage = 1;
                            statusItto.damage = 0;
                            break;
                    }
                    break;
            }

            // HP計算
            // 計算前のHPを記録しておく
            statusItto.lastHP = PlayerHP;
            // lastHP keeps the value from before this turn; UpdateBattleSpider does not read it,
            // but the restore step below does.
            statusEnemy.lastHP = EnemyHP;
            // Damage and self damage are added together and the result is floored at 0. Example:
            // EnemyHP 1 with damage 1 gives Max(0, 0) = 0; with damage 2 it would still be 0,
            // never -1.
            PlayerHP = Mathf.Max(PlayerHP - (statusItto.damage + statusItto.selfDamage), 0);
            EnemyHP  = Mathf.Max(EnemyHP  - (statusEnemy.damage + statusEnemy.selfDamage), 0);

            // バトルレイヤーに渡すステータス
            statusItto.actionName = KotonohaIdManager.GetRubyName(kotonohaId);
            // The status objects carry the HP values after this turn, which the animation steps
            // check for knock-down and defeat.
            statusItto.HP = PlayerHP;
            statusEnemy.actionName = enemyActionName;
            statusEnemy.HP = EnemyHP;

            // プレイヤーが倒れたときは敵のHPを計算前に戻しておく
            if (PlayerHP <= 0)
            {
                // Only the status shown to the animation goes back to the HP from before the turn;
                // the EnemyHP property keeps its reduced value.
                statusEnemy.HP = statusEnemy.lastHP;
            }
            
            // Starts the animation sequence at step 1; the next Update call runs
            // UpdateBattleSpider on these two statuses.
            AnimateBattle(statusItto, statusEnemy);
        }

        /// <summary>
        /// ペンギンとのバトルの流れ
        /// 
        /// ペンギンは相手によって行動が変わる。伝えるべき行動が分からない
        /// なのでココで以下の項目をチェックして紙芝居やアニメーションを切り替える
        /// ・ボタン
        /// ・じゃんけん勝敗
        /// ・ペンギンの色
        /// </summary>
        public void BattlePenguin(
            KotonohaIdManager.KotonohaId kotonohaId, 
            ChallengeCtrl.EnemyActionType enemyActionType, 
            string enemyActionName,
            PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType tapAtkDefButtonType=PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver)
        {
            // A penguin fight is played in pairs of turns: a DoJanken card (PutHand) decides the
            // janken and the penguin colour, and a following hammer, helmet or avoid card uses
            // that result together with the button tapped. The enemy action passed in is used only
            // for the janken hand and for the animation; the actual damage comes from the tables
            // below.
            IttoStatus  statusItto  = new IttoStatus(KotonohaId2IttoActionType(kotonohaId));
            if(EnemyHP <= 0)
            {
                enemyActionType = ChallengeCtrl.EnemyActionType.AlreadyDown;
                enemyActionName = challengeCtrl.GetEnemyActionName(enemyActionType);
            }
            EnemyStatus statusEnemy = new EnemyStatus(enemyActionType);
            // Stored so UpdateBattlePenguin, which runs in later frames without arguments, can
            // branch on the same button.
            _tapAtkDefButtonType = tapAtkDefButtonType;

            ////----------------------------------------
            //--- BATTLE 準備段階

            switch (statusItto.actionType)
            {
                // The janken turn deals no damage; it only records the result and picks the colour
                // that the next turn's rules depend on.
                case ChallengeCtrl.IttoActionType.PutHand:
                    //--- ここでじゃんけん 
                    challengeCtrl.JankenResult = GetJankenResult(challengeCtrl.SelectJankenType, statusEnemy.actionType);
                    // Kept in two places: challengeCtrl.JankenResult drives the damage rules on
                    // the next turn, and _jankenResult drives that turn's animation.
                    _jankenResult = challengeCtrl.JankenResult;
                    
                    // 25%で赤ペンギン
                    challengeObjectsCtrl.PenguinColor = (UnityEngine.Random.value < 0.25f) ? PenguinRootCtrl.PenguinColorType.Red : PenguinRootCtrl.PenguinColorType.Blue;

                    // The result panel receives the player's hand and the enemy's action type,
                    // both read before the hand is cleared on the next line.
                    challengeCtrl.challengeUICtrl.ShowJankenResultPanel(challengeCtrl.SelectJankenType, statusEnemy.actionType);
                    
                    //--- もう一回じゃんけんしないように
                    challengeCtrl.SelectJankenType = ChallengeCtrl.JankenType.None;
                    // Clearing the selected hand means a later GetJankenResult call without a new
                    // hand falls into the default case and returns None.
                    break;

                // The button after the janken decides the outcome, and statusItto.actionType may
                // be rewritten to the action actually shown. Examples: win plus Attack gives enemy
                // damage 1; lose plus Attack becomes HammerVsHammer with player self damage 1;
                // lose plus Defense or TimeOver gives player damage 1; draw or no janken plus
                // Attack gives player self damage 1.
                case ChallengeCtrl.IttoActionType.AttackHammer:
                    if(challengeCtrl.JankenResult == BattleStatusType.IttoWin){
                        if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.AttackHammer;
                            statusEnemy.damage = 1;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.GuardHelmet;
                            statusEnemy.actionType = ChallengeCtrl.EnemyActionType.PenguinDefense;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver){
                            statusEnemy.actionType = ChallengeCtrl.EnemyActionType.PenguinDefense;
                        }
                    }else if(challengeCtrl.JankenResult == BattleStatusType.IttoLose){
                        if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.HammerVsHammer;
                            statusItto.selfDamage = 1;
                            statusEnemy.actionType = ChallengeCtrl.EnemyActionType.PenguinHammerVsHammer;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){
                            statusItto.damage = 1;
                            statusEnemy.actionType = ChallengeCtrl.EnemyActionType.PenguinAttack;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver){
                            statusItto.damage = 1;
                            statusEnemy.actionType = ChallengeCtrl.EnemyActionType.PenguinAttack;
                        }
                    }else if(challengeCtrl.JankenResult == BattleStatusType.Draw){
                        if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.AttackHammer;
                            statusItto.selfDamage = 1;
                            statusEnemy.damage = 0;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.GuardHelmet;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver){
                        }
                    }else if(challengeCtrl.JankenResult == BattleStatusType.None){
                        if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.AttackHammer;
                            statusItto.selfDamage = 1;
                            statusEnemy.damage = 0;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.GuardHelmet;
                        }else{
                        }
                    }
                    // Reset so that playing another hammer or helmet card without a new janken is
                    // judged with the None branch.
                    challengeCtrl.JankenResult = BattleStatusType.None;
                    break;

                // Follows the same table as the hammer card with two differences: losing the
                // janken and tapping Defense blocks the penguin's hammer with no damage, and on a
                // draw or no janken the Attack button costs the player 1 as damage rather than
                // self damage. Both reduce PlayerHP in the same way.
                case ChallengeCtrl.IttoActionType.GuardHelmet:
                    if(challengeCtrl.JankenResult == BattleStatusType.IttoWin){
                        if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.AttackHammer;
                            statusEnemy.damage = 1;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.GuardHelmet;
                            statusEnemy.actionType = ChallengeCtrl.EnemyActionType.PenguinDefense;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver){
                            statusEnemy.actionType = ChallengeCtrl.EnemyActionType.PenguinDefense;
                        }
                    }else if(challengeCtrl.JankenResult == BattleStatusType.IttoLose){
                        if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.HammerVsHammer;
                            statusItto.selfDamage = 1;
                            statusEnemy.actionType = ChallengeCtrl.EnemyActionType.PenguinHammerVsHammer;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.GuardHelmet;
                            statusEnemy.actionType = ChallengeCtrl.EnemyActionType.PenguinAttack;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver){
                            statusItto.damage = 1;
                            statusEnemy.actionType =ChallengeCtrl.EnemyActionType.PenguinAttack;
                        }
                    }else if(challengeCtrl.JankenResult == BattleStatusType.Draw){
                        if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.AttackHammer;
                            statusItto.damage = 1;
                            statusEnemy.damage = 0;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.GuardHelmet;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver){
                        }
                    }else if(challengeCtrl.JankenResult == BattleStatusType.None){
                        if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.AttackHammer;
                            statusItto.damage = 1;
                            statusEnemy.damage = 0;
                        }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){
                            statusItto.actionType = ChallengeCtrl.IttoActionType.GuardHelmet;
                        }else{
                        }
                    }
                    challengeCtrl.JankenResult = BattleStatusType.None;
                    break;

                // Avoiding fails only against a blue penguin after a lost janken, costing 1 HP.
                // Against a red penguin the switch below replaces the enemy action but spares the
                // avoiding player.
                case ChallengeCtrl.IttoActionType.VsPenguin_Avoid:
                    if(challengeObjectsCtrl.PenguinColor == PenguinRootCtrl.PenguinColorType.Blue && challengeCtrl.JankenResult == BattleStatusType.IttoLose){
                        // じゃんけんに負けていたら避けるに失敗する
                        statusItto.selfDamage = 1;
                    }
                    // Reset for the same reason as after the hammer and helmet cards.
                    challengeCtrl.JankenResult = BattleStatusType.None;
                    break;
            }
            // ペンギンが仕掛けてこないならプレイヤーに合わせる
            switch(statusItto.actionType)
            {
                // A red penguin overrides the result for these action types. HammerVsHammer and
                // PutHand are not listed, so a hammer clash from a lost janken and the janken turn
                // itself are left as they are.
                case ChallengeCtrl.IttoActionType.AttackHammer:
                case ChallengeCtrl.IttoActionType.GuardHelmet:
                case ChallengeCtrl.IttoActionType.VsPenguin_Avoid:
                case ChallengeCtrl.IttoActionType.None:
                    // 赤ペンギンはあばれる
                    if(challengeObjectsCtrl.PenguinColor == PenguinRootCtrl.PenguinColorType.Red)
                    {
                        statusEnemy.actionType = ChallengeCtrl.EnemyActionType.Rush;
                        statusEnemy.actionName = "あばれる";
                        // The penguin takes no damage on a red turn, even if the hammer table
                        // above had given it 1.
                        statusEnemy.damage = 0;
                        statusEnemy.selfDamage = 0;
                        // プレイヤーにダメージ
                        if(statusItto.actionType != ChallengeCtrl.IttoActionType.VsPenguin_Avoid)
                        {
                            // 999 is larger than any HP set by Init, so with the floor at 0 the
                            // player always goes down. Example: PlayerHP 3 gives Max(3 - 999, 0) =
                            // 0.
                            statusItto.damage = 999;
                            // 自傷ダメージはなし
                            statusItto.selfDamage = 0;
                        }
                    }
                    break;
            }

            ////----------------------------------------
            //--- HP計算
            // 計算前のHPを記録しておく
            statusItto.lastHP = PlayerHP;
            // Same HP step as the other fights: lastHP holds the value before the turn and
            // UpdateBattlePenguin uses it to play the knock-down only on the turn the HP reaches
            // 0.
            statusEnemy.lastHP = EnemyHP;
            // Example: a janken win plus Attack gives enemy damage 1, so EnemyHP 3 becomes 2;
            // three such turns bring the penguin down.
            PlayerHP = Mathf.Max(PlayerHP - (statusItto.damage  + statusItto.selfDamage), 0);
            EnemyHP  = Mathf.Max(EnemyHP  - (statusEnemy.damage + statusEnemy.selfDamage), 0);

            // バトルレイヤーに渡すステータス
            statusItto.actionName = KotonohaIdManager.GetRubyName(kotonohaId);
            // PlayerHP after this turn; UpdateBattlePenguin ends the sequence with the exception
            // flag when it is 0.
            statusItto.HP = PlayerHP;
            statusEnemy.actionName = enemyActionName;
            statusEnemy.HP = EnemyHP;

            // Starts step 1 of UpdateBattlePenguin with these statuses and the saved button.
            AnimateBattle(statusItto, statusEnemy);
        }

        /// <summary>
        /// じゃんけんの勝ち負け
        /// </summary>
        /// <param name="ittoJankenType"></param>
        /// <param name="enemyJankenType"></param>
        /// <returns></returns>
        private BattleStatusType GetJankenResult(ChallengeCtrl.JankenType ittoJankenType, ChallengeCtrl.EnemyActionType enemyJankenType){

            // Standard janken: Goo beats Cho, Cho beats Paa, Paa beats Goo. Example: player Goo
            // against JankenCho gives IttoWin. If the player has no hand, or the enemy action is
            // not one of the three janken hands, the result stays None.
            var result = BattleStatusType.None;

            switch (ittoJankenType)
            {
                case ChallengeCtrl.JankenType.Goo:
                    switch (enemyJankenType)
                    {
                        case ChallengeCtrl.EnemyActionType.JankenGoo:
                            result = BattleStatusType.Draw;
                            break;
                        case ChallengeCtrl.EnemyActionType.JankenCho:
                            result = BattleStatusType.IttoWin;
                            break;
                        case ChallengeCtrl.EnemyActionType.JankenPaa:
                            result = BattleStatusType.IttoLose;
                            break;
                    }
                    break;
                case ChallengeCtrl.JankenType.Cho:
                    switch (enemyJankenType)
                    {
                        case ChallengeCtrl.EnemyActionType.JankenGoo:
                            result = BattleStatusType.IttoLose;
                            break;
                        case ChallengeCtrl.EnemyActionType.JankenCho:
                            result = BattleStatusType.Draw;
                            break;
                        case ChallengeCtrl.EnemyActionType.JankenPaa:
                            result = BattleStatusType.IttoWin;
                            break;
                    }
                    break;
                case ChallengeCtrl.JankenType.Paa:
                    switch (enemyJankenType)
                    {
                        case ChallengeCtrl.EnemyActionType.JankenGoo:
                            result = BattleStatusType.IttoWin;
                            break;
                        case ChallengeCtrl.EnemyActionType.JankenCho:
                            result = BattleStatusType.IttoLose;
                            break;
                        case ChallengeCtrl.EnemyActionType.JankenPaa:
                            result = BattleStatusType.Draw;
                            break;
                    }
                    break;
                default:
                    result = BattleStatusType.None;
                    break;
            }

            return result;
        }

        /// <summary>
        /// オオカミとのバトルの流れ
        /// </summary>
        /// <param name="kotonohaId"></param>
        /// <param name="ittoActionName"></param>
        /// <param name="enemyActionType"></param>
        /// <param name="enemyActionName"></param>
        public void BattleWolf(KotonohaIdManager.KotonohaId kotonohaId, string ittoActionName, ChallengeCtrl.EnemyActionType enemyActionType, string enemyActionName)
        {
            // The wolf fight has no janken; the outcome comes from the pair of actions, plus a
            // charge flag carried from the previous turn. Unlike the other fights, the player's
            // display name is passed in as ittoActionName instead of being looked up from the card
            // id.
            IttoStatus  statusItto  = new IttoStatus(KotonohaId2IttoActionType(kotonohaId));
            // Same AlreadyDown swap as the other fights; for the wolf this also leads to the
            // damage clear further down.
            if(EnemyHP <= 0)
            {
                enemyActionType = ChallengeCtrl.EnemyActionType.AlreadyDown;
                enemyActionName = challengeCtrl.GetEnemyActionName(enemyActionType);
            }
            // A fresh EnemyStatus starts with isSuccess true; the cases below set it to false when
            // the wolf's counter has nothing to counter.
            EnemyStatus statusEnemy = new EnemyStatus(enemyActionType);

            ////----------------------------------------
            //--- BATTLE 準備段階

            //--- 行動開始時の前提条件を整える
            switch (statusItto.actionType)
            {
                // 技が成功するかとか
                // 何も行動しなかったら、敵の攻撃力分くらう
                case ChallengeCtrl.IttoActionType.None:
                    // Doing nothing loses any stored charge, and the player takes the wolf's full
                    // attack: 1 from Claw, 2 from Bite, 4 from Rush. Rush also costs the wolf 2 HP
                    // as self damage.
                    isIttoCharge = false;
                    switch (statusEnemy.actionType)
                    {
                        case ChallengeCtrl.EnemyActionType.Claw:
                            statusItto.damage = 1;
                            break;
                        case ChallengeCtrl.EnemyActionType.Rush:
                            statusItto.damage = 4;
                            statusEnemy.selfDamage = 2;
                            break;
                        case ChallengeCtrl.EnemyActionType.Bite:
                            statusItto.damage = 2;
                            break;
                        case ChallengeCtrl.EnemyActionType.Counter:
                            // The wolf's Counter fails whenever the player does not attack with a
                            // light attack or a successful hard or special attack.
                            statusEnemy.isSuccess = false;
                            break;
                    }
                    break;
                // 攻撃１
                case ChallengeCtrl.IttoActionType.AttackLight:
                    // Each card type sets its own flag in useActionCheck even when it fails or the
                    // wolf is down, so IsUseAllAction only counts card types played.
                    useActionCheck.attackLight = true;
                    isIttoCharge = false;
                    switch (statusEnemy.actionType)
                    {
                        case ChallengeCtrl.EnemyActionType.Claw:
                            statusItto.damage = 1;
                            statusEnemy.damage = 1;
                            break;
                        case ChallengeCtrl.EnemyActionType.Rush:
                            statusItto.damage = 4;
                            statusEnemy.selfDamage = 2;
                            statusEnemy.damage = 1;
                            break;
                        case ChallengeCtrl.EnemyActionType.Counter:
                            // A light attack into a Counter is punished: the player takes 3 and
                            // the wolf takes nothing.
                            statusItto.damage = 3;
                            break;
                        case ChallengeCtrl.EnemyActionType.Bite:
                            statusItto.damage = 2;
                            statusEnemy.damage = 1;
                            break;
                        // Howl does not hit back, so the light attack lands for 1 with no damage
                        // to the player.
                        case ChallengeCtrl.EnemyActionType.Howl:
                            statusEnemy.damage = 1;
                            break;
                    }
                    break;
                // カウンター
                case ChallengeCtrl.IttoActionType.Counter:
                    // A counter works only against Claw, returning 3 to the wolf. Against Rush or
                    // Bite the player still takes the full hit, and any other enemy action marks
                    // the counter as failed through the default case.
                    useActionCheck.counter = true;
                    isIttoCharge = false;
                    switch (statusEnemy.actionType)
                    {
                        case ChallengeCtrl.EnemyActionType.Claw:
                            statusEnemy.damage = 3;
                            break;
                        case ChallengeCtrl.EnemyActionType.Rush:
                            statusItto.damage = 4;
                            statusEnemy.selfDamage = 2;
                            statusItto.isSuccess = false;
                            break;
                        case ChallengeCtrl.EnemyActionType.Counter:
                            statusItto.isSuccess = false;
                            statusEnemy.isSuccess = false;
                            break;
                        case ChallengeCtrl.EnemyActionType.Bite:
                            statusItto.damage = 2;
                            break;
                        default:
                            statusItto.isSuccess = false;
                            break;
                    }
                    break;
                // ガード
                case ChallengeCtrl.IttoActionType.Guard:
                    // Guarding halves Rush from 4 to 2, reduces Bite from 2 to 1 and blocks Claw
                    // entirely because Claw has no case here. Rush still costs the wolf its 2 self
                    // damage.
                    useActionCheck.guard = true;
                    isIttoCharge = false;
                    switch (statusEnemy.actionType)
                    {
                        case ChallengeCtrl.EnemyActionType.Rush:
                            statusItto.damage = 2;
                            statusEnemy.selfDamage = 2;
                            break;
                        case ChallengeCtrl.EnemyActionType.Bite:
                            statusItto.damage = 1;
                            break;
                        case ChallengeCtrl.EnemyActionType.Counter:
                            statusEnemy.isSuccess = false;
                            break;
                    }
                    break;
                // 避ける
                case ChallengeCtrl.IttoActionType.Avoid:
                    // Avoiding takes no damage from any wolf action; only Rush's self damage on
                    // the wolf applies.
                    useActionCheck.avoid = true;
                    isIttoCharge = false;
                    switch (statusEnemy.actionType)
                    {
                        case ChallengeCtrl.EnemyActionType.Counter:
                            statusEnemy.isSuccess = false;
                            break;
                        case ChallengeCtrl.EnemyActionType.Rush:
                            statusEnemy.selfDamage = 2;
                            break;
                    }
                    break;
                // 力を溜める
                case ChallengeCtrl.IttoActionType.Charge:
                    useActionCheck.charge = true;
                    // The only place that sets the charge flag; it survives into the next
                    // BattleWolf call, where any card other than AttackHard clears it again.
                    isIttoCharge = true;
                    switch (statusEnemy.actionType)
                    {
                        case ChallengeCtrl.EnemyActionType.Claw:
                            statusItto.damage = 1;
                            break;
                        case ChallengeCtrl.EnemyActionType.Rush:
                            statusItto.damage = 4;
                            statusEnemy.selfDamage = 2;
                            break;
                        case ChallengeCtrl.EnemyActionType.Bite:
                            statusItto.damage = 2;
                            break;
                        case ChallengeCtrl.EnemyActionType.Counter:
                            statusEnemy.isSuccess = false;
                            break;
                    }
                    break;
                // 攻撃（強）
                case ChallengeCtrl.IttoActionType.AttackHard:
                    useActionCheck.attackHard = true;
                    // The flag must be read before it is cleared on the next line. Example: Charge
                    // on one turn and then AttackHard gives isSuccess true; AttackHard without a
                    // preceding Charge gives false and deals no damage to the wolf.
                    statusItto.isSuccess = isIttoCharge;
                    isIttoCharge = false;
                    if(statusItto.isSuccess)
                    {
                        // A charged hard attack deals 2 to the wolf against every action listed
                        // except Guard, which reduces it to 1; wolf attacks still land on the
                        // player at their usual values.
                        switch (statusEnemy.actionType)
                        {
                            case ChallengeCtrl.EnemyActionType.Claw:
                                statusItto.damage = 1;
                                statusEnemy.damage = 2;
                                break;
                            case ChallengeCtrl.EnemyActionType.Rush:
                                statusItto.damage = 4;
                                statusEnemy.selfDamage = 2;
                                statusEnemy.damage = 2;
                                break;
                            case ChallengeCtrl.EnemyActionType.Counter:
                                statusEnemy.damage = 2;
                                statusEnemy.isSuccess = false;
                                break;
                            case ChallengeCtrl.EnemyActionType.Bite:
                                statusItto.damage = 2;
                                statusEnemy.damage = 2;
                                break;
                            case ChallengeCtrl.EnemyActionType.Guard:
                                statusEnemy.damage = 1;
                                break;
                            case ChallengeCtrl.EnemyActionType.Howl:
                                statusEnemy.damage = 2;
                                break;
                        }
                    }
                    else
                    {
                        // An uncharged hard attack behaves like doing nothing: the player takes
                        // the wolf's attack and the wolf's counter fails.
                        switch (statusEnemy.actionType)
                        {
                            case ChallengeCtrl.EnemyActionType.Claw:
                                statusItto.damage = 1;
                                break;
                            case ChallengeCtrl.EnemyActionType.Rush:
                                statusItto.damage = 4;
                                statusEnemy.selfDamage = 2;
                                break;
                            case ChallengeCtrl.EnemyActionType.Counter:
                                statusEnemy.isSuccess = false;
                                break;
                            case ChallengeCtrl.EnemyActionType.Bite:
                                statusItto.damage = 2;
                                break;
                        }
                    }
                    break;
                // 攻撃（必殺）
                case ChallengeCtrl.IttoActionType.AttackSpecial:
                    // Charge is cleared without being read, and isSuccess keeps the true that the
                    // constructor gave it, so the first switch decides the outcome below.
                    useActionCheck.attackSpecial = true;
                    isIttoCharge = false;
                    if(statusItto.isSuccess)
                    {
                        switch (statusEnemy.actionType)
                        {
                            case ChallengeCtrl.EnemyActionType.Claw:
                                statusItto.damage = 1;
                                // The special costs the player 2 HP as self damage in every branch
                                // of this switch, on top of any attack taken. Example: against
                                // Claw the player loses 1 + 2 = 3, so PlayerHP 4 becomes 1, while
                                // the wolf loses 4, so 12 becomes 8.
                                statusItto.selfDamage = 2;
                                statusEnemy.damage = 4;
                                break;
                            case ChallengeCtrl.EnemyActionType.Rush:
                                statusItto.damage = 4;
                                statusItto.selfDamage = 2;
                                statusEnemy.damage = 4;
                                statusEnemy.selfDamage = 2;
                                break;
                            case ChallengeCtrl.EnemyActionType.Counter:
                                statusEnemy.isSuccess = false;
                                statusItto.selfDamage = 2;
                                statusEnemy.damage = 4;
                                break;
                            case ChallengeCtrl.EnemyActionType.Bite:
                                statusItto.damage = 2;
                                statusItto.selfDamage = 2;
                                statusEnemy.damage = 4;
                                break;
                            case ChallengeCtrl.EnemyActionType.Avoid:
                                statusItto.selfDamage = 2;
                                statusEnemy.damage = 4;
                                // The wolf's avoid fails against the special, so the full 4 damage
                                // lands.
                                statusEnemy.isSuccess = false;
                                break;
                            case ChallengeCtrl.EnemyActionType.Howl:
                                statusItto.selfDamage = 2;
                                statusEnemy.damage = 4;
                                break;
                            case ChallengeCtrl.EnemyActionType.Guard:
                                statusItto.selfDamage = 2;
                                // Guarding halves the special from 4 to 2.
                                statusEnemy.damage = 2;
                                break;
                            default:
                                // Any other wolf action, AlreadyDown included, still costs the
                                // player the self damage.
                                statusItto.selfDamage = 2;
                                break;
                        }
                    }
                    else
                    {
                        switch (statusEnemy.actionType)
                        {
                            case ChallengeCtrl.EnemyActionType.Claw:
                                statusItto.damage = 1;
                                break;
                            case ChallengeCtrl.EnemyActionType.Rush:
                                statusItto.damage = 4;
                                statusEnemy.selfDamage = 2;
                                break;
                            case ChallengeCtrl.EnemyActionType.Counter:
                                statusEnemy.isSuccess = false;
                                break;
                            case ChallengeCtrl.EnemyActionType.Bite:
                                statusItto.damage = 2;
                                break;
                        }
                    }
                    break;
            }

            ////----------------------------------------
            //--- 敵がもう倒れているときの行動
            if(statusEnemy.actionType == ChallengeCtrl.EnemyActionType.AlreadyDown)
            {
                // With the wolf down, damage in both directions is cleared, but self damage is
                // kept. Example: a special on a downed wolf still takes 2 from the player through
                // the default case above.
                statusItto.damage = 0;
                statusEnemy.damage = 0;
            }
            
            ////----------------------------------------
            //--- HP計算
            // 計算前のHPを記録しておく
            statusItto.lastHP = PlayerHP;
            // The lastHP values are used by UpdateBattleWolf to test whether a hit was fatal and
            // to play the knock-down only on the turn the HP reaches 0.
            statusEnemy.lastHP = EnemyHP;
            // Example: Rush against doing nothing gives player damage 4, so PlayerHP 4 becomes 0,
            // and the wolf's self damage 2 takes EnemyHP 12 to 10.
            PlayerHP = Mathf.Max(PlayerHP - (statusItto.damage  + statusItto.selfDamage), 0);
            EnemyHP  = Mathf.Max(EnemyHP  - (statusEnemy.damage + statusEnemy.selfDamage), 0);

            // バトルレイヤーに渡すステータス
            statusItto.actionName = ittoActionName;
            // These HP values are what UpdateBattleWolf checks at step 3 to choose between retry
            // and showing the cards again.
            statusItto.HP = PlayerHP;
            statusEnemy.actionName = enemyActionName;
            statusEnemy.HP = EnemyHP;

            // Starts step 1 of UpdateBattleWolf.
            AnimateBattle(statusItto, statusEnemy);
        }

        /// <summary>
        /// プレイヤーと敵のHPがともに0以下ならtrueを、そうじゃなければfalseを返す
        /// </summary>
        /// <returns></returns>
        public bool IsBattleComplete(){
            // Equivalent to GetBattleStatusType returning Draw.
            return PlayerHP <= 0 && EnemyHP <= 0;
        }

        /// <summary>
        /// Maps the two HP values to a result; it never returns None. Example: PlayerHP 2 and
        /// EnemyHP 0 give IttoWin; PlayerHP 0 and EnemyHP 5 give IttoLose; both positive give
        /// InBattle.
        /// </summary>
        public BattleStatusType GetBattleStatusType(){
            BattleStatusType battleStatusType = BattleStatusType.InBattle;
            if(0 < PlayerHP && EnemyHP <= 0){
                battleStatusType = BattleStatusType.IttoWin;
            }else if(0 < EnemyHP && PlayerHP <= 0){
                battleStatusType = BattleStatusType.IttoLose;
            }else if(PlayerHP <= 0 && EnemyHP <= 0){
                battleStatusType = BattleStatusType.Draw;
            }

            return battleStatusType;
        }

        /// <summary>
        /// None is used by the janken logic to mean no result; InBattle, IttoWin, IttoLose and Draw
        /// are used both for janken results and for the outcome of the whole battle.
        /// </summary>
        public enum BattleStatusType
        {
            None,
            InBattle,
            IttoWin,
            IttoLose,
            Draw
        }

        /// <summary>
        /// Converts a card id to the rule key the Battle* methods switch on. Attack and SoftAttack
        /// both become AttackLight, and any id without a case here becomes None, which each fight
        /// treats as doing nothing.
        /// </summary>
        private ChallengeCtrl.IttoActionType KotonohaId2IttoActionType(KotonohaIdManager.KotonohaId kotonohaId)
        {
            // 一刀の行動
            ChallengeCtrl.IttoActionType actionType = ChallengeCtrl.IttoActionType.None;
            // カードごとにダメージ判定を分ける
            switch (kotonohaId)
            {
                case KotonohaIdManager.KotonohaId.Attack:
                    actionType = ChallengeCtrl.IttoActionType.AttackLight;
                    break;
                case KotonohaIdManager.KotonohaId.SoftAttack:
                    actionType = ChallengeCtrl.IttoActionType.AttackLight;
                    break;
                case KotonohaIdManager.KotonohaId.Charge:
                    actionType = ChallengeCtrl.IttoActionType.Charge;
                    break;
                case KotonohaIdManager.KotonohaId.HardAttack:
                    actionType = ChallengeCtrl.IttoActionType.AttackHard;
                    break;
                case KotonohaIdManager.KotonohaId.Deathblow:
                    actionType = ChallengeCtrl.IttoActionType.AttackSpecial;
                    break;
                case KotonohaIdManager.KotonohaId.Defense:
                    actionType = ChallengeCtrl.IttoActionType.Guard;
                    break;
                case KotonohaIdManager.KotonohaId.Avoid:
                    // The same Avoid card has different rules by stage: on the penguin stage it
                    // becomes VsPenguin_Avoid, which BattlePenguin knows, and everywhere else it
                    // becomes the plain Avoid the wolf rules use.
                    if(StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_2_3){
                        actionType = ChallengeCtrl.IttoActionType.VsPenguin_Avoid;
                    }else{
                        actionType = ChallengeCtrl.IttoActionType.Avoid;
                    }
                    break;
                case KotonohaIdManager.KotonohaId.Counter:
                    actionType = ChallengeCtrl.IttoActionType.Counter;
                    break;
                case KotonohaIdManager.KotonohaId.DoJanken:
                    actionType = ChallengeCtrl.IttoActionType.PutHand;
                    break;
                case KotonohaIdManager.KotonohaId.AttackHammer:
                    actionType = ChallengeCtrl.IttoActionType.AttackHammer;
                    break;
                case KotonohaIdManager.KotonohaId.WearHelmet:
                    actionType = ChallengeCtrl.IttoActionType.GuardHelmet;
                    break;
                case KotonohaIdManager.KotonohaId.VsSpider_Wait:
                    actionType = ChallengeCtrl.IttoActionType.VsSpider_Wait;
                    break;
                case KotonohaIdManager.KotonohaId.VsSpider_AttackRedWeb:
                    actionType = ChallengeCtrl.IttoActionType.VsSpider_AttackRedWeb;
                    break;
                case KotonohaIdManager.KotonohaId.VsSpider_AttackBlueWeb:
                    actionType = ChallengeCtrl.IttoActionType.VsSpider_AttackBlueWeb;
                    break;
            }

            return actionType;
        }

        /// <summary>
        /// さまざまなカードを使ったことがあるかをチェックするクラス
        /// </summary>
        private UseActionCheck useActionCheck = new UseActionCheck();
        /// <summary>
        /// Seven flags, one per wolf card type; only BattleWolf sets them and Init clears them.
        /// Spider and penguin cards never set any flag.
        /// </summary>
        class UseActionCheck
        {
            public bool attackLight;
            public bool attackHard;
            public bool attackSpecial;
            public bool charge;
            public bool guard;
            public bool counter;
            public bool avoid;

            /// <summary>
            /// Called from Init so a new battle starts with every flag false.
            /// </summary>
            public void Init()
            {
                attackLight = false;
                attackHard = false;
                attackSpecial = false;
                avoid = false;
                charge = false;
                counter = false;
                guard = false;
            }

            /// <summary>
            /// Starts from true and ANDs in each flag, so the result is true only when all seven
            /// are set. Example: every card used except Guard gives false.
            /// </summary>
            public bool IsUseAllAction()
            {
                bool isUsedActionAll = true;
                isUsedActionAll &= attackLight;
                isUsedActionAll &= attackHard;
                isUsedActionAll &= attackSpecial;
                isUsedActionAll &= avoid;
                isUsedActionAll &= charge;
                isUsedActionAll &= counter;
                isUsedActionAll &= guard;
                return isUsedActionAll;
            }
        }

        /// <summary>
        /// プレイヤーのステータスを表すクラス
        /// </summary>
        public class IttoStatus
        {
            /// <summary>
            /// BattlePenguin may overwrite this after construction, for example to HammerVsHammer
            /// or GuardHelmet depending on the button, and the animation steps branch on the new
            /// value.
            /// </summary>
            public ChallengeCtrl.IttoActionType actionType; // 行動名
            public string actionName;                       // ルビでどう読むか
            /// <summary>
            /// Starts true; only the wolf rules set it to false, for an uncharged hard attack or a
            /// failed counter.
            /// </summary>
            public bool isSuccess;                          // 行動が成功したか
            public int lastHP;                              // 計算前のHP
            public int HP;                                  // 計算後のHP
            /// <summary>
            /// Damage and self damage are summed when HP is reduced, so they differ only in which
            /// animation the Update steps choose.
            /// </summary>
            public int damage;                              // 受けたダメージ
            public int selfDamage;                          // 自傷ダメージ

            /// <summary>
            /// Every field except the action starts neutral: no damage, HP 0 and success true, so a
            /// rule only needs to set what it changes.
            /// </summary>
            public IttoStatus(ChallengeCtrl.IttoActionType actionType)
            {
                this.actionType = actionType;
                actionName = "";
                isSuccess  = true;
                lastHP     = 0;
                HP         = 0;
                damage     = 0;
                selfDamage = 0;
            }

            /// <summary>
            /// A new instance is built on every access, so changing the returned object never
            /// affects later uses of Zero.
            /// </summary>
            public static IttoStatus Zero
            {
                get { return new IttoStatus(ChallengeCtrl.IttoActionType.None); }
            }
        }

        /// <summary>
        /// 敵のステータスを表すクラス
        /// </summary>
        public class EnemyStatus
        {
            /// <summary>
            /// UpdateBattlePenguin can change this to Rush, PenguinDefense or PenguinAttack while
            /// animating, to match what the penguin is shown doing.
            /// </summary>
            public ChallengeCtrl.EnemyActionType actionType;    // 行動名
            public string actionName;                           // ルビでどう読むか
            /// <summary>
            /// Set to false by the wolf rules when its counter or avoid has failed;
            /// UpdateBattleWolf reads it to decide whether a player guard is shown.
            /// </summary>
            public bool isSuccess;                              // 行動が成功したか
            public int lastHP;                                  // 計算前のHP
            public int HP;                                      // 計算後のHP
            /// <summary>
            /// Read by every Update step to decide whether a Hit animation is played on the enemy.
            /// </summary>
            public int damage;                                  // 受けたダメージ
            public int selfDamage;                              // 自傷ダメージ

            /// <summary>
            /// Same neutral start as IttoStatus.
            /// </summary>
            public EnemyStatus(ChallengeCtrl.EnemyActionType actionType)
            {
                this.actionType = actionType;
                actionName = "";
                isSuccess  = true;
                lastHP     = 0;
                HP         = 0;
                damage     = 0;
                selfDamage = 0;
            }

            /// <summary>
            /// Also returns a new object on every access.
            /// </summary>
            public static EnemyStatus Zero
            {
                get { return new EnemyStatus(ChallengeCtrl.EnemyActionType.None); }
            }
        }

        //=============================================================================
        //--- メソッド (Animation)
        //=============================================================================
        private void AnimateBattle(IttoStatus statusItto, EnemyStatus statusEnemy)
        {
            // Both statuses are kept by reference, so the Update steps read and may change the
            // objects the Battle* method created.
            _statusItto = statusItto;
            _statusEnemy = statusEnemy;
            // Setting the step to 1 is what starts the animation; a call made while a sequence is
            // running starts it again from step 1 with the new statuses.
            numberOfCut = 1;
        }

        /// <summary>
        /// Unity calls this every frame; with the step at 0 it returns at once, so the per-stage
        /// methods only run while a sequence is in progress.
        /// </summary>
        private void Update()
        {
            if(numberOfCut == 0){ return; }

            switch(StageIdManager.NowStageId){
                case StageIdManager.StageIdEnum.Stage_1_3: { UpdateBattleSpider(); return; }
                case StageIdManager.StageIdEnum.Stage_2_3: { UpdateBattlePenguin(); return; }
                case StageIdManager.StageIdEnum.Stage_3_3: { UpdateBattleWolf(); return; }
            }
            // Stages with no case of their own use the spider sequence, matching the default HP in
            // Init.
            UpdateBattleSpider();
        }

        /// <summary>
        /// Each step first waits for the current animation to finish, so one step runs per finished
        /// animation, not per frame.
        /// </summary>
        private void UpdateBattleSpider()
        {
            // 他のアニメーションが実行中なら新しいアニメーションを始めてはならない
            if(challengeObjectsCtrl.IsPlayingAnimation()){ return;}

            // Step 1 normally shows the player's action and, when the spider took damage, its Hit
            // reaction.
            if(numberOfCut == 1)
            {
                // The opening move from nowhere onto the rock has no player side to show, so only
                // the spider animates.
                if(_statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Spider_MoveFromNoneToRock)
                {
                    // 敵だけが動く
                    challengeObjectsCtrl.AnimateEnemyBattle(_statusEnemy, _statusItto);
                    // プレイヤーに攻撃が当たらないのでHPを使わない
                    challengeCtrl._spiderPosType = ChallengeCtrl.SpiderPosType.OnRock;
                    // The move already happened in this step, so step 2 is skipped.
                    numberOfCut = 3;
                    return;
                }
                else
                {
                    challengeObjectsCtrl.AnimateIttoBattle(_statusItto, _statusEnemy);
                    // The Hit reaction plays only when the rules gave the spider damage, for
                    // example a red-web strike while it was OnRedWeb.
                    if(_statusEnemy.damage != 0){
                        challengeObjectsCtrl.AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId.Hit, _statusEnemy, _statusItto);
                    }
                    numberOfCut = 2;
                    return;
                }
            }
            else if(numberOfCut == 2)
            {
                // A spider at 0 HP is knocked down instead of acting. When the player was down,
                // this HP was reset to the value before the turn by BattleSpider, so no knock-down
                // is shown then.
                if(_statusEnemy.HP <= 0)
                {
                    challengeObjectsCtrl.AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId.KnockDown, null, null);
                    // Marks the enemy as dead for the shared controller and for the other fights'
                    // checks on the same flag.
                    challengeCtrl._isLiveingEnemy = false;
                    // クモのHPが削れたのでクモの位置をプレイヤーの位置を参照させる
                    challengeCtrl._spiderPosType = ChallengeCtrl.SpiderPosType.OnItto;
                }
                else if(_statusEnemy.actionType == ChallengeCtrl.EnemyActionType.SpiderAttack)
                {
                    challengeObjectsCtrl.AnimateEnemyBattle(_statusEnemy, _statusItto);
                    // The spider's attack is the only way the player loses in this fight: the
                    // status is set to 1 damage and 0 HP here, during the animation, while the
                    // PlayerHP property stays unchanged. Step 3 and GetIttoHP read this status HP.
                    _statusItto.damage = 1;
                    _statusItto.HP = 0;
                    challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.Hit, _statusItto, _statusEnemy);
                    // プレイヤーのHPが削れたのでクモの位置をプレイヤーの位置を参照させる
                    challengeCtrl._spiderPosType = ChallengeCtrl.SpiderPosType.OnItto;
                }
                else
                {
                    challengeObjectsCtrl.AnimateEnemyBattle(_statusEnemy, _statusItto);
                    // After the enemy animation starts, the stored position is moved to where that
                    // move ends, so the next BattleSpider call judges web strikes against the new
                    // spot. Example: after Spider_MoveFromRockToRedWeb, a red-web strike on the
                    // next turn deals 1.
                    switch (_statusEnemy.actionType)
                    {
                        case ChallengeCtrl.EnemyActionType.Spider_MoveFromRockToBlueWeb:
                            challengeCtrl._spiderPosType = ChallengeCtrl.SpiderPosType.OnBlueWeb;
                            break;
                        case ChallengeCtrl.EnemyActionType.Spider_MoveFromBlueWebToRock:
                            challengeCtrl._spiderPosType = ChallengeCtrl.SpiderPosType.OnRock;
                            break;
                        case ChallengeCtrl.EnemyActionType.Spider_MoveFromRockToRedWeb:
                            challengeCtrl._spiderPosType = ChallengeCtrl.SpiderPosType.OnRedWeb;
                            break;
                        case ChallengeCtrl.EnemyActionType.Spider_MoveFromRedWebToBlueWeb:
                            challengeCtrl._spiderPosType = ChallengeCtrl.SpiderPosType.OnBlueWeb;
                            break;
                        case ChallengeCtrl.EnemyActionType.SpiderAttack: // これを実行していたらおかしい
                            challengeCtrl._spiderPosType = ChallengeCtrl.SpiderPosType.OnItto;
                            break;
                        default: break;
                    }
                }
                // Both ways through step 2 go on to step 3.
                numberOfCut = 3;
                return;
            }
            else if(numberOfCut == 3)
            {
                // A player at 0 HP makes the shared controller leave standby and raise its
                // exception flag; otherwise the sequence just ends.
                if(_statusItto.HP <= 0)
                {
                    challengeCtrl.ReleaseStandby();
                    challengeCtrl._isException = true;
                }

                // Back to idle; Update does nothing more until the next AnimateBattle call.
                numberOfCut = 0;
                return;    
            }
        }

        /// <summary>
        /// Step 1 picks the penguin's reaction from the action type BattlePenguin may have
        /// rewritten, the saved janken result and the saved button. Step 2 handles a failed avoid
        /// and a player defeat, and step 3 handles the knock-down and the end of the sequence.
        /// </summary>
        private void UpdateBattlePenguin()
        {
            // 他のアニメーションが実行中なら新しいアニメーションを始めてはならない
            if(challengeObjectsCtrl.IsPlayingAnimation()){ return;}

            //--- アニメーションに必要な情報を呼び出しておく
            IttoStatus  statusItto  = _statusItto;
            // The locals refer to the same objects as the fields, so the Rush and name changes
            // made through statusEnemy below are seen by steps 2 and 3 as well.
            EnemyStatus statusEnemy = _statusEnemy;
            // The saved button from BattlePenguin, since Update receives no arguments.
            PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType tapAtkDefButtonType = _tapAtkDefButtonType;

            if(numberOfCut == 1)
            {
                //--- 敵が死んでいたら1フレーム目で紙芝居を表示しなくてよい
                if(_statusEnemy.actionType == ChallengeCtrl.EnemyActionType.AlreadyDown)
                {
                    // The downed pose plays first, and the switch below may add more animations
                    // after it.
                    challengeObjectsCtrl.AnimateEnemyBattle(_statusEnemy, _statusItto);
                }
                
               switch(statusItto.actionType)
                {
                    // With no card, only a red penguin does anything: it is marked as Rush, which
                    // also makes steps 2 and 3 reset the colour to blue.
                    case ChallengeCtrl.IttoActionType.None:
                        // 入力なしでペンギンが仕掛けてこないなら・・・
                        if(challengeObjectsCtrl.PenguinColor == PenguinRootCtrl.PenguinColorType.Red)
                        {
                            // 喧嘩っ早い赤ペンギンがプレイヤーを威嚇
                            statusEnemy.actionType = ChallengeCtrl.EnemyActionType.Rush;
                            statusEnemy.actionName = "あばれる";
                            challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                            challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.BeLynched, statusItto, statusEnemy);
                        }
                        break;
                    // The player's avoid always plays; the penguin's reaction depends on colour
                    // first and then on the saved janken result.
                    case ChallengeCtrl.IttoActionType.VsPenguin_Avoid:
                        challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                        if(challengeObjectsCtrl.PenguinColor == PenguinRootCtrl.PenguinColorType.Red)
                        {
                            // 逃げられない
                            statusEnemy.actionType = ChallengeCtrl.EnemyActionType.Rush;
                            statusEnemy.actionName = "あばれる";
                            challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                        }
                        else if(_jankenResult == BattleStatusType.IttoWin) // じゃんけんで避けるに勝ったら・・・
                        {
                            // After a won janken a blue penguin is shown defending and its helmet
                            // display is updated.
                            statusEnemy.actionType = ChallengeCtrl.EnemyActionType.PenguinDefense;
                            challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                            challengeObjectsCtrl.tataKabuItemsCtrl.ShowHelmetEnemy(false);
                        }
                        else if(_jankenResult == BattleStatusType.IttoLose) // じゃんけんに負けたら
                        {
                            // After a lost janken the penguin is shown attacking, which matches
                            // the self damage BattlePenguin gave the player.
                            statusEnemy.actionType = ChallengeCtrl.EnemyActionType.PenguinAttack;
                            challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                            challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerEnemy(false);
                        }else if(_jankenResult == BattleStatusType.Draw)
                        {
                            // ペンギンが反応してこない
                        }else if(_jankenResult == BattleStatusType.None)
                        {
                            // ペンギンが反応してこない
                        }
                        break;
                    // actionType here is the value after BattlePenguin applied the button, so
                    // reaching this case means the hammer stayed as played. Each janken branch
                    // checks Rush first, because a red penguin replaces the whole exchange with
                    // the lynching animation.
                    case ChallengeCtrl.IttoActionType.AttackHammer:
                        // じゃんけんに関する処理
                        if(_jankenResult == BattleStatusType.IttoWin){
                            if(statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Rush){
                                
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.BeLynched, statusItto, statusEnemy);
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                                
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerItto(false);
                                // 一刀攻撃が成功したら1ターン生きるペンギンのHPが削れる
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    // The enemy Hit is shown only while the enemy is still alive.
                                    challengeObjectsCtrl.AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId.Hit, statusEnemy, statusItto);
                                }
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){

                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHelmetItto(false);
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                    challengeObjectsCtrl.tataKabuItemsCtrl.ShowHelmetEnemy(false);
                                }
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver){
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                    challengeObjectsCtrl.tataKabuItemsCtrl.ShowHelmetEnemy(false);
                                }
                            }
                        }else if(_jankenResult == BattleStatusType.IttoLose){
                            if(statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Rush){
                                
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.BeLynched, statusItto, statusEnemy);
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                                
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerItto(false);
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                    challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerEnemy(false);
                                }
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){

                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.HitHammer, statusItto, statusEnemy);
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                    challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerEnemy(false);
                                }
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver){
                                challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.HitHammer, statusItto, statusEnemy);       
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                    challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerEnemy(false);
                                }
                            }
                        }else if(_jankenResult == BattleStatusType.Draw){
                            if(statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Rush){
                                
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.BeLynched, statusItto, statusEnemy);
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                                
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerItto(false);
                                // 一刀攻撃が成功したら1ターン生きるペンギンのHPが削れる
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId.Hit, statusEnemy, statusItto);
                                }
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver){
                            }
                        }else if(_jankenResult == BattleStatusType.None){
                            if(statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Rush){
                                
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.BeLynched, statusItto, statusEnemy);
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                                
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerItto(false);
                                // 一刀攻撃が成功したら1ターン生きるペンギンのHPが削れる
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId.Hit, statusEnemy, statusItto);
                                }
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHelmetItto(false);
                            }else{
                            }
                        }
                        // The saved result is used up; clearing it keeps a later turn from reusing
                        // it.
                        _jankenResult = BattleStatusType.None;
                        break;
                    // Rush is tested before the janken result here, so a red penguin always wins
                    // the animation regardless of janken or button.
                    case ChallengeCtrl.IttoActionType.GuardHelmet:
                        if(statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Rush){
                                
                            //--- アニメーション
                            challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                            challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.BeLynched, statusItto, statusEnemy);
                        }else if(_jankenResult == BattleStatusType.IttoWin){
                            if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                                
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerItto(false);
                                // 一刀攻撃が成功したら1ターン生きるペンギンのHPが削れる
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId.Hit, statusEnemy, statusItto);
                                }
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){

                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHelmetItto(false);
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                    challengeObjectsCtrl.tataKabuItemsCtrl.ShowHelmetEnemy(false);
                                }
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver){
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                    challengeObjectsCtrl.tataKabuItemsCtrl.ShowHelmetEnemy(false);
                                }
                            }
                        }else if(_jankenResult == BattleStatusType.IttoLose){
                            if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                                
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerItto(false);
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                    challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerEnemy(false);
                                }
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){

                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHelmetItto(false);
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                    challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerEnemy(false);
                                }
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver){
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.HitHammer, statusItto, statusEnemy);
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                                    challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerEnemy(false);
                                }
                            }
                        }else if(_jankenResult == BattleStatusType.Draw){
                            if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                                
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerItto(false);
                                // 一刀攻撃が成功したら1ターン生きるペンギンのHPが削れる
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId.Hit, statusEnemy, statusItto);
                                }
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){

                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHelmetItto(false);
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver){
                            }
                        }else if(_jankenResult == BattleStatusType.None){
                            if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack){
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerItto(false);
                                // 一刀攻撃が成功したら1ターン生きるペンギンのHPが削れる
                                if(challengeCtrl._isLiveingEnemy)
                                {
                                    challengeObjectsCtrl.AnimateEnemyBattle(_statusEnemy, _statusItto);
                                }
                            }else if(tapAtkDefButtonType == PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense){
                                //--- アニメーション
                                challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                                challengeObjectsCtrl.tataKabuItemsCtrl.ShowHelmetItto(false);
                            }else{
                            }
                        }
                        _jankenResult = BattleStatusType.None;
                        break;
                    // Produced only by BattlePenguin for a lost janken plus the Attack button;
                    // both hammers are shown, and the penguin's side only while it is alive.
                    case ChallengeCtrl.IttoActionType.HammerVsHammer:
                        //--- アニメーション
                        challengeObjectsCtrl.AnimateIttoBattle(statusItto, statusEnemy);
                        challengeObjectsCtrl.tataKabuItemsCtrl.ShowHammerItto(false);
                        // 一刀攻撃が成功したら1ターン生きるペンギンのHPが削れる
                        if(challengeCtrl._isLiveingEnemy)
                        {
                            challengeObjectsCtrl.AnimateEnemyBattle(statusEnemy, statusItto);
                        }
                        _jankenResult = BattleStatusType.None;
                        break;
                    // The spider actions have nothing to show in the penguin fight, so these cases
                    // fall through to step 2 with no animation.
                    case ChallengeCtrl.IttoActionType.VsSpider_Wait:
                        break;
                    case ChallengeCtrl.IttoActionType.VsSpider_AttackRedWeb:
                        break;
                    case ChallengeCtrl.IttoActionType.VsSpider_AttackBlueWeb:
                        break;
                }
                // Every path through step 1 goes on to step 2.
                numberOfCut = 2;
                return;
            }
            else if(numberOfCut == 2)
            {
                // A failed avoid against a blue penguin plays a separate penalty animation; this
                // step always continues to step 3 on the avoid path, even when the player is down.
                if(statusItto.actionType == ChallengeCtrl.IttoActionType.VsPenguin_Avoid)
                {
                    if(challengeObjectsCtrl.PenguinColor == PenguinRootCtrl.PenguinColorType.Blue && _jankenResult == BattleStatusType.IttoLose)
                    {
                        // じゃんけんに負けていたらお手つき
                        challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.Otetuki, statusItto, statusEnemy);
                    }
                    _jankenResult = BattleStatusType.None;
                    numberOfCut = 3;

                }else if(statusItto.HP <= 0){
                    // Outside the avoid path, a downed player ends the sequence here and skips
                    // step 3.
                    challengeCtrl._isException = true;
                    numberOfCut = 0;
                }else{
                    numberOfCut = 3;
                }

                // Resetting to blue means the red behaviour lasts only one turn; the colour is
                // picked again at the next janken.
                if(statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Rush)
                {
                    // ペンギンが喧嘩っ早かったことを忘れる
                    // この後はプレイヤーに試行錯誤させるので行動には赤ペンギンが反映されない
                    challengeObjectsCtrl.PenguinColor = PenguinRootCtrl.PenguinColorType.Blue;
                }
                return;
            }
            else if(numberOfCut == 3)
            {
                // Requiring lastHP above 0 plays the knock-down only on the turn the HP reaches 0,
                // not again on later turns against a downed penguin.
                if(0 < _statusEnemy.lastHP && _statusEnemy.HP <= 0 )
                {
                    challengeObjectsCtrl.AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId.KnockDown, null, null);
                    challengeCtrl._isLiveingEnemy = false;
                }

                if(statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Rush)
                {
                    // ペンギンが喧嘩っ早かったことを忘れる
                    // この後はプレイヤーに試行錯誤させるので行動には赤ペンギンが反映されない
                    challengeObjectsCtrl.PenguinColor = PenguinRootCtrl.PenguinColorType.Blue;
                }
                // Raising the exception flag here covers the avoid path, which reaches step 3 even
                // when the player is down.
                if(statusItto.HP <= 0){
                    challengeCtrl._isException = true;
                }
                numberOfCut = 0;
            }
            

            return;
        }

        /// <summary>
        /// Decides each turn whether the player's animation or the wolf's leads, then stops early
        /// when a fatal hit has already been shown.
        /// </summary>
        private void UpdateBattleWolf()
        {
            // 他のアニメーションが実行中なら新しいアニメーションを始めてはならない
            if(challengeObjectsCtrl.IsPlayingAnimation()){ return;}

            //--- 一刀と敵が選択した行動のフラグを調べておく（後で使う）
            bool isIttoAttackType = false;
            // Light, hard and special are the only player actions counted as attacks here.
            isIttoAttackType |= (_statusItto.actionType == ChallengeCtrl.IttoActionType.AttackLight);
            isIttoAttackType |= (_statusItto.actionType == ChallengeCtrl.IttoActionType.AttackHard);
            isIttoAttackType |= (_statusItto.actionType == ChallengeCtrl.IttoActionType.AttackSpecial);
            bool isEnemyGuardCounterAvoidType = false;
            isEnemyGuardCounterAvoidType |= (_statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Guard);
            isEnemyGuardCounterAvoidType |= (_statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Avoid);
            isEnemyGuardCounterAvoidType |= (_statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Counter);
            // A downed wolf counts as a non-attacking reaction, so a player attack on it follows
            // the player-first order.
            isEnemyGuardCounterAvoidType |= (_statusEnemy.actionType == ChallengeCtrl.EnemyActionType.AlreadyDown);
            bool isEnemyAttackType = false;
            // The three wolf actions that can damage the player.
            isEnemyAttackType |= (_statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Claw);
            isEnemyAttackType |= (_statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Rush);
            isEnemyAttackType |= (_statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Bite);
            // True when the player attacked and the wolf guarded, avoided, countered or was down;
            // then the player moves in step 1 and the wolf reacts in step 2. Otherwise the wolf
            // moves first. Example: AttackLight against Counter gives true, Guard against Claw
            // gives false.
            bool isEnemyCounterAvoided = isIttoAttackType && isEnemyGuardCounterAvoidType;

            //--- 処理を開始
            if(numberOfCut == 1){
                // AlreadyDown 1コマ目
                if(_statusEnemy.actionType == ChallengeCtrl.EnemyActionType.AlreadyDown)
                {
                    // アニメーション
                    challengeObjectsCtrl.AnimateIttoBattle(_statusItto, _statusEnemy);
                    // With the wolf down, both sides animate at once and the sequence goes
                    // straight to step 3.
                    challengeObjectsCtrl.AnimateEnemyBattle(_statusEnemy, _statusItto);

                    numberOfCut = 3;
                    return;
                }

                //--- 1のアニメーション（ボタンを伝えられたら、最初に敵のの状態を渡してそっちのアニメーションを行う）
                if(isEnemyCounterAvoided)
                {
                    // Player-first order; the step is set before the early returns below so every
                    // path that does not return lands on step 2.
                    numberOfCut = 2;
                    // 1コマ目は一刀がコマを進める
                    challengeObjectsCtrl.AnimateIttoBattle(_statusItto, _statusEnemy);

                    // ガードされた、または避けられたときは2コマ目で処理する
                    if(isIttoAttackType && _statusItto.isSuccess && _statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Guard)
                    {
                    }
                    else if(_statusItto.actionType == ChallengeCtrl.IttoActionType.AttackSpecial && _statusItto.isSuccess && _statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Avoid)
                    {
                    }
                    else if(_statusEnemy.damage != 0)
                    {
                        // The wolf's Hit reaction is shown only while it is still alive.
                        if(challengeCtrl._isLiveingEnemy)
                        {
                            challengeObjectsCtrl.AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId.Hit, _statusEnemy, _statusItto);
                        }
                        // If this hit took the wolf to 0, step 2 is skipped and step 3 plays the
                        // knock-down.
                        if(_statusEnemy.HP <= 0)// 敵は死んでいるからもうステータスの編集は必要ない
                        {
                            numberOfCut = 3;
                            return;
                        }
                    }
                    else if(_statusItto.actionType == ChallengeCtrl.IttoActionType.AttackSpecial && _statusItto.lastHP - _statusItto.selfDamage <= 0)
                    {
                        // A special whose self damage alone empties the player's HP skips the
                        // wolf's reaction. Example: PlayerHP 2 and a special into a Counter give 2
                        // - 2 = 0.
                        numberOfCut = 3;
                        return;
                    }
                }
                else
                {
                    // Wolf-first order: the wolf's action is shown, but only while it is alive.
                    numberOfCut = 2;
                    if(challengeCtrl._isLiveingEnemy){
                        challengeObjectsCtrl.AnimateEnemyBattle(_statusEnemy, _statusItto);
                    }
                    //--- 攻撃が命中する
                    if( (_statusItto.actionType == ChallengeCtrl.IttoActionType.Guard && isEnemyAttackType && _statusEnemy.isSuccess) == false
                            &&  _statusItto.damage != 0)
                    {
                        // The player's Hit is shown whenever damage was taken, unless the player
                        // guarded a successful wolf attack; in that case step 2 shows the guard,
                        // even though Rush still deals 2 and Bite 1 through a guard.
                        challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.Hit, _statusItto, _statusEnemy);
                
                        // A fatal bite during a special sends the sequence straight to step 3, as
                        // does any other fatal hit below. Example: PlayerHP 2 and Bite damage 2
                        // give 0.
                        if(_statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Bite && _statusItto.actionType == ChallengeCtrl.IttoActionType.AttackSpecial)
                        {
                            if(_statusItto.lastHP - _statusItto.damage <= 0)
                            {
                                numberOfCut = 3;
                                return;
                            }
                        }
                        else if(_statusItto.lastHP - _statusItto.damage <= 0)
                        {
                            // Fatal hit: the player's own action is not shown, and step 3 handles
                            // the defeat.
                            numberOfCut = 3;
                            return;
                        }
                    }
                }
            }
            else if(numberOfCut == 2)
            {
                // Step 2 of the player-first order: the wolf's reaction, followed by the outcome
                // of the exchange.
                if(isEnemyCounterAvoided)
                {
                    if(challengeCtrl._isLiveingEnemy){
                        challengeObjectsCtrl.AnimateEnemyBattle(_statusEnemy, _statusItto);
                    }
                    //--- まとめ
                    if(isIttoAttackType && _statusItto.isSuccess && _statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Guard)         { // ガードされる
                        if(challengeCtrl._isLiveingEnemy){
                            // A successful attack into a guarding wolf shows the guard; damage 1
                            // or 2 was already applied by BattleWolf.
                            challengeObjectsCtrl.AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId.Guard, _statusEnemy, _statusItto);
                        }
                    }else if(_statusItto.actionType == ChallengeCtrl.IttoActionType.AttackSpecial && _statusItto.isSuccess && _statusEnemy.actionType == ChallengeCtrl.EnemyActionType.Avoid){ // アニメーションがすれちがう
                        // A successful special meets an avoiding wolf, whose avoid was marked as
                        // failed, so the wolf is shown being hit for 4.
                        challengeObjectsCtrl.AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId.Hit, _statusEnemy, _statusItto);
                    }else if(_statusItto.damage != 0){ // 攻撃アニメーション
                        // Otherwise, if the player took damage (for example 3 from a light attack
                        // into a Counter), the player's Hit is shown.
                        challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.Hit, _statusItto, _statusEnemy);
                    }
                    numberOfCut = 3;
                    return;
                }

                //--- 噛みつきに必殺技で倒れた場合は何もしない
                if(   _statusEnemy.actionType != ChallengeCtrl.EnemyActionType.Bite
                        || _statusItto.actionType != ChallengeCtrl.IttoActionType.AttackSpecial
                        || _statusItto.lastHP - _statusItto.damage > 0)
                {
                    // Step 2 of the wolf-first order: the player's action plays unless a bite
                    // already proved fatal to a player using the special, and then either the
                    // player's guard or the wolf's Hit is shown.
                    challengeObjectsCtrl.AnimateIttoBattle(_statusItto, _statusEnemy);
                    // Same guard condition as in step 1, so the guard animation replaces the Hit
                    // skipped there.
                    if(_statusItto.actionType == ChallengeCtrl.IttoActionType.Guard && isEnemyAttackType && _statusEnemy.isSuccess)
                    {
                        // 敵の攻撃をガードする
                        challengeObjectsCtrl.AnimateIttoGeneral(ChallengePlayerCtrl.ActionId.Guard, _statusItto, _statusEnemy);
                    }
                    else if(_statusEnemy.damage != 0 && challengeCtrl._isLiveingEnemy)
                    {
                        // アニメーション
                        challengeObjectsCtrl.AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId.Hit, _statusEnemy, _statusItto);
                    }
                    // Both orders end step 2 by moving to step 3.
                    numberOfCut = 3;
                    return;
                }
            }
            else if(numberOfCut == 3){
                //--- プレイヤーがやられたときの処理
                if(_statusItto.HP <= 0){
                    // On defeat the shared controller leaves standby, raises its exception flag
                    // and moves to the next enemy action for the retry; a surviving player gets
                    // the cards shown again for the next turn.
                    challengeCtrl.ReleaseStandby();
                    challengeCtrl._isException = true;

                    // もう一回挑戦のために敵の行動を進める
                    challengeCtrl.SetNextEnemyActionType();
                }else{
                    // プレイヤーが倒されていないときはカードを表示させる
                    challengeCtrl.ShowCard();
                }
                // モンスターが死んだときの処理
                if(0 < _statusEnemy.lastHP && _statusEnemy.HP<= 0 )
                {
                    // Knock-down plays only on the turn the wolf's HP reaches 0, using lastHP as
                    // in the penguin fight, and marks the enemy as dead for later animation
                    // checks.
                    challengeObjectsCtrl.AnimateEnemyGeneral(ChallengeMonsterCtrl.ActionId.KnockDown, null, null);
                    challengeCtrl._isLiveingEnemy = false;
                }
                // Sequence finished; Update stays idle until the next BattleWolf call.
                numberOfCut = 0;
                return;
            }
        }

        /// <summary>
        /// True only after every one of the seven wolf card types has been played since the last
        /// Init.
        /// </summary>
        public bool IsUseAllAction()
        {
            return useActionCheck.IsUseAllAction();
        }

        public int GetIttoHP()
        {
            // Returns the HP on the last turn's status, not PlayerHP. In the spider fight this can
            // be 0 after a spider attack while PlayerHP is unchanged, and it needs at least one
            // finished Battle* call because the status is null before that.
            return _statusItto.HP;
        }
    }
}
