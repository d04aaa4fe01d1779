using System.Collections.Generic;
using UnityEngine;
using TELRIRIX.ProgLink.ProgramForm;

namespace TELRIRIX.ProgLink.Common
{
    /// <summary>
    /// Base of each stage's UI controller. StageCtrl talks to the stage UI through it, and it
    /// passes each call on to the shared StageUICtrl.
    /// </summary>
    public class StageUIBaseCtrl : MonoBehaviour
    {
        /// <summary>
        /// Every method here dereferences this field. If it is not assigned, the first call throws
        /// NullReferenceException.
        /// </summary>
        public StageUICtrl stageUICtrl;

        public void ShowProgramForm()
        {
            stageUICtrl.ShowProgramForm();
        }

        public void SetProgramList(List<StepData> stepList)
        {
            stageUICtrl.SetProgramList(stepList);
        }

        public void InitStageUI()
        {
            // Some names differ from StageUICtrl: InitStageUI calls Init, and HighlightStep calls
            // HighlightStepInProgramList.
            stageUICtrl.Init();
        }

        public void HighlightStep(int hashCode, bool isEndBlock)
        {
            stageUICtrl.HighlightStepInProgramList(hashCode, isEndBlock);
        }

        public void ResetUI()
        {
            stageUICtrl.ResetUI();
        }

        public void LockControlPanel(bool isLock)
        {
            stageUICtrl.LockControlPanel(isLock);
        }

        public void LoadKotonoha(StageIdManager.StageIdEnum stageId, StageIdManager.StageLevelEnum stageLevel, bool isUseIf, bool isUseLoop, bool isUseFunction, List<KotonohaInfo> programStepList)
        {
            stageUICtrl.LoadKotonoha(stageId, stageLevel, isUseIf, isUseLoop, isUseFunction, programStepList);
        }

        public void SetProgramStepList(List<KotonohaInfo> programStepList)
        {
            stageUICtrl.SetProgramStepList(programStepList);
        }

        public void ShowResult(bool isSuccess, string stageName, float waitTime)
        {
            // All arguments, waitTime included, are passed on unchanged. Any waiting happens in
            // StageUICtrl.
            stageUICtrl.ShowResult(isSuccess, stageName, waitTime);
        }
    }
}
