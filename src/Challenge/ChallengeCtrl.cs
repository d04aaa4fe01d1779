/*
 * Runs three challenge battles as a StageCtrl subclass: a scripted spider fight (Stage_1_3, also
 * the default for any other stage id), a rock-paper-scissors fight against a penguin (Stage_2_3),
 * and a card-driven wolf fight (Stage_3_3). CreateKotonoha builds the block palette for the
 * current stage and level, and InitGame resets both the battle and the per-run state. RunOneStep
 * then turns each program step into ActionsPattern battle calls or a condition result. Every step
 * sets the inherited isWait flag. ReleaseStandby timers, the Coroutine helper, or the UI callbacks
 * AcceptJanken, AcceptLeaf, BattleTatakabu and ShowCard clear it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRIRIX.ProgLink.Common;
using TELRIRIX.ProgLink.ProgramForm;

namespace TELRIRIX.ProgLink.Challenge
{
    public class ChallengeCtrl : StageCtrl
    {
        /// <summary>
        /// Hand the player last picked through AcceptJanken. It starts at None (-1), and InitGame
        /// does not reset it, so it can carry over into a restarted run.
        /// </summary>
        private JankenType _selectJankenType = JankenType.None;
        public JankenType SelectJankenType
        {
            get
            {
                return _selectJankenType;
            }
            set
            {
                _selectJankenType = value;
            }
        }

        /// <summary>
        /// This class writes the result only as None in InitGame for Stage_2_3. Otherwise it only
        /// reads it, for IfJankenWin, IfJankenLose and IfJankenDraw. Any real round result has to
        /// arrive through this setter.
        /// </summary>
        public ActionsPattern.BattleStatusType JankenResult
        {
            get
            {
                return _jankenResult;
            }
            set
            {
                _jankenResult = value;
            }
        }

        [Header("チャレンジ用パラメータ")]
        public ChallengeObjectsCtrl challengeObjectsCtrl;
        public ChallengeUICtrl challengeUICtrl;

        /// <summary>
        /// Number of cards accepted from ActionsPattern by AcceptLeaf. Stage_3_3 compares it with
        /// IfCard1..7, and the next attack or defence order spends it. InitGame and each of those
        /// orders reset it to 0.
        /// </summary>
        private int _leafCount = 0;
        /// <summary>
        /// Spider position read by the IfVsSpider_* conditions and by FuncMain. This class writes
        /// it only in InitGame, where it becomes None for Stage_1_3.
        /// </summary>
        public SpiderPosType _spiderPosType;
        /// <summary>
        /// Enemy move for the current turn. SetNextEnemyActionType chooses it, or a red-penguin
        /// branch forces it to Rush. Every BattleSpider, BattlePenguin and BattleWolf call receives
        /// it together with its display name.
        /// </summary>
        private EnemyActionType _enemyActionType;
        private ActionsPattern.BattleStatusType _jankenResult;
        /// <summary>
        /// Most recent delayed action started by DoJanken or BattleTatakabu. InitGame stops it so
        /// the callback cannot clear isWait or hide the balloon during a new run. Only the latest
        /// coroutine is held here.
        /// </summary>
        private Coroutine _coroutine;
        [SerializeField]
        private AudioClip clipError;
        /// <summary>
        /// Step last passed to RunOneStep. AcceptJanken and BattleTatakabu reuse its kotonohaId, so
        /// RunOneStep must have run at least once before either callback arrives.
        /// </summary>
        private StepData _stepData;

        /// <summary>
        /// Only Stage_3_3 reads it. When false, SetNextEnemyActionType replaces the wolf's scripted
        /// move with AlreadyDown.
        /// </summary>
        [HideInInspector]
        public bool _isLiveingEnemy = true;

        /// <summary>
        /// Gate for opening the choice panels. DecideDo and the non-red ShowJankenCard branch set
        /// it to false while unspent cards remain, and the panel then stays closed. ShowCard opens
        /// the card panel for that case and sets the flag back to true.
        /// </summary>
        private bool isAction = true;
        
        /// <summary>
        /// 蜘蛛の位置の種類
        /// </summary>
        public enum SpiderPosType
        {
            /// <summary>
            /// FuncMain only requests the move onto the rock while the position is None.
            /// </summary>
            None = 0, OnRock, OnRedWeb, OnBlueWeb, OnItto
        }
        
        /// <summary>
        /// ジャンケンの種類
        /// </summary>
        public enum JankenType
        {
            /// <summary>
            /// The values are not consecutive, so a JankenType cannot serve as an index or loop
            /// counter. None is -1, below every real hand.
            /// </summary>
            None = -1, Goo = 0, Cho = 2, Paa = 5
        }

        public enum EnemyActionType
        {
            /// <summary>
            /// GetEnemyActionName gives display names. JankenGoo, JankenCho, JankenPaa and the
            /// Penguin* members have no case there and get an empty name.
            /// </summary>
            None = 0, Howl, Claw, Guard, Counter, Rush, Bite, Avoid,
            JankenGoo, JankenCho, JankenPaa, PenguinAttack, PenguinDefense, PenguinHammerVsHammer,
            SpiderSleep, SpiderAttack, AlreadyDown,
            Spider_MoveFromNoneToRock, Spider_MoveFromRockToRedWeb, Spider_MoveFromRedWebToRock, Spider_MoveFromRockToBlueWeb, Spider_MoveFromRedWebToBlueWeb, Spider_MoveFromRedWebToNone, Spider_MoveFromBlueWebToRock
        }

        public enum IttoActionType
        {
            None = 0, AttackSpecial, AttackLight, Charge, AttackHard, Guard, Counter, Avoid, PutHand, AttackHammer, GuardHelmet, HammerVsHammer, VsSpider_Wait, VsSpider_AttackRedWeb, VsSpider_AttackBlueWeb, VsPenguin_Avoid
        }

        /// <summary>
        /// Resets the battle for a fresh run. Pending timers are cancelled first, then
        /// ActionsPattern and the scene objects are reinitialised. After that the stage-specific
        /// fields and the opening message are set, and the control panel is unlocked last.
        /// </summary>
        protected override void InitGame(bool isInitialize = true)
        {
            // A pending coroutine from the previous run would otherwise call its action later and
            // clear isWait or change the balloon during the new run.
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
            }
            // CancelInvoke matches the method by its name string, so it must stay identical to
            // ReleaseStandby's name. Without it, a half-second or one-second timer left from the
            // last run would release the first wait of the new run early.
            CancelInvoke("ReleaseStandby");
            isWait = false;

            stepDataIndex = 0;
            // ActionsPattern.Init must run before PlayerHP and EnemyHP are read, because the scene
            // objects get their starting HP from those values.
            GetComponent<ActionsPattern>().Init();
            int playerHp = GetComponent<ActionsPattern>().PlayerHP;
            int enemyHp = GetComponent<ActionsPattern>().EnemyHP;
            challengeObjectsCtrl.Init(playerHp, enemyHp);
            challengeUICtrl.Init();

            // Every stage id that is not listed falls into the Stage_1_3 branch. It is the only
            // branch that resets _spiderPosType, and only Stage_2_3 resets _jankenResult.
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_3:
                default:
                    _currentActionIndex = 0;
                    _enemyActionType = EnemyActionType.None;
                    _spiderPosType = SpiderPosType.None;
                    // 砂
                    challengeUICtrl.SetLinkleUIMessage(LinkleUICtrl.MessageType.Sand_Challenge_Normal);
                    break;

                case StageIdManager.StageIdEnum.Stage_2_3:
                    _currentActionIndex = 0;
                    _enemyActionType = EnemyActionType.None;
                    _jankenResult = ActionsPattern.BattleStatusType.None;
                    // 雪原
                    challengeUICtrl.SetLinkleUIMessage(LinkleUICtrl.MessageType.Winter_Challenge_Normal);
                    break;

                case StageIdManager.StageIdEnum.Stage_3_3:
                    _currentActionIndex = 0;
                    _enemyActionType = EnemyActionType.None;
                    // 緑
                    challengeUICtrl.SetLinkleUIMessage(LinkleUICtrl.MessageType.Green_Challenge_Normal);
                    break;
            }

            // Unlocked here so the player can edit or start the program again after a reset.
            stageUIBaseCtrl.LockControlPanel(false);

            isAction = true;
            _leafCount = 0;
            isWait = false;
        }

        /// <summary>
        /// Maps the battle status from ActionsPattern onto the stage state. IttoWin gives Success;
        /// IttoLose and Draw both give the Feild member; any other status keeps the stage Running.
        /// </summary>
        protected override StageProgress GetStageProgress()
        {
            ActionsPattern.BattleStatusType battleStatusType = GetComponent<ActionsPattern>().GetBattleStatusType();

            StageProgress stageProgress;
            switch (battleStatusType)
            {
                case ActionsPattern.BattleStatusType.IttoWin:
                    stageProgress = StageProgress.Success;
                    break;

                case ActionsPattern.BattleStatusType.IttoLose:
                case ActionsPattern.BattleStatusType.Draw:
                    stageProgress = StageProgress.Feild;
                    break;

                default:
                    stageProgress = StageProgress.Running;
                    break;
            }

            return stageProgress;
        }

        /// <summary>
        /// Builds the palette the player programs with, in fixed order: the stage's orders, then
        /// one If block, one Loop block and one Function block. Each of the last three is added
        /// only when the stage and level provide it. Its unlock flag starts from whether the whole
        /// game is completed. When save data exists for this stage and level, the saved program is
        /// loaded against this palette; otherwise the palette is installed fresh.
        /// </summary>
        protected override void CreateKotonoha()
        {
            // Default unlock state for the If, Loop and Function blocks; branches below override
            // it with true where a stage always offers the block.
            bool isGameCompleted = StageIdManager.IsGameCompleted();
            // 命令
            List<KotonohaInfo> kotonohaInfos = new List<KotonohaInfo>();
            switch(StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_3:
                default:
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.VsSpider_Wait, null, true));
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.VsSpider_AttackRedWeb, null, true));
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.VsSpider_AttackBlueWeb, null, true));
                    break;

                case StageIdManager.StageIdEnum.Stage_2_3:
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.ShowJankenCard, null, true));
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.DoJanken, null, true));
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.AttackHammer, null, true));
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.WearHelmet, null, true));
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.Avoid, null, true));
                    break;

                case StageIdManager.StageIdEnum.Stage_3_3:
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.SoftAttack, null, true));
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.Charge, null, true));
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.HardAttack, null, true));
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.Deathblow, null, true));
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.Defense, null, true));
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.Avoid, null, true));
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.Counter, null, true));
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.DecideDo, null, true));
                    break;
            }

            // if
            bool isUnlockedIf = isGameCompleted;
            List<ConditionsInfo> ifInfos = new List<ConditionsInfo>();
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_3:
                default:
                    // Stage_1_3 at Special level unlocks the three spider-position conditions
                    // outright. At any level other than Normal, Addition or Special, the same
                    // conditions are unlocked only once the game is completed. At Normal or
                    // Addition the list stays empty, so no If block is added.
                    if (StageIdManager.NowStageLevel == StageIdManager.StageLevelEnum.Special)
                    {
                        isUnlockedIf = true;
                        ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfVsSpider_OnRock));
                        ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfVsSpider_OnRedWeb));
                        ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfVsSpider_OnBlueWeb));
                    }
                    else if (StageIdManager.NowStageLevel != StageIdManager.StageLevelEnum.Normal &&
                        StageIdManager.NowStageLevel != StageIdManager.StageLevelEnum.Addition)
                    {
                        isUnlockedIf = isGameCompleted;
                        ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfVsSpider_OnRock));
                        ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfVsSpider_OnRedWeb));
                        ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfVsSpider_OnBlueWeb));
                    }
                    break;

                case StageIdManager.StageIdEnum.Stage_2_3:
                    isUnlockedIf = true;
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfJankenWin));
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfJankenLose));
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFineEnemy));
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfVsPenguin_ColorBlue));
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfVsPenguin_ColorRed));
                    break;

                case StageIdManager.StageIdEnum.Stage_3_3:
                    isUnlockedIf = true;
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfCard1));
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfCard2));
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfCard3));
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfCard4));
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfCard5));
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfCard6));
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfCard7));
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFineEnemy));
                    ifInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFineItto));
                    break;
            }
            // An empty condition list means the If block is left out entirely, rather than shown
            // with nothing to pick.
            if (0 < ifInfos.Count) 
            {
                kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.If, KotonohaIdManager.KotonohaId.None, ifInfos, isUnlockedIf));
            }

            // loop
            bool isUnlockedLoop = isGameCompleted;
            List<ConditionsInfo> loopInfos = new List<ConditionsInfo>();
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_3:
                default:
                    // Same level pattern as the If block: no loop at Normal or Addition, an
                    // unlocked loop at Special, and otherwise a loop gated on completion.
                    // Stage_2_3 repeats it, while Stage_3_3 always offers an unlocked loop.
                    switch (StageIdManager.NowStageLevel)
                    {
                        case StageIdManager.StageLevelEnum.Normal:
                        case StageIdManager.StageLevelEnum.Addition:
                            break;

                        case StageIdManager.StageLevelEnum.Special:
                            isUnlockedLoop = true;
                            loopInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopDeadEnemy));
                            loopInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopDeadItto));
                            break;

                        default:
                            isUnlockedLoop = isGameCompleted;
                            loopInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopDeadEnemy));
                            loopInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopDeadItto));
                            break;
                    }
                    break;

                case StageIdManager.StageIdEnum.Stage_2_3:
                    switch (StageIdManager.NowStageLevel)
                    {
                        case StageIdManager.StageLevelEnum.Normal:
                        case StageIdManager.StageLevelEnum.Addition:
                            break;

                        case StageIdManager.StageLevelEnum.Special:
                            isUnlockedLoop = true;
                            loopInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopDeadEnemy));
                            loopInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopDeadItto));
                            break;

                        default:
                            isUnlockedLoop = isGameCompleted;
                            loopInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopDeadEnemy));
                            loopInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopDeadItto));
                            break;
                    }
                    break;

                case StageIdManager.StageIdEnum.Stage_3_3:
                    isUnlockedLoop = true;
                    loopInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopDeadEnemy));
                    loopInfos.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopDeadItto));
                    break;
            }
            if (0 < loopInfos.Count) 
            {
                kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Loop, KotonohaIdManager.KotonohaId.None, loopInfos, isUnlockedLoop));
            }

            // 関数
            bool isUnlockedFunction = isGameCompleted;
            // Function blocks: none in Stage_1_3 or the default. FuncDoJanken appears in Stage_2_3
            // except at Normal and Addition, and FuncFight is always unlocked in Stage_3_3.
            // Example: Stage_2_3 at Special adds one unlocked FuncDoJanken block.
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_3:
                default:
                    isUnlockedFunction = isGameCompleted;
                    break;

                case StageIdManager.StageIdEnum.Stage_2_3:
                    switch (StageIdManager.NowStageLevel)
                    {
                        case StageIdManager.StageLevelEnum.Normal:
                        case StageIdManager.StageLevelEnum.Addition:
                            break;

                        case StageIdManager.StageLevelEnum.Special:
                            isUnlockedFunction = true;
                            kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Function, KotonohaIdManager.KotonohaId.FuncDoJanken, null, isUnlockedFunction));
                            break;

                        default:
                            isUnlockedFunction = isGameCompleted;
                            kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Function, KotonohaIdManager.KotonohaId.FuncDoJanken, null, isUnlockedFunction));
                            break;
                    }
                    break;

                case StageIdManager.StageIdEnum.Stage_3_3:
                    isUnlockedFunction = true;
                    kotonohaInfos.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Function, KotonohaIdManager.KotonohaId.FuncFight, null, isUnlockedFunction));
                    break;
            }

            // コトノハデータがあれば取得
            if (SaveDataManager.ExistKotonohaData(StageIdManager.NowStageId, StageIdManager.NowStageLevel))
            {
                // The unlock flags are passed along with the palette, so a saved program is
                // restored under the current unlock state.
                stageUIBaseCtrl.LoadKotonoha(StageIdManager.NowStageId, StageIdManager.NowStageLevel, isUnlockedIf, isUnlockedLoop, isUnlockedFunction, kotonohaInfos);
            }
            else
            {
                stageUIBaseCtrl.SetProgramStepList(kotonohaInfos);
            }
        }

        /// <summary>
        /// Executes one program step for the current stage and returns the value of a condition
        /// block. Order steps and unknown ids return false. Every branch sets isWait and decides
        /// how it is released: by a timer on ReleaseStandby, by a coroutine, or by a UI callback
        /// after the player chooses. Branches that never set it, such as the Stage_3_3 attack
        /// orders and FuncMain, let the next step run at once.
        /// </summary>
        protected override bool RunOneStep(StepData stepData)
        {
            // Cleared first so that a branch which never sets it lets the next step run
            // immediately.
            isWait = false;
            bool conditionValue = false;

            _stepData = stepData;
            ActionsPattern actionsPattern = GetComponent<ActionsPattern>();

            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_3:
                default:
                    // 蜘蛛戦闘
                    switch (stepData.kotonohaId)
                    {
                        case KotonohaIdManager.KotonohaId.VsSpider_Wait:
                        case KotonohaIdManager.KotonohaId.VsSpider_AttackRedWeb:
                        case KotonohaIdManager.KotonohaId.VsSpider_AttackBlueWeb:
                            // Each spider order first moves the scripted sequence on by one and
                            // then resolves the player's order against that move.
                            SetNextEnemyActionType();
                            isAction = true;
                            actionsPattern.BattleSpider(stepData.kotonohaId, _enemyActionType, GetEnemyActionName(_enemyActionType));
                            isWait = true;
                            // Invoke looks up ReleaseStandby by its name string; renaming the
                            // method silently breaks every such timer.
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfVsSpider_OnRock:
                            conditionValue = _spiderPosType == SpiderPosType.OnRock;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfVsSpider_OnRedWeb:
                            conditionValue = _spiderPosType == SpiderPosType.OnRedWeb;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfVsSpider_OnBlueWeb:
                            conditionValue = _spiderPosType == SpiderPosType.OnBlueWeb;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.LoopDeadEnemy:
                            // True while the enemy's HP is not 0 and false once it reaches 0. The
                            // Loop block decides what that value means for repeating.
                            conditionValue = challengeObjectsCtrl.EnemyHP != 0;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.LoopDeadItto:
                            conditionValue = challengeObjectsCtrl.IttoHP != 0;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.FuncMain:
                            // Only the entry of the main function does anything here: if the
                            // spider has no position yet, the move onto the rock is played. No
                            // wait is set, so execution continues at once.
                            if (_spiderPosType == SpiderPosType.None)
                            {
                                actionsPattern.BattleSpider(stepData.kotonohaId, EnemyActionType.Spider_MoveFromNoneToRock, GetEnemyActionName(EnemyActionType.Spider_MoveFromNoneToRock));
                            }
                            break;


                        default:
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;
                    }
                    break;

                case StageIdManager.StageIdEnum.Stage_2_3:
                    // ジャンケン
                    challengeUICtrl.HideJankenResult();
                    challengeObjectsCtrl.tataKabuItemsCtrl.Init();
                    switch (stepData.kotonohaId)
                    {
                        case KotonohaIdManager.KotonohaId.ShowJankenCard:
                            // A red penguin skips the hand entirely and rushes, with TimeOver
                            // standing in for the player's button choice. Every order below checks
                            // this same case first, except Avoid.
                            if (challengeObjectsCtrl.PenguinColor == PenguinRootCtrl.PenguinColorType.Red)
                            {
                                isAction = true;
                                _enemyActionType = EnemyActionType.Rush;
                                actionsPattern.BattlePenguin(KotonohaIdManager.KotonohaId.None, _enemyActionType, GetEnemyActionName(_enemyActionType), PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver);
                                isWait = true;

                            }
                            else
                            {
                                // Cards still counted from an earlier choice cost the player this
                                // turn. The penguin acts with a TimeOver response, and isAction is
                                // set to false so the panel is not opened below.
                                if (_leafCount != 0)
                                {
                                    isAction = false;
                                    actionsPattern.BattlePenguin(KotonohaIdManager.KotonohaId.None, _enemyActionType, GetEnemyActionName(_enemyActionType), PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver);
                                }

                                // The previous panel is closed before a new hand is drawn and the
                                // select panel slides in again.
                                if (isAction)
                                {
                                    if (challengeUICtrl.IsShowJankenPanel())
                                    {
                                        challengeUICtrl.CloseJankenPanel();
                                    }
                                    // The penguin's hand is drawn before the panel opens; a hand
                                    // has no action name, so the player picks without knowing it.
                                    SetNextEnemyActionType();
                                    challengeUICtrl.SetTextNextEnemyAction(GetEnemyActionName(_enemyActionType));
                                    challengeUICtrl.SlideInSelectJankenPanel();
                                }
                                isWait = true;
                                Invoke("ReleaseStandby", 1f);
                            }
                            break;

                        case KotonohaIdManager.KotonohaId.DoJanken:
                            if (challengeObjectsCtrl.PenguinColor == PenguinRootCtrl.PenguinColorType.Red)
                            {
                                isAction = true;
                                _enemyActionType = EnemyActionType.Rush;
                                actionsPattern.BattlePenguin(KotonohaIdManager.KotonohaId.None, _enemyActionType, GetEnemyActionName(_enemyActionType), PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver);
                                isWait = true;

                            }
                            else
                            {
                                // DoJanken only enables a panel that ShowJankenCard already
                                // opened. The wait then lasts until AcceptJanken schedules
                                // ReleaseStandby after the player picks.
                                isAction = true;
                                if (challengeUICtrl.IsShowJankenPanel())
                                {
                                    challengeUICtrl.SetInteractableJankenPanel(true);

                                    challengeObjectsCtrl.SetLinkleTurn(true);
                                    challengeUICtrl.ShowLinkleBalloon(true, "ジャンケンで<r=だ>出</r>す<r=て>手</r>を\n<r=えら>選</r>んでね！");
                                    isWait = true;
                                }
                                else
                                {
                                    challengeUICtrl.SetInteractableJankenPanel(false);

                                    challengeObjectsCtrl.SetLinkleTurn(true);
                                    challengeUICtrl.ShowLinkleBalloon(true, "ジャンケンカードが\n<r=ひょうじ>表示</r>されてないよ！");
                                    GetComponent<AudioSource>().PlayOneShot(clipError);
                                    isWait = true;
                                    // Without an open panel, the error balloon stays up for 2
                                    // seconds. The coroutine then hides it and clears isWait
                                    // itself, so no ReleaseStandby timer is involved.
                                    _coroutine = StartCoroutine(Coroutine(2f, () =>
                                    {
                                        challengeObjectsCtrl.SetLinkleTurn(false);
                                        challengeUICtrl.ShowLinkleBalloon(false, "", true);

                                        isWait = false;
                                    }));
                                }
                            }
                            break;

                        case KotonohaIdManager.KotonohaId.AttackHammer:
                            isAction = true;
                            challengeUICtrl.CloseJankenPanel();
                            if (challengeObjectsCtrl.PenguinColor == PenguinRootCtrl.PenguinColorType.Red)
                            {
                                _enemyActionType = EnemyActionType.Rush;
                                actionsPattern.BattlePenguin(KotonohaIdManager.KotonohaId.AttackHammer, _enemyActionType, GetEnemyActionName(_enemyActionType), PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver);
                            }
                            else
                            {
                                // For a non-red penguin the attack buttons slide in. The wait ends
                                // when BattleTatakabu resolves the press and clears isWait 0.5 s
                                // later.
                                challengeUICtrl.SlideInAtkDefButtonsPanel(PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Attack);

                                challengeObjectsCtrl.SetLinkleTurn(true);
                            }
                            isWait = true;
                            break;

                        case KotonohaIdManager.KotonohaId.WearHelmet:
                            isAction = true;
                            challengeUICtrl.CloseJankenPanel();
                            if (challengeObjectsCtrl.PenguinColor == PenguinRootCtrl.PenguinColorType.Red)
                            {
                                _enemyActionType = EnemyActionType.Rush;
                                actionsPattern.BattlePenguin(KotonohaIdManager.KotonohaId.WearHelmet, _enemyActionType, GetEnemyActionName(_enemyActionType), PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver);
                            }
                            else
                            {
                                challengeUICtrl.SlideInAtkDefButtonsPanel(PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.Defense);

                                challengeObjectsCtrl.SetLinkleTurn(true);
                            }
                            isWait = true;
                            break;

                        // Avoid does not check the penguin's colour. It resolves against whatever
                        // enemy move is current, so after a red-penguin order that move is Rush.
                        case KotonohaIdManager.KotonohaId.Avoid:
                            isAction = true;
                            challengeUICtrl.CloseJankenPanel();
                            actionsPattern.BattlePenguin(KotonohaIdManager.KotonohaId.Avoid, _enemyActionType, GetEnemyActionName(_enemyActionType), PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver);
                            isWait = true;
                            Invoke("ReleaseStandby", 1f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfJankenWin:
                            conditionValue = _jankenResult == ActionsPattern.BattleStatusType.IttoWin;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfJankenLose:
                            conditionValue = _jankenResult == ActionsPattern.BattleStatusType.IttoLose;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        // Handled here as well, although the palette built by CreateKotonoha lists
                        // only IfJankenWin and IfJankenLose.
                        case KotonohaIdManager.KotonohaId.IfJankenDraw:
                            conditionValue = _jankenResult == ActionsPattern.BattleStatusType.Draw;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        // Reads HP from ChallengeObjectsCtrl with a non-zero test; the Stage_3_3
                        // version of this condition reads ActionsPattern with a greater-than-zero
                        // test.
                        case KotonohaIdManager.KotonohaId.IfFineEnemy:
                            conditionValue = challengeObjectsCtrl.EnemyHP != 0;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfVsPenguin_ColorBlue:
                            conditionValue = challengeObjectsCtrl.PenguinColor == PenguinRootCtrl.PenguinColorType.Blue;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfVsPenguin_ColorRed:
                            conditionValue = challengeObjectsCtrl.PenguinColor == PenguinRootCtrl.PenguinColorType.Red;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.LoopDeadEnemy:
                            conditionValue = challengeObjectsCtrl.EnemyHP != 0;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.LoopDeadItto:
                            conditionValue = challengeObjectsCtrl.IttoHP != 0;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        default:
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;
                    }
                    break;

                case StageIdManager.StageIdEnum.Stage_3_3:
                    // たたかう
                    switch (stepData.kotonohaId)
                    {
                        case KotonohaIdManager.KotonohaId.SoftAttack:
                        case KotonohaIdManager.KotonohaId.Charge:
                        case KotonohaIdManager.KotonohaId.HardAttack:
                        case KotonohaIdManager.KotonohaId.Deathblow:
                        case KotonohaIdManager.KotonohaId.Defense:
                        case KotonohaIdManager.KotonohaId.Avoid:
                        case KotonohaIdManager.KotonohaId.Counter:
                            isAction = true;
                            // Cards must have been accepted for the chosen action to happen. With
                            // 0 cards the player sends None, the wolf sends EnemyActionType.None,
                            // and the literal 行動不能 is used as the enemy's name.
                            if (0 < _leafCount)
                            {
                                actionsPattern.BattleWolf(stepData.kotonohaId, KotonohaIdManager.GetRubyName(stepData.kotonohaId), _enemyActionType, GetEnemyActionName(_enemyActionType));
                            }
                            else
                            {
                                actionsPattern.BattleWolf(KotonohaIdManager.KotonohaId.None, KotonohaIdManager.GetRubyName(stepData.kotonohaId), EnemyActionType.None, "行動不能");
                            }
                            // Cards are spent by any one action, so a second attack order without
                            // a new DecideDo always takes the 0-card path.
                            _leafCount = 0;
                            break;

                        case KotonohaIdManager.KotonohaId.DecideDo:
                            isWait = true;
                            // Unspent cards mean the previous choice was never used. The wolf gets
                            // a free turn, and isAction becomes false so the card panel is not
                            // offered again here.
                            if (_leafCount != 0)
                            {
                                isAction = false;
                                actionsPattern.BattleWolf(KotonohaIdManager.KotonohaId.None, "行動ふのう", _enemyActionType, GetEnemyActionName(_enemyActionType));
                            }

                            // Normal path: the wolf's next move is shown before the card panel
                            // opens, so the player picks cards knowing it. AcceptLeaf ends the
                            // wait about one second after the pick.
                            if (isAction)
                            {
                                SetNextEnemyActionType();
                                challengeUICtrl.SetTextNextEnemyAction(GetEnemyActionName(_enemyActionType));
                                challengeUICtrl.SlideInCardPanel();

                                challengeObjectsCtrl.SetLinkleTurn(true);
                            }
                            break;

                        case KotonohaIdManager.KotonohaId.IfCard1:
                            // Exact match on the accepted count. Example: accepting 3 cards makes
                            // only IfCard3 true; all seven IfCard conditions are false when 0 or
                            // more than 7 cards were accepted.
                            conditionValue = _leafCount == 1;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfCard2:
                            conditionValue = _leafCount == 2;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfCard3:
                            conditionValue = _leafCount == 3;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfCard4:
                            conditionValue = _leafCount == 4;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfCard5:
                            conditionValue = _leafCount == 5;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfCard6:
                            conditionValue = _leafCount == 6;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfCard7:
                            conditionValue = _leafCount == 7;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfFineEnemy:
                            // Uses ActionsPattern's HP here, while the loop conditions below read
                            // the HP shown by ChallengeObjectsCtrl.
                            conditionValue = 0 < actionsPattern.EnemyHP;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.IfFineItto:
                            conditionValue = 0 < actionsPattern.PlayerHP;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.LoopDeadEnemy:
                            conditionValue = challengeObjectsCtrl.EnemyHP != 0;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        case KotonohaIdManager.KotonohaId.LoopDeadItto:
                            conditionValue = challengeObjectsCtrl.IttoHP != 0;
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;

                        default:
                            isWait = true;
                            Invoke("ReleaseStandby", 0.5f);
                            break;
                    }
                    break;
            }

            // Only condition branches ever assign conditionValue; every order step returns false.
            return conditionValue;
        }

        /// <summary>
        /// Public and called by name through Invoke; every timed wait in this class ends here.
        /// </summary>
        public void ReleaseStandby()
        {
            isWait = false;
        }

        /// <summary>
        /// Opens the card panel for the turn DecideDo skipped because of unspent cards, provided
        /// cards remain and the player's HP is not 0. isAction is set to true in every case, so the
        /// next DecideDo behaves normally.
        /// </summary>
        public void ShowCard()
        {
            if (!isAction)
            {
                if (_leafCount != 0 && GetComponent<ActionsPattern>().GetIttoHP() != 0)
                {
                    SetNextEnemyActionType();
                    challengeUICtrl.SetTextNextEnemyAction(GetEnemyActionName(_enemyActionType));
                    challengeUICtrl.SlideInCardPanel();

                    challengeObjectsCtrl.SetLinkleTurn(true);
                }
            }
            isAction = true;
        }

        /// <summary>
        /// Position in the scripted enemy sequence, shared by Stage_1_3 and Stage_3_3. It is reset
        /// to 0 in InitGame for every stage, so each run starts from the first scripted move.
        /// </summary>
        private int _currentActionIndex = 0;

        /// <summary>
        /// Chooses the enemy's next move. Stage_1_3 cycles through five scripted moves, Stage_3_3
        /// through seven, and Stage_2_3 draws a random hand. Callers read _enemyActionType right
        /// after this call to show or resolve the move.
        /// </summary>
        public void SetNextEnemyActionType()
        {
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_3:
                default:
                    switch (_currentActionIndex)
                    {
                        case 0:
                            _enemyActionType = EnemyActionType.Spider_MoveFromRockToBlueWeb;
                            break;

                        case 1:
                            _enemyActionType = EnemyActionType.Spider_MoveFromBlueWebToRock;
                            break;

                        case 2:
                            _enemyActionType = EnemyActionType.Spider_MoveFromRockToRedWeb;
                            break;

                        case 3:
                            _enemyActionType = EnemyActionType.Spider_MoveFromRedWebToBlueWeb;
                            break;

                        case 4:
                            _enemyActionType = EnemyActionType.SpiderAttack;
                            break;

                        default:
                            break;
                    }
                    // Wraps after the fifth move. Index 4 yields SpiderAttack and becomes 5, which
                    // resets to 0, so the next call yields Spider_MoveFromRockToBlueWeb again.
                    _currentActionIndex++;
                    if (4 < _currentActionIndex)
                    {
                        _currentActionIndex = 0;
                    }
                    break;

                case StageIdManager.StageIdEnum.Stage_2_3:
                    // Unity's integer Random.Range excludes the upper bound, so value is 0, 1 or 2
                    // and every hand case is reachable.
                    int value = Random.Range(0, 3);
                    switch (value)
                    {
                        case 0:
                            _enemyActionType = EnemyActionType.JankenGoo;
                            break;

                        case 1:
                            _enemyActionType = EnemyActionType.JankenCho;
                            break;

                        case 2:
                            _enemyActionType = EnemyActionType.JankenPaa;
                            break;
                    }
                    break;

                case StageIdManager.StageIdEnum.Stage_3_3:
                    switch (_currentActionIndex)
                    {
                        case 0:
                            _enemyActionType = EnemyActionType.Howl;
                            break;

                        case 1:
                            _enemyActionType = EnemyActionType.Claw;
                            break;

                        case 2:
                            _enemyActionType = EnemyActionType.Guard;
                            break;

                        case 3:
                            _enemyActionType = EnemyActionType.Counter;
                            break;

                        case 4:
                            _enemyActionType = EnemyActionType.Rush;
                            break;

                        case 5:
                            _enemyActionType = EnemyActionType.Bite;
                            break;

                        case 6:
                            _enemyActionType = EnemyActionType.Avoid;
                            break;
                    }
                    // Wraps after the seventh move: index 6 yields Avoid and becomes 7, which
                    // resets to 0 for Howl.
                    _currentActionIndex++;
                    if (6 < _currentActionIndex)
                    {
                        _currentActionIndex = 0;
                    }
                    // The index has already advanced, so the script keeps its place while the wolf
                    // is down and resumes with the following move afterwards.
                    if (!_isLiveingEnemy)
                    {
                        _enemyActionType = EnemyActionType.AlreadyDown;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the display name of an enemy move. None maps to the same unable-to-act text the
        /// cards path uses, and the three moves ending on the rock share one name. Any type without
        /// a case returns an empty string.
        /// </summary>
        public string GetEnemyActionName(EnemyActionType enemyActionType)
        {
            string enemyActionName = "";
            switch (enemyActionType)
            {
                case EnemyActionType.None:
                    enemyActionName = "<r=こうどうふのう>行動不能</r>";
                    break;

                case EnemyActionType.Claw:
                    enemyActionName = "ひっかく";
                    break;

                case EnemyActionType.Rush:
                    enemyActionName = "とっしん";
                    break;

                case EnemyActionType.Bite:
                    enemyActionName = "かみつく";
                    break;

                case EnemyActionType.Howl:
                    enemyActionName = "とおぼえ";
                    break;

                case EnemyActionType.Guard:
                    enemyActionName = "ぼうぎょ";
                    break;

                case EnemyActionType.Avoid:
                    enemyActionName = "かいひ";
                    break;

                case EnemyActionType.Counter:
                    enemyActionName = "カウンター";
                    break;

                case EnemyActionType.SpiderAttack:
                    enemyActionName = "こうげき";
                    break;

                case EnemyActionType.SpiderSleep:
                    enemyActionName = "ねる";
                    break;

                case EnemyActionType.AlreadyDown:
                    enemyActionName = "ダウン<r=ちゅう>中</r>";
                    break;

                case EnemyActionType.Spider_MoveFromNoneToRock:
                case EnemyActionType.Spider_MoveFromRedWebToRock:
                case EnemyActionType.Spider_MoveFromBlueWebToRock:
                    enemyActionName = "<r=いわ>岩</r>にかくれる";
                    break;

                case EnemyActionType.Spider_MoveFromRockToRedWeb:
                    enemyActionName = "<r=あか>赤</r>クモノスへ";
                    break;

                case EnemyActionType.Spider_MoveFromRockToBlueWeb:
                case EnemyActionType.Spider_MoveFromRedWebToBlueWeb:
                    enemyActionName = "<r=あお>青</r>クモノスへ";
                    break;

                case EnemyActionType.Spider_MoveFromRedWebToNone:
                    enemyActionName = "にげる";
                    break;
            }

            return enemyActionName;
        }

        /// <summary>
        /// Called once the player confirms cards. It copies ActionsPattern's count into _leafCount
        /// and ends the DecideDo wait after one second.
        /// </summary>
        public void AcceptLeaf()
        {
            ActionsPattern actionsPattern = GetComponent<ActionsPattern>();
            _leafCount = actionsPattern.LeafCount;
            // Zeroing the source makes each selection start from 0, so one pick cannot be counted
            // twice.
            actionsPattern.LeafCount = 0;
            challengeObjectsCtrl.SetLinkleTurn(false);
            Invoke("ReleaseStandby", 1f);
        }

        /// <param name="jankenType"></param>
        public void AcceptJanken(JankenType jankenType)
        {
            // Stores the hand before BattlePenguin runs, so any code reading SelectJankenType
            // during that call sees the new pick. The round uses the kotonohaId of the step that
            // opened the wait and the move drawn by ShowJankenCard.
            _selectJankenType = jankenType;
            GetComponent<ActionsPattern>().BattlePenguin(_stepData.kotonohaId, _enemyActionType, GetEnemyActionName(_enemyActionType), PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType.TimeOver);
            challengeObjectsCtrl.SetLinkleTurn(false);
            Invoke("ReleaseStandby", 1f);
        }

        /// <summary>
        /// Shows the stage result. The success or failure message for the stage is followed by the
        /// player and enemy animations and, on success in the first two stages, the treasure chest.
        /// Finally the result screen opens after a delay.
        /// </summary>
        protected override void PlayResultAnimation(bool isStageSucceeded)
        {
            string stageName = StageIdManager.GetStageName(StageIdManager.NowStageId);

            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_3:
                default:
                    // 砂
                    challengeUICtrl.SetLinkleUIMessage(isStageSucceeded ? LinkleUICtrl.MessageType.Sand_Collect_Normal : LinkleUICtrl.MessageType.Sand_Collect_Special);
                    break;

                case StageIdManager.StageIdEnum.Stage_2_3:
                    // 雪原
                    challengeUICtrl.SetLinkleUIMessage(isStageSucceeded ? LinkleUICtrl.MessageType.Winter_Collect_Normal : LinkleUICtrl.MessageType.Winter_Collect_Special);
                    break;

                case StageIdManager.StageIdEnum.Stage_3_3:
                    // 緑
                    challengeUICtrl.SetLinkleUIMessage(isStageSucceeded ? LinkleUICtrl.MessageType.Green_Collect_Normal : LinkleUICtrl.MessageType.Green_Collect_Special);
                    break;
            }

            // The enemy escapes (its virus bursts out) only when its HP has reached 0. Otherwise
            // it plays its win.
            challengeObjectsCtrl.AnimateIttoGeneral(isStageSucceeded ? ChallengePlayerCtrl.ActionId.Success : ChallengePlayerCtrl.ActionId.Failure);
            challengeObjectsCtrl.AnimateEnemyGeneral(0 < challengeObjectsCtrl.EnemyHP ? ChallengeMonsterCtrl.ActionId.Win : ChallengeMonsterCtrl.ActionId.Escape);

            if (isStageSucceeded)
            {
                // Compares the stage ids directly, so a stage id that only reaches the Stage_1_3
                // branch through default gets the sand message but no chest.
                if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_1_3 ||
                    StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_2_3)
                {
                    challengeObjectsCtrl.ShowTreasureChest(true);
                }
            }
            float startMarginTime = isStageSucceeded ? 7f : 4f;    // 開始までの待ち時間
            stageUIBaseCtrl.ShowResult(isStageSucceeded, stageName, startMarginTime);
        }

        /// <summary>
        /// Called when the player presses an attack or defence button. After 0.5 s it resolves the
        /// penguin round with that button and clears isWait, which ends the AttackHammer or
        /// WearHelmet wait.
        /// </summary>
        public void BattleTatakabu(PanelAttackDefenseButtonsCtrl.TapAtkDefButtonType tapAtkDefButtonType)
        {
            _coroutine = StartCoroutine(Coroutine(0.5f, () =>
            {
                challengeObjectsCtrl.SetLinkleTurn(false);
                GetComponent<ActionsPattern>().BattlePenguin(_stepData.kotonohaId, _enemyActionType, GetEnemyActionName(_enemyActionType), tapAtkDefButtonType);
                isWait = false;
            }));
        }

        /// <summary>
        /// Runs action once after waitTime seconds of WaitForSeconds, which follows Unity's scaled
        /// time; pausing time scale also delays the action.
        /// </summary>
        private IEnumerator Coroutine(float waitTime, System.Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }

        /// <summary>
        /// 基本モード、編集モードの変更時処理
        /// </summary>
        /// <param name="actionMode">アクションモード</param>
        protected override void OnActionMode(StageCtrl.ActionMode actionMode)
        {

        }

        protected override void InitSub()
        {

        }

        /// <summary>
        /// プログラム実行完了時処理
        /// </summary>
        protected override void OnProgramExecutionComplete()
        {
            // Only Stage_2_3 with a red penguin does anything here; other stages and colours end
            // without an extra step.
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_2_3:
                    if (challengeObjectsCtrl.PenguinColor != PenguinRootCtrl.PenguinColorType.Red)
                    {
                        break;
                    }

                    // A synthetic AttackHammer order goes through RunOneStep. With the penguin
                    // still red, that path makes it rush once more after the player's program
                    // ends.
                    StepData stepData = new StepData(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.AttackHammer, 1, 0, null);
                    RunOneStep(stepData);
                    break;
            }
        }
    }
}
