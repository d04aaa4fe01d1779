/*
 * Runs a combine stage of a block-programming puzzle, in which a character picks up fruit, places
 * it on red or blue pedestals, polishes it and eats it. InitGame resets the run state.
 * CreateKotonoha builds the block palette for the current stage and level, in four groups: orders,
 * If, Loop and Function. RunOneStep then executes one block at a time and returns the truth of any
 * condition block. Condition blocks set isWait and clear it after half a second through a
 * coroutine. The fields countPolishFruit, itemData, _listRepeatCounter, isFirstPlay and
 * _isCombineStageSucceeded carry state between these calls, and PlayResultAnimation and InitSub
 * read or reset it at the end of a run and before the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TELRIRIX.ProgLink.ProgramForm;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Combine
{
    /// <summary>
    /// コンバイン用のステージコントローラ
    /// </summary>
    public class CombineCtrl : StageCtrl
    {
        /// <summary>
        /// Both controllers are used by nearly every method without a null check, so they must be
        /// assigned in the inspector before the stage starts.
        /// </summary>
        [Header("コンバイン用パラメータ")]
        public CombineObjectsCtrl combineObjectsCtrl;
        /// <summary>
        /// Receives the character message set by InitGame at reset and by PlayResultAnimation at
        /// the end of a run.
        /// </summary>
        public CombineUICtrl combineUICtrl;

        /// <summary>
        /// 選んだアイテムのデータ
        /// </summary>
        Vector2Int itemData;
        /// <summary>
        /// 果物をたべる前に磨いた回数
        /// </summary>
        int countPolishFruit;

        /// <summary>
        /// Handle of the latest wait timer started by ReleaseWaitFlag. Each new timer overwrites
        /// it, so only the most recent one can be stopped through this field.
        /// </summary>
        private Coroutine _coroutine;

        /// <summary>
        /// True until the first InitGame call finishes. It limits the control panel lock to the
        /// first start of this instance, so retries do not lock the panel again.
        /// </summary>
        private bool _isFirstStart = true;

        /// <summary>
        /// Counters for LoopFruitNumber blocks. x is the block's hashCode and y is the number of
        /// repetitions left. SetRepeatCounter reads and writes them, and InitGame empties them.
        /// </summary>
        private List<Vector2Int> _listRepeatCounter = new List<Vector2Int>();

        /// <summary>
        /// Gates InitSub. InitGame clears it. Either InitSub or PlayResultAnimation sets it, so
        /// fruits are saved at most once between two InitGame calls.
        /// </summary>
        private bool _isCombineStageSucceeded = false;

        /// <summary>
        /// True until RunOneStep executes a block. It is set true again by InitGame when
        /// isInitialize is true, and by PlayResultAnimation. InitSub saves the fruits only while it
        /// is still true.
        /// </summary>
        bool isFirstPlay = true;

        /// <summary>
        /// Resets the stage for a new run. The steps run in order: stop any pending timer, reset
        /// the step state, reinitialise the objects and UI, show the stage's normal message, and
        /// optionally lock the control panel.
        /// </summary>
        protected override void InitGame(bool isInitialize = true)
        {
            // Stops a half-second timer left over from the previous run. Without this, its
            // callback could clear isWait partway into the new run.
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
            }

            // Clears the pacing flag, the step index and the loop counters. Execution then starts
            // again from the first step, and no LoopFruitNumber count carries over from the
            // previous run.
            isWait = false;
            stepDataIndex = 0;
            _listRepeatCounter.Clear();

            // Passes isInitialize straight through, so the objects controller decides what a full
            // reset means. countPolishFruit is reset after it, because the held fruit may have
            // changed.
            combineObjectsCtrl.Init(isInitialize);
            countPolishFruit = 0;
            combineUICtrl.Init();

           // Picks the opening message for the stage. Any stage ID not listed falls back to the
           // Sand message.
           switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_2:
                    combineUICtrl.SetLinkleUIMessage(LinkleUICtrl.MessageType.Sand_Combine_Normal);
                    break;

                case StageIdManager.StageIdEnum.Stage_2_2:
                    combineUICtrl.SetLinkleUIMessage(LinkleUICtrl.MessageType.Winter_Combine_Normal);
                    break;

                case StageIdManager.StageIdEnum.Stage_3_2:
                    combineUICtrl.SetLinkleUIMessage(LinkleUICtrl.MessageType.Green_Combine_Normal);
                    break;

                default:
                    combineUICtrl.SetLinkleUIMessage(LinkleUICtrl.MessageType.Sand_Combine_Normal);
                    break;
            }

            // The control panel is locked only on the first start of a combine stage.
            // FinishOpeningAnimation unlocks it again when the opening ends.
            if (_isFirstStart)
            {
                // Stage IDs other than these three leave the panel unlocked, even on the first
                // start.
                switch (StageIdManager.NowStageId)
                {
                    case StageIdManager.StageIdEnum.Stage_1_2:
                    case StageIdManager.StageIdEnum.Stage_2_2:
                    case StageIdManager.StageIdEnum.Stage_3_2:
                        stageUIBaseCtrl.LockControlPanel(true);
                        break;
                }
            }

            // Cleared after the check, so every later InitGame call, such as a retry, skips the
            // lock.
            _isFirstStart = false;

            // isFirstPlay is reset only on a full initialise. A reset with isInitialize false
            // keeps the value RunOneStep left, which is false once any block has run.
            if (isInitialize)
            {
                isFirstPlay = true;
            }

            // Lets the next InitSub call save the fruit layout again.
            _isCombineStageSucceeded = false;
        }

        /// <summary>
        /// The stage's progress comes entirely from the objects controller.
        /// </summary>
        protected override StageProgress GetStageProgress()
        {
            return combineObjectsCtrl.GetStageProgress();
        }

        /// <summary>
        /// Builds the block palette in four groups, appended in this order: orders, then one If
        /// block, then one Loop block, then any Function blocks. If saved program data exists for
        /// this stage and level, the palette and the three enable flags go to LoadKotonoha.
        /// Otherwise the palette alone is set.
        /// </summary>
        protected override void CreateKotonoha()
        {
            // Completing the game is the default enable state for the generic pick-up block,
            // conditions, loops and functions. Special levels and some stages override it to true
            // below.
            bool isGameCompleted = StageIdManager.IsGameCompleted();
            List<KotonohaInfo> listKotonohaOrder = new List<KotonohaInfo>();
            // Used only by the generic PickUpFruit block in the stage 1_2 branch for levels other
            // than Normal, Addition and Special.
            bool isEatFruitEnable = isGameCompleted;

            // Stage 1_2 offers eight order blocks in Normal and Addition levels. Special adds the
            // generic PickUpFruit block first, for nine. Stage IDs not listed in this switch get
            // no order blocks.
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_2:
                    switch (StageIdManager.NowStageLevel)
                    {
                        case StageIdManager.StageLevelEnum.Normal:
                        case StageIdManager.StageLevelEnum.Addition:
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUpRedFruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUpBlueFruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUp1Fruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUp2Fruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUp3Fruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PutOnRedPedestal));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PutOnBluePedestal));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.EatFruit));
                            break;

                        case StageIdManager.StageLevelEnum.Special:
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUpFruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUpRedFruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUpBlueFruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUp1Fruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUp2Fruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUp3Fruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PutOnRedPedestal));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PutOnBluePedestal));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.EatFruit));
                            break;

                        default:
                            // For levels outside the three named ones, the generic pick-up block
                            // is present but enabled only after the game is completed.
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUpFruit, null, isEatFruitEnable));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUpRedFruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUpBlueFruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUp1Fruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUp2Fruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUp3Fruit));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PutOnRedPedestal));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PutOnBluePedestal));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.EatFruit));
                            break;
                    }

                    break;

                // Stage 2_2 has the same four order blocks at every level.
                case StageIdManager.StageIdEnum.Stage_2_2:
                    listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUpFruit));
                    listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PutOnRedPedestal));
                    listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PutOnBluePedestal));
                    listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.EatFruit));
                    break;

                // Stage 3_2 adds the three motion blocks and PolishFruit, which RunOneStep handles
                // as pure animations or as a polish counter.
                case StageIdManager.StageIdEnum.Stage_3_2:
                    listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PickUpFruit));
                    listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PutOnRedPedestal));
                    listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PutOnBluePedestal));
                    listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.UpSet));
                    listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.StepOn));
                    listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.Backflip));
                    listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.PolishFruit));
                    listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, KotonohaIdManager.KotonohaId.EatFruit));
                    break;
            }

            // Stage 1_2 Normal and Addition add no conditions, so that palette gets no If block at
            // all.
            bool enableConditionsBranch = isGameCompleted;
            List<ConditionsInfo> listKotonohaIf = new List<ConditionsInfo>();
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_2:
                    switch (StageIdManager.NowStageLevel)
                    {
                        case StageIdManager.StageLevelEnum.Normal:
                        case StageIdManager.StageLevelEnum.Addition:
                            break;

                        case StageIdManager.StageLevelEnum.Special:
                            // Special always enables the If block. The default level enables it
                            // only after completion.
                            listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruit1));
                            listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruit2));
                            listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruit3));
                            listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfHaveIttoFruits));
                            enableConditionsBranch = true;
                            break;

                        default:
                            listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruit1));
                            listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruit2));
                            listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruit3));
                            listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfHaveIttoFruits));
                            enableConditionsBranch = isGameCompleted;
                            break;
                    }

                    break;

                // Stage 2_2 offers ten conditions: two colours, numbers 1 to 7, and holding any
                // fruit. They are enabled at every level.
                case StageIdManager.StageIdEnum.Stage_2_2:
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruitRed));
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruitBlue));
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruit1));
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruit2));
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruit3));
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruit4));
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruit5));
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruit6));
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruit7));
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfHaveIttoFruits));
                    enableConditionsBranch = true;
                    break;

                case StageIdManager.StageIdEnum.Stage_3_2:
                    // Stage 3_2 uses the compound conditions that RunOneStep evaluates as colour
                    // OR number, or colour AND number.
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruitRedOr3));
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruitRedOr4));
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruitBlueAnd3));
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfFruitBlueAnd4));
                    listKotonohaIf.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.IfHaveIttoFruits));
                    enableConditionsBranch = true;
                    break;
            }

            // The If block has KotonohaId.None as its own ID and carries the condition list and
            // its enable flag. It is added only when there is at least one condition.
            if (listKotonohaIf.Count != 0)
            {
                listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.If, KotonohaIdManager.KotonohaId.None, listKotonohaIf, enableConditionsBranch));
            }

            // The Loop group follows the same pattern. Stage 1_2 and 2_2 have no loop block in
            // Normal and Addition, are always enabled in Special, and are enabled after completion
            // at other levels.
            bool enableConditionsRepeat = isGameCompleted;
            List<ConditionsInfo> listKotonohaLoop = new List<ConditionsInfo>();
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_2:
                    switch (StageIdManager.NowStageLevel)
                    {
                        case StageIdManager.StageLevelEnum.Normal:
                        case StageIdManager.StageLevelEnum.Addition:
                            break;

                        case StageIdManager.StageLevelEnum.Special:
                            enableConditionsRepeat = true;
                            listKotonohaLoop.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopEquipped));
                            listKotonohaLoop.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopOnFruit));
                            break;

                        default:
                            enableConditionsRepeat = isGameCompleted;
                            listKotonohaLoop.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopEquipped));
                            listKotonohaLoop.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopOnFruit));
                            break;
                    }

                    break;

                case StageIdManager.StageIdEnum.Stage_2_2:
                    switch (StageIdManager.NowStageLevel)
                    {
                        case StageIdManager.StageLevelEnum.Normal:
                        case StageIdManager.StageLevelEnum.Addition:
                            break;

                        case StageIdManager.StageLevelEnum.Special:
                            enableConditionsRepeat = true;
                            listKotonohaLoop.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopEquipped));
                            listKotonohaLoop.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopOnFruit));
                            break;

                        default:
                            enableConditionsRepeat = isGameCompleted;
                            listKotonohaLoop.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopEquipped));
                            listKotonohaLoop.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopOnFruit));
                            break;
                    }
                    break;

                // Only stage 3_2 offers LoopFruitNumber, whose repetition count comes from
                // SetRepeatCounter.
                case StageIdManager.StageIdEnum.Stage_3_2:
                    enableConditionsRepeat = true;
                    listKotonohaLoop.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopEquipped));
                    listKotonohaLoop.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopOnFruit));
                    listKotonohaLoop.Add(new ConditionsInfo(KotonohaIdManager.KotonohaId.LoopFruitNumber));
                    break;
            }

            if (listKotonohaLoop.Count != 0)
            {
                listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Loop, KotonohaIdManager.KotonohaId.None, listKotonohaLoop, enableConditionsRepeat));
            }

            // Stage 1_2 adds one function block and stage 2_2 adds separate red and blue function
            // blocks. Stage 3_2 sets enableFunction to true but adds no function block, so the
            // flag only reaches LoadKotonoha.
            bool enableFunction = isGameCompleted;
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_2:
                    switch (StageIdManager.NowStageLevel)
                    {
                        case StageIdManager.StageLevelEnum.Normal:
                        case StageIdManager.StageLevelEnum.Addition:
                            break;
                        case StageIdManager.StageLevelEnum.Special:
                            enableFunction = true;
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Function, KotonohaIdManager.KotonohaId.FuncPutPickedFruitOnStand, null, enableFunction));
                            break;
                        default:
                            enableFunction = isGameCompleted;
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Function, KotonohaIdManager.KotonohaId.FuncPutPickedFruitOnStand, null, enableFunction));
                            break;
                    }
                    break;

                case StageIdManager.StageIdEnum.Stage_2_2:
                    switch (StageIdManager.NowStageLevel)
                    {
                        case StageIdManager.StageLevelEnum.Normal:
                        case StageIdManager.StageLevelEnum.Addition:
                            break;
                        case StageIdManager.StageLevelEnum.Special:
                            enableFunction = true;
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Function, KotonohaIdManager.KotonohaId.FuncPutPickedFruitOnRedStand, null, enableFunction));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Function, KotonohaIdManager.KotonohaId.FuncPutPickedFruitOnBlueStand, null, enableFunction));
                            break;
                        default:
                            enableFunction = isGameCompleted;
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Function, KotonohaIdManager.KotonohaId.FuncPutPickedFruitOnRedStand, null, enableFunction));
                            listKotonohaOrder.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Function, KotonohaIdManager.KotonohaId.FuncPutPickedFruitOnBlueStand, null, enableFunction));
                            break;
                    }
                    break;
                case StageIdManager.StageIdEnum.Stage_3_2:
                    enableFunction = true;
                    break;
            }

            // The three enable flags are passed separately only when loading saved data. On the
            // fresh path, each block's own flag from its KotonohaInfo applies.
            if (SaveDataManager.ExistKotonohaData(StageIdManager.NowStageId, StageIdManager.NowStageLevel))
            {
                stageUIBaseCtrl.LoadKotonoha(StageIdManager.NowStageId, StageIdManager.NowStageLevel, enableConditionsBranch, enableConditionsRepeat, enableFunction, listKotonohaOrder);
            }
            else
            {
                stageUIBaseCtrl.SetProgramStepList(listKotonohaOrder);
            }
        }

        /// <summary>
        /// Executes one block and returns its condition result. Action blocks always return false
        /// and leave isWait false. Condition, loop and unknown blocks set isWait and clear it after
        /// 0.5 seconds, which paces the evaluation. All decisions read the currently held fruit,
        /// where null means empty hands.
        /// </summary>
        protected override bool RunOneStep(StepData stepData)
        {
            // The first executed block clears this flag, which stops InitSub from saving the fruit
            // layout for the rest of the run.
            if (isFirstPlay)
            {
                isFirstPlay = false;
            }

            // Cleared at the start of each block, so an action block leaves isWait false unless a
            // timer from an earlier block is still pending.
            isWait = false;
            bool isRepeat = false;

            // 持っているフルーツ
            FruitInfo havingFruitInfo = combineObjectsCtrl.GetHavingFruitInfo();

            // Every pick-up and eat case needs the hands to match, either empty for a pick-up or
            // holding for eat and polish. Otherwise the ShakeHead action plays with its third
            // argument set to true, and no state changes.
            switch (stepData.kotonohaId)
            {
                // Picks a random next item. Only itemData.x is used here, as the ID sent to the
                // filter unit. The polish count restarts because a new fruit is taken.
                case KotonohaIdManager.KotonohaId.PickUpFruit:
                    if (havingFruitInfo == null)
                    {
                        countPolishFruit = 0;
                        itemData = combineObjectsCtrl.GetNextItemIdRandom();
                        combineObjectsCtrl.SetItemToFilterUnit(itemData.x, stepData.Name);
                    }
                    else
                    {
                        combineObjectsCtrl.Play(CombinePlayerCtrl.ActionId.ShakeHead, stepData.Name, true);
                    }
                    break;

                // The red pedestal maps to the Sword making unit and the blue one to Armor. The
                // polish count resets whether or not a fruit is held.
                case KotonohaIdManager.KotonohaId.PutOnRedPedestal:
                    countPolishFruit = 0;
                    combineObjectsCtrl.TranslateItem(MakingUnitCtrl.MakingUnitType.Sword, stepData.Name);
                    break;

                case KotonohaIdManager.KotonohaId.PutOnBluePedestal:
                    countPolishFruit = 0;
                    combineObjectsCtrl.TranslateItem(MakingUnitCtrl.MakingUnitType.Armor, stepData.Name);
                    break;

                // UpSet, StepOn and Backflip only play an animation and change no puzzle state.
                case KotonohaIdManager.KotonohaId.UpSet:
                    combineObjectsCtrl.Play(CombinePlayerCtrl.ActionId.Defend, stepData.Name);
                    break;

                case KotonohaIdManager.KotonohaId.StepOn:
                    combineObjectsCtrl.Play(CombinePlayerCtrl.ActionId.Walk, stepData.Name);
                    break;

                case KotonohaIdManager.KotonohaId.Backflip:
                    combineObjectsCtrl.Play(CombinePlayerCtrl.ActionId.Backflip, stepData.Name);
                    break;

                // Each polish while holding a fruit increments the count. The dust is hidden once
                // the count reaches the fruit's Number. For a fruit numbered 3, the first two
                // polishes keep the dust and the third hides it. Further polishes satisfy the
                // check again and the animation still plays.
                case KotonohaIdManager.KotonohaId.PolishFruit:
                    if (havingFruitInfo != null)
                    {
                        countPolishFruit++;
                        if (havingFruitInfo != null && havingFruitInfo.Number <= countPolishFruit)
                        {
                            combineObjectsCtrl.HideFruitDust();
                        }
                        combineObjectsCtrl.Play(CombinePlayerCtrl.ActionId.Polish, stepData.Name);
                    }
                    else
                    {
                        combineObjectsCtrl.Play(CombinePlayerCtrl.ActionId.ShakeHead, stepData.Name, true);
                    }
                    break;

                // These cases are like PickUpFruit but choose by colour, red or blue, instead of
                // randomly.
                case KotonohaIdManager.KotonohaId.PickUpRedFruit:
                    if (havingFruitInfo == null)
                    {
                        countPolishFruit = 0;
                        itemData = combineObjectsCtrl.GetFruitId(FruitIdManager.FruitColor.Red);
                        combineObjectsCtrl.SetItemToFilterUnit(itemData.x, stepData.Name);
                    }
                    else
                    {
                        combineObjectsCtrl.Play(CombinePlayerCtrl.ActionId.ShakeHead, stepData.Name, true);
                    }
                    break;

                case KotonohaIdManager.KotonohaId.PickUpBlueFruit:
                    if (havingFruitInfo == null)
                    {
                        countPolishFruit = 0;
                        itemData = combineObjectsCtrl.GetFruitId(FruitIdManager.FruitColor.Blue);
                        combineObjectsCtrl.SetItemToFilterUnit(itemData.x, stepData.Name);
                    }
                    else
                    {
                        combineObjectsCtrl.Play(CombinePlayerCtrl.ActionId.ShakeHead, stepData.Name, true);
                    }
                    break;

                // These cases choose the fruit by its number, 1, 2 or 3, through the integer
                // overload of GetFruitId.
                case KotonohaIdManager.KotonohaId.PickUp1Fruit:
                    if (havingFruitInfo == null)
                    {
                        countPolishFruit = 0;
                        itemData = combineObjectsCtrl.GetFruitId(1);
                        combineObjectsCtrl.SetItemToFilterUnit(itemData.x, stepData.Name);
                    }
                    else
                    {
                        combineObjectsCtrl.Play(CombinePlayerCtrl.ActionId.ShakeHead, stepData.Name, true);
                    }
                    break;

                case KotonohaIdManager.KotonohaId.PickUp2Fruit:
                    if (havingFruitInfo == null)
                    {
                        countPolishFruit = 0;
                        itemData = combineObjectsCtrl.GetFruitId(2);
                        combineObjectsCtrl.SetItemToFilterUnit(itemData.x, stepData.Name);
                    }
                    else
                    {
                        combineObjectsCtrl.Play(CombinePlayerCtrl.ActionId.ShakeHead, stepData.Name, true);
                    }
                    break;

                case KotonohaIdManager.KotonohaId.PickUp3Fruit:
                    if (havingFruitInfo == null)
                    {
                        countPolishFruit = 0;
                        itemData = combineObjectsCtrl.GetFruitId(3);
                        combineObjectsCtrl.SetItemToFilterUnit(itemData.x, stepData.Name);
                    }
                    else
                    {
                        combineObjectsCtrl.Play(CombinePlayerCtrl.ActionId.ShakeHead, stepData.Name, true);
                    }
                    break;

                // The fruit is removed through EatFruit before the animation plays, and the polish
                // count restarts for the next fruit.
                case KotonohaIdManager.KotonohaId.EatFruit:
                    if (havingFruitInfo != null)
                    {
                        countPolishFruit = 0;
                        combineObjectsCtrl.EatFruit();
                        combineObjectsCtrl.Play(CombinePlayerCtrl.ActionId.EatFruit, stepData.Name);
                    }
                    else
                    {
                        combineObjectsCtrl.Play(CombinePlayerCtrl.ActionId.ShakeHead, stepData.Name, true);
                    }
                    break;

                // Every If condition is false when nothing is held, because of the null check that
                // comes first.
                case KotonohaIdManager.KotonohaId.IfFruitRed:
                    isRepeat = havingFruitInfo != null && havingFruitInfo.Color == FruitIdManager.FruitColor.Red;
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                case KotonohaIdManager.KotonohaId.IfFruitBlue:
                    isRepeat = havingFruitInfo != null && havingFruitInfo.Color == FruitIdManager.FruitColor.Blue;
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                case KotonohaIdManager.KotonohaId.IfFruit1:
                    isRepeat = havingFruitInfo != null &&  havingFruitInfo.Number == 1;
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                case KotonohaIdManager.KotonohaId.IfFruit2:
                    isRepeat = havingFruitInfo != null && havingFruitInfo.Number == 2;
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                case KotonohaIdManager.KotonohaId.IfFruit3:
                    isRepeat = havingFruitInfo != null && havingFruitInfo.Number == 3;
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                case KotonohaIdManager.KotonohaId.IfFruit4:
                    isRepeat = havingFruitInfo != null && havingFruitInfo.Number == 4;
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                case KotonohaIdManager.KotonohaId.IfFruit5:
                    isRepeat = havingFruitInfo != null && havingFruitInfo.Number == 5;
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                case KotonohaIdManager.KotonohaId.IfFruit6:
                    isRepeat = havingFruitInfo != null && havingFruitInfo.Number == 6;
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                case KotonohaIdManager.KotonohaId.IfFruit7:
                    isRepeat = havingFruitInfo != null && havingFruitInfo.Number == 7;
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                // This is an OR test. A blue fruit numbered 3 and a red fruit numbered 5 both
                // pass, and a blue fruit numbered 4 fails.
                case KotonohaIdManager.KotonohaId.IfFruitRedOr3:
                    isRepeat = havingFruitInfo != null && (havingFruitInfo.Color == FruitIdManager.FruitColor.Red || havingFruitInfo.Number == 3);
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                case KotonohaIdManager.KotonohaId.IfFruitRedOr4:
                    isRepeat = havingFruitInfo != null && (havingFruitInfo.Color == FruitIdManager.FruitColor.Red || havingFruitInfo.Number == 4);
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                // This is an AND test. Only a blue fruit numbered 3 passes; a red fruit numbered 3
                // or a blue fruit numbered 4 fails.
                case KotonohaIdManager.KotonohaId.IfFruitBlueAnd3:
                    isRepeat = havingFruitInfo != null && (havingFruitInfo.Color == FruitIdManager.FruitColor.Blue && havingFruitInfo.Number == 3);
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                case KotonohaIdManager.KotonohaId.IfFruitBlueAnd4:
                    isRepeat = havingFruitInfo != null && (havingFruitInfo.Color == FruitIdManager.FruitColor.Blue && havingFruitInfo.Number == 4);
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                // True whenever any fruit is held, whatever its colour or number.
                case KotonohaIdManager.KotonohaId.IfHaveIttoFruits:
                    isRepeat = havingFruitInfo != null;
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                // Repeats while at least one fruit remains on the table.
                case KotonohaIdManager.KotonohaId.LoopOnFruit:
                    isRepeat = combineObjectsCtrl.GetFruitCountOnTable() != 0;
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                // No palette built by CreateKotonoha contains this block, but it is still
                // evaluated here as the opposite of LoopOnFruit.
                case KotonohaIdManager.KotonohaId.LoopNoFruit:
                    isRepeat = combineObjectsCtrl.GetFruitCountOnTable() == 0;
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                // Repeats until both the sword and the armor are complete.
                case KotonohaIdManager.KotonohaId.LoopEquipped:
                    isRepeat = !combineObjectsCtrl.IsCompletedSwordAndArmor();
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                // The repetition count depends on the held fruit's number; see SetRepeatCounter.
                case KotonohaIdManager.KotonohaId.LoopFruitNumber:
                    isRepeat = SetRepeatCounter(stepData, havingFruitInfo);
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;

                // Other IDs, such as function blocks or None, do nothing but wait 0.5 seconds and
                // return false.
                default:
                    isWait = true;
                    ReleaseWaitFlag(0.5f);
                    break;
            }

            return isRepeat;
        }

        /// <summary>
        /// Clears isWait after waitTime seconds. WaitForSeconds uses scaled time, so the delay
        /// stretches or stops with Time.timeScale. Starting a new timer replaces the stored handle,
        /// but an earlier timer keeps running.
        /// </summary>
        private void ReleaseWaitFlag(float waitTime)
        {
            _coroutine = StartCoroutine(Coroutine(waitTime, () =>
            {
                isWait = false;
            }));
        }

        /// <summary>
        /// Generic delay helper: it waits the given time and then runs the action once.
        /// </summary>
        IEnumerator Coroutine(float waitTime, System.Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action.Invoke();
        }

        /// <summary>
        /// Decides whether a LoopFruitNumber block repeats, keeping one counter per block hashCode.
        /// For a held fruit numbered 3, successive calls return true, true, true and then false,
        /// when the counter reaches 0 and is removed. In general the result is true Number times
        /// before turning false.
        /// </summary>
        bool SetRepeatCounter(StepData stepData, FruitInfo fruitInfo)
        {
            // A step flagged isEndBlock always returns true and touches no counter.
            if (stepData.isEndBlock)
            {
                return true;
            }
            // With nothing held, this block's counter is dropped, so the next evaluation starts a
            // fresh count, and the loop ends. The break is needed because the list cannot be
            // iterated further after Remove inside foreach.
            if (fruitInfo == null)
            {
                foreach (Vector2Int counter in _listRepeatCounter)
                {
                    if (counter.x == stepData.hashCode)
                    {
                        _listRepeatCounter.Remove(counter);
                        break;
                    }
                }
                return false;
            }

            // Keying the counters by hashCode lets several LoopFruitNumber blocks count down
            // independently.
            bool isRepeat = true;
            bool isSet = false;
            for (int i = 0; i < _listRepeatCounter.Count; i++)
            {
                if (_listRepeatCounter[i].x == stepData.hashCode)
                {
                    Vector2Int counter = _listRepeatCounter[i];
                    // Vector2Int is a struct, so the modified copy must be written back into the
                    // list.
                    counter.y--;
                    _listRepeatCounter[i] = counter;
                    if (counter.y <= 0)
                    {
                        // Remove by value deletes the first equal entry. That entry is this one,
                        // because the search stopped at the first entry with this hashCode.
                        _listRepeatCounter.Remove(_listRepeatCounter[i]);
                        isRepeat = false;
                    }
                    isSet = true;
                    break;
                }
            }

            // The count is fixed from the fruit held on the first evaluation. Changing to a fruit
            // with a different number does not change the remaining count.
            if (!isSet)
            {
                _listRepeatCounter.Add(new Vector2Int(stepData.hashCode, fruitInfo.Number));
            }

            return isRepeat;
        }

        /// <summary>
        /// Plays the success or failure action, resets the filter unit and shows the stage's clear
        /// or miss message. The result is then shown for 4.5 seconds on success or 3.0 seconds on
        /// failure. isFirstPlay and _isCombineStageSucceeded are set to true whether the run
        /// succeeded or failed.
        /// </summary>
        protected override void PlayResultAnimation(bool isStageSucceeded)
        {
            CombinePlayerCtrl.ActionId actionId = isStageSucceeded ? CombinePlayerCtrl.ActionId.Success : CombinePlayerCtrl.ActionId.Failure;
            combineObjectsCtrl.Play(actionId, "");
            combineObjectsCtrl.InitFilterUnitCtrl();
            isFirstPlay = true;
            _isCombineStageSucceeded = true;

            string stageName = StageIdManager.GetStageName(StageIdManager.NowStageId);

            // Stage IDs not listed keep this default message.
            LinkleUICtrl.MessageType messageType = LinkleUICtrl.MessageType.Sand_Collect_Normal;
            switch (StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_2:
                    messageType = isStageSucceeded ? LinkleUICtrl.MessageType.Sand_Combine_Clear : LinkleUICtrl.MessageType.Sand_Combine_Miss;
                    break;

                case StageIdManager.StageIdEnum.Stage_2_2:
                    messageType = isStageSucceeded ? LinkleUICtrl.MessageType.Winter_Combine_Clear : LinkleUICtrl.MessageType.Winter_Combine_Miss;
                    break;

                case StageIdManager.StageIdEnum.Stage_3_2:
                    messageType = isStageSucceeded ? LinkleUICtrl.MessageType.Green_Combine_Clear : LinkleUICtrl.MessageType.Green_Combine_Miss;
                    break;
            }

            combineUICtrl.SetLinkleUIMessage(messageType);

            float showSec = isStageSucceeded ? 4.5f : 3.0f;
            this.stageUIBaseCtrl.ShowResult(isStageSucceeded, stageName, showSec);
        }

        /// <summary>
        /// The fruits are locked in every action mode except Stop.
        /// </summary>
        protected override void OnActionMode(StageCtrl.ActionMode actionMode)
        {
            combineObjectsCtrl.LockFruits(!(actionMode == ActionMode.Stop));
        }

        /// <summary>
        /// Saves the fruit layout at most once per InitGame cycle, and only if no block has run
        /// yet. The first call sets the flag, so later calls skip the save.
        /// </summary>
        protected override void InitSub() 
        {
            if (!_isCombineStageSucceeded)
            {
                _isCombineStageSucceeded = true;
                if (isFirstPlay)
                {
                    combineObjectsCtrl.SaveFruits();
                }
            }
        }

        /// <summary>
        /// Unlocks the control panel that InitGame locks on the first start of a combine stage.
        /// </summary>
        public void FinishOpeningAnimation()
        {
            stageUIBaseCtrl.LockControlPanel(false);
        }

        /// <summary>
        /// Nothing extra is done when program execution completes.
        /// </summary>
        protected override void OnProgramExecutionComplete()
        {
        }
    }
}
