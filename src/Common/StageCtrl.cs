/*
 * Runs a block-structured step program one entry per frame and leaves the effect of each step to
 * subclasses. SetProgramList inserts an end entry for each block header. Update then takes the
 * entry at stepDataIndex, highlights it and runs RunOneStep, and GetNextStepIndex uses the
 * returned condition result to choose where to go next. Function calls push a return index that
 * the function's end entry pops. Stepping happens only in Play mode, while no animation runs and
 * isWait is false. Each mode change is reported through OnActionMode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TELRIRIX.ProgLink.ProgramForm;

namespace TELRIRIX.ProgLink.Common
{
    public abstract class StageCtrl : MonoBehaviour
    {
        public StageUIBaseCtrl stageUIBaseCtrl;
        public StageObjectsCtrl stageObjectsCtrl;

        /// <summary>
        /// Starts at Stop, so the first Play runs InitSub before any stepping.
        /// </summary>
        private ActionMode _actionMode = ActionMode.Stop;
        protected enum ActionMode // オブジェクトの制御
        {
            Play,  // 再生
            Pause, // 停止(一時)
            Stop,  // 停止
        }

        //プログラムを管理するためのリスト
        private List<StepData> stepDataList;
        /// <summary>
        /// Holds return indices for function calls. Nested calls stack up, and each function end
        /// entry pops the most recent one.
        /// </summary>
        private Stack<int> _functionEndBackStepIndexStack = new Stack<int>();
        /// <summary>
        /// A value of -1 means the run has ended and Update stops stepping. Stop resets it to 0.
        /// </summary>
        protected int stepDataIndex;

        public enum StageProgress
        {
            Running,       // 実行中
            Success,       // 成功
            Feild,         // 失敗(フィールドから落ちる)
        }

        /// <summary>
        /// Subclasses set this to hold stepping across frames, on top of the animation check.
        /// </summary>
        protected bool isWait;
        /// <summary>
        /// Together with waitStartTime and isStepRunning, this builds the 0.5 s pause after each
        /// Order step in Update.
        /// </summary>
        private bool isWaiting = true;
        private float waitStartTime;

        private bool isStepRunning;

        /// <summary>
        /// Set only when FuncMain ends with Success. Nothing shown here resets it, so it stays true
        /// for the life of this component.
        /// </summary>
        private bool _isStageSucceededEver;
        public bool IsStageSucceededEver
        {
            get => _isStageSucceededEver;
        }

        /// <summary>
        /// Set from outside the class. The next Update ends the run as a failure and clears the
        /// flag, so each setting is handled once.
        /// </summary>
        public bool _isException = false;

        /// <summary>
        /// Stop passes its isInitialize argument through, while Start uses the default of true.
        /// </summary>
        protected abstract void InitGame(bool isInitialize = true);

        /// <summary>
        /// Read only when the FuncMain end entry runs.
        /// </summary>
        protected abstract StageProgress GetStageProgress();
        protected abstract void CreateKotonoha();

        /// <summary>
        /// Returns the condition result that GetNextStepIndex uses to branch for If, Loop and plain
        /// Order entries.
        /// </summary>
        protected abstract bool RunOneStep(StepData stepData);
        protected abstract void PlayResultAnimation(bool isStageSucceeded);

        /// <summary>
        /// 上級問題用
        /// </summary>
        /// <param name="actionMode">オブジェクトの現在の状態</param>
        protected abstract void OnActionMode(ActionMode actionMode);

        /// <summary>
        /// 上級問題用の初期化
        /// </summary>
        protected abstract void InitSub();

        /// <summary>
        /// ステージクリア／再生終了
        /// </summary>
        protected abstract void OnProgramExecutionComplete();

        /// <summary>
        /// コードリストの表示
        /// </summary>
        public void ShowProgramForm()
        {
            stageUIBaseCtrl.ShowProgramForm();
        }

        public void CallInitSub()
        {
            InitSub();
        }

        /// <summary>
        /// A null list leaves count at 0, so nothing is rewritten and null is passed on to the UI.
        /// </summary>
        public void SetProgramList(List<StepData> stepList)
        {
            stepDataList = stepList;
            int count = 0;

            if (stepDataList != null)
            {
                count = stepDataList.Count;
            }

            for (int i = 0; i < count; ++i)
            {
                // Each non-Order start block gets an end block inserted at i + blockSize. Example:
                // [Loop(blockSize 2), A] becomes [Loop, A, LoopEnd]. Inserted end blocks are
                // visited later but skipped, because isEndBlock is true.
                if (stepDataList[i].kotonohaType != KotonohaIdManager.KotonohaType.Order && stepDataList[i].isEndBlock == false)
                {
                    int move = stepDataList[i].blockSize;
                    stepDataList.Insert(i + move, new StepData(stepDataList[i].kotonohaType, stepDataList[i].kotonohaId, i, stepDataList[i].hashCode, null, false, true));
                    // Raising count keeps the inserted end entry inside the loop bound. When the
                    // loop reaches that entry, it is skipped as an end block.
                    ++count;
                    // Adds one to the header's blockSize for each non-Order entry between the
                    // header and its end, because those headers gain end entries later in this
                    // loop. The end position was already fixed from the old size. Example:
                    // [Loop(3), If(2), A] becomes [Loop, If, A, LoopEnd] and Loop's size becomes
                    // 4. If then inserts at 3, giving [Loop, If, A, IfEnd, LoopEnd], with LoopEnd
                    // at 0 + 4.
                    for (int j = i + 1; j < (i + move); ++j)
                    {
                        if (stepDataList[j].kotonohaType != KotonohaIdManager.KotonohaType.Order && stepDataList[i].isEndBlock == false)
                        {
                            ++stepDataList[i].blockSize;
                        }
                    }
                }
            }

            stageUIBaseCtrl.SetProgramList(stepDataList);
        }

        /// <summary>
        /// ステージセレクトへ戻る
        /// </summary>
        public void BackStageSelect()
        {
            StageIdManager.NowStageId = StageIdManager.StageIdEnum.None;
            if (StageIdManager.NowPreviousStatus == StageIdManager.PreviousStatusEnum.Title)
            {
                SceneManager.LoadScene("Title");
            }
            else
            {
                SceneManager.LoadScene("StageSelect");
            }
        }

        /// <summary>
        /// プログラムの自動実行開始
        /// </summary>
        public void Play()
        {
            // An empty or unset program leaves the mode unchanged and only resets the stage UI.
            if (stepDataList == null || stepDataList.Count == 0)
            {
                Debug.LogWarning("プログラムが作成されていません");
                stageUIBaseCtrl.InitStageUI();
                return;
            }

            switch (_actionMode)
            {
                // Resuming from Pause skips InitSub, so the run continues from the current
                // stepDataIndex.
                case ActionMode.Pause:
                    _actionMode = ActionMode.Play;
                    OnActionMode(_actionMode);
                    break;
                case ActionMode.Stop:
                    // Starting from Stop lets the subclass reinitialize through InitSub before
                    // stepping begins.
                    InitSub();
                    stageUIBaseCtrl.HighlightStep(999, false);
                    _actionMode = ActionMode.Play;
                    OnActionMode(_actionMode);
                    break;
                case ActionMode.Play:
                    break;
            }
        }

        /// <summary >
        /// プログラムの自動実行一次停止
        /// </summary>
        public void Pause()
        {
            // Acts as a toggle: Play pauses and Pause resumes, while Stop is left as it is.
            switch (_actionMode)
            {
                case ActionMode.Play:
                    _actionMode = ActionMode.Pause;
                    OnActionMode(_actionMode);
                    break;
                case ActionMode.Pause:
                    _actionMode = ActionMode.Play;
                    OnActionMode(_actionMode);
                    break;
                case ActionMode.Stop:
                    break;
            }
        }

        /// <summary>
        /// プログラムの自動実行停止と実行の初期化
        /// </summary>
        public void Stop(bool isInitialize)
        {
            // All three modes take the same branch. Stop therefore always resets the index to 0,
            // reinitializes through InitGame and ends in Stop mode.
            switch (_actionMode)
            {
                case ActionMode.Play:
                case ActionMode.Pause:
                case ActionMode.Stop:
                    stageUIBaseCtrl.HighlightStep(999, false);
                    if (!GetComponent<AudioSource>().isPlaying) //ループ中などに止めると鳴ってないときも鳴る
                    {
                        GetComponent<AudioSource>().Play();
                    }
                    stepDataIndex = 0;
                    InitGame(isInitialize);
                    _actionMode = ActionMode.Stop;
                    OnActionMode(_actionMode);
                    break;
            }
        }

        /// <summary>
        /// ステージの初期化
        /// </summary>
        void Start()
        {
            waitStartTime = Time.time;
            // False here makes the first Order step start its own wait timer.
            isWaiting = false;
            isStepRunning = false;

            // InitGame runs before CreateKotonoha.
            InitGame();
            CreateKotonoha();
        }

        /// <summary>
        /// プログラムの自動実行
        /// </summary>
        private void Update()
        {
            // The failure is handled before any stepping: audio stops and the failure animation
            // plays. The index becomes -1, so nothing more runs until Stop resets it.
            if (_isException)
            {
                GetComponent<AudioSource>().Stop();
                PlayResultAnimation(false);
                // Only the object named "CombineMainManager" drops to Stop, and every other stage
                // goes to Pause. Program end uses the same split.
                if (gameObject.name == "CombineMainManager")
                {
                    _actionMode = ActionMode.Stop;
                    OnActionMode(_actionMode);
                }
                else
                {
                    _actionMode = ActionMode.Pause;
                    OnActionMode(_actionMode);
                }
                stageUIBaseCtrl.HighlightStep(999, false);
                stepDataIndex = -1;
                _isException = false;
                return;
            }
            if (stepDataList != null && _actionMode == ActionMode.Play
                && !stageObjectsCtrl.IsPlayingAnimation() && stepDataIndex != -1 && !isWait)
            {
                // After an Order step, the next entry waits over 0.5 s. The timer starts on the first
                // frame the animation has finished.
                if (isStepRunning)
                {
                    if (!isWaiting)
                    {
                        waitStartTime = Time.time;
                        isWaiting = true;
                    }

                    // Once more than 0.5 s has passed, the flags clear and the next entry runs in
                    // this same frame. Until then, the frame returns without stepping.
                    if (waitStartTime + 0.5f < Time.time)
                    {
                        isWaiting = false;
                        isStepRunning = false;
                        Debug.Log($"ステップ待ち完了 待ち時間:{Time.time - waitStartTime}");
                    }
                    else
                    {
                        return;
                    }
                }

                // stepDataIndex must be a valid list index here, because the check above screens
                // out only -1.
                var stepData = stepDataList[stepDataIndex];

                // 枠に何ステップ目か表記
                stageUIBaseCtrl.HighlightStep(stepData.hashCode, stepData.isEndBlock);

                if (stepData.kotonohaType == KotonohaIdManager.KotonohaType.Order)
                {
                    // Only Order entries set the wait. Blocks and end blocks run back to back on
                    // consecutive frames.
                    isStepRunning = true;
                }

                // RunOneStep runs before the next index is chosen, so its result steers the
                // branching of If, Loop and plain Order entries.
                bool isConditionsResult = RunOneStep(stepData);
                stepDataIndex = GetNextStepIndex(stepDataIndex, stepData, isConditionsResult);

                // A value of -1 ends the run: OnProgramExecutionComplete fires and the mode
                // changes as it does in the exception path.
                if (stepDataIndex == -1)
                {
                    // ステージ終了
                    OnProgramExecutionComplete();

                    if (gameObject.name == "CombineMainManager")
                    {
                        _actionMode = ActionMode.Stop;
                        OnActionMode(_actionMode);
                    }
                    else
                    {
                        _actionMode = ActionMode.Pause;
                        OnActionMode(_actionMode);
                    }
                }
                else if (stepDataIndex == 0)
                {
                    OnProgramExecutionComplete();
                }
            }
        }

        /// <summary>
        /// Chooses the next entry from the end flag, the type and the condition result. Returns -1
        /// to end the run, including for any type not handled below.
        /// </summary>
        private int GetNextStepIndex(int nowStepIndex, StepData stepData, bool isConditionsResult)
        {
            int nextStepIndex = -1;

            if (stepData.isEndBlock)
            {
                // The FuncMain end entry is the only place where GetStageProgress is read.
                if (stepData.kotonohaId == KotonohaIdManager.KotonohaId.FuncMain)
                {
                    stageUIBaseCtrl.ResetUI();
                    StageProgress result = GetStageProgress();
                    if (result == StageProgress.Running)
                    {
                        //Stopのように実行を初期化（表示アイテムの削除などの初期化）。objectmanagerの初期化は関数を用いているらしいので停止ボタンの関数の一部を利用。
                        _actionMode = ActionMode.Stop;
                        OnActionMode(_actionMode);
                        //表示する処理
                        stageUIBaseCtrl.HighlightStep(999, false); //これが無いと「Program終了」が一行上に表示される
                        nextStepIndex = 0;

                    }
                    else if (result == StageProgress.Success)
                    {
                        // Success and Feild both return -1, which ends the run in Update after the
                        // result animation has started.
                        _isStageSucceededEver = true;

                        GetComponent<AudioSource>().Stop();
                        PlayResultAnimation(true);
                    }
                    else if (result == StageProgress.Feild)
                    {
                        GetComponent<AudioSource>().Stop();
                        PlayResultAnimation(false);
                    }
                    return nextStepIndex;

                }
                else if (stepData.kotonohaType == KotonohaIdManager.KotonohaType.Function)
                {
                    // Each function end needs a matching push from a call, because Stack.Pop
                    // throws InvalidOperationException on an empty stack.
                    nextStepIndex = _functionEndBackStepIndexStack.Pop();
                    return nextStepIndex;
                }
                else if (stepData.kotonohaType == KotonohaIdManager.KotonohaType.If)
                {
                    nextStepIndex = nowStepIndex + 1;
                    return nextStepIndex;
                }
                else if (stepData.kotonohaType == KotonohaIdManager.KotonohaType.Loop)
                {
                    // On a Loop end entry, blockSize is used as an absolute index rather than as
                    // the offset used by the header branches below.
                    nextStepIndex = stepData.blockSize;
                    return nextStepIndex;
                }
            }
            else
            {
                if (stepData.kotonohaType == KotonohaIdManager.KotonohaType.Order)
                {
                    if (IsFunctionCall(stepData))
                    {
                        // The return index is pushed before the jump, so the function's end entry
                        // resumes just after the call.
                        _functionEndBackStepIndexStack.Push(nowStepIndex + 1);
                        nextStepIndex = GetFunctionStepIndex(stepData.kotonohaId);
                        if (nextStepIndex == -1)
                        {
                            Debug.LogWarning($"関数が見つからない:{stepData.kotonohaId.ToString()}");
                            nextStepIndex = nowStepIndex + 1;
                        }
                    }
                    else if (isConditionsResult)
                    {
                        // A true result from a plain Order continues at index 1, which skips entry
                        // 0.
                        nextStepIndex = 1;
                    }
                    else
                    {
                        nextStepIndex = nowStepIndex + 1;
                    }
                    return nextStepIndex;
                }
                else if (stepData.kotonohaType == KotonohaIdManager.KotonohaType.If)
                {
                    if (isConditionsResult)
                    {
                        nextStepIndex = nowStepIndex + 1;
                    }
                    else
                    {
                        // False skips both the body and the end entry. For example, an If at 1
                        // with blockSize 2 jumps to 1 + 2 + 1 = 4, past the body at 2 and IfEnd at
                        // 3.
                        nextStepIndex = nowStepIndex + stepData.blockSize + 1;
                    }
                    return nextStepIndex;
                }
                else if (stepData.kotonohaType == KotonohaIdManager.KotonohaType.Loop)
                {
                    if (isConditionsResult)
                    {
                        nextStepIndex = nowStepIndex + 1;
                    }
                    else
                    {
                        // Uses the same arithmetic as If, so a false condition moves past the
                        // loop's end entry.
                        nextStepIndex = nowStepIndex + stepData.blockSize + 1;
                    }
                    return nextStepIndex;
                }
                else if (stepData.kotonohaType == KotonohaIdManager.KotonohaType.Function)
                {
                    // Both branches step into the next entry, because a function header does
                    // nothing by itself.
                    if (stepData.kotonohaId == KotonohaIdManager.KotonohaId.FuncMain)
                    {
                        nextStepIndex = nowStepIndex + 1;
                    }
                    else
                    {
                        nextStepIndex = nowStepIndex + 1;
                    }

                    return nextStepIndex;
                }
            }

            return nextStepIndex;
        }

        private bool IsFunctionCall(StepData stepData)
        {
            // Any Function header with the same id makes the Order a call.
            foreach (var step in stepDataList)
            {
                if (step.kotonohaType == KotonohaIdManager.KotonohaType.Function &&
                    step.kotonohaId == stepData.kotonohaId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the index of the first matching header, or -1 when there is none.
        /// </summary>
        private int GetFunctionStepIndex(KotonohaIdManager.KotonohaId kotonohaId)
        {
            for (int i = 0; i < stepDataList.Count; i++)
            {
                StepData stepData = stepDataList[i];
                if (stepData.kotonohaType == KotonohaIdManager.KotonohaType.Function &&
                    stepData.kotonohaId == kotonohaId)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
