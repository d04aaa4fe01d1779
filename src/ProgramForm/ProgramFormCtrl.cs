/*
 * Controls the program-editing form, where players drag kotonoha blocks from a bag into an
 * assembly area. Start shows or hides buttons and picks the stage's hint text from
 * StageIdManager's current stage and level. The list of available kotonoha is handed in through
 * SetProgramStepList or LoadKotonoha and kept in _programStepList, so that reset, lock and
 * condition changes can replay or edit it later. Closing is gated: accept validates the program,
 * then saves it before closing, and the close button asks for confirmation when nothing was saved.
 * Every close deactivates the form after a 0.5 second delay.
 */
using System.Collections.Generic;
using UnityEngine;
using TELRIRIX.ProgLink.Common;
using TELRIRIX.ProgLink.Collect;

namespace TELRIRIX.ProgLink.ProgramForm
{
    public class ProgramFormCtrl : MonoBehaviour
    {
        /// <summary>
        /// The assembly area. Most operations here go through this field, but GetProgramCode reads
        /// PFCommon.AssembleRootCtrl instead.
        /// </summary>
        public AssembleRootCtrl assembleRootCtrl;
        public BagCtrl bagCtrl;
        public GameObject prefabExplain;
        public GameObject objAssembleScrollView;

        [HideInInspector]
        public StageUICtrl stageUICtrl;

        [SerializeField] private GameObject objMovieButton;
        [SerializeField] private GameObject objResetButton;
        [SerializeField] private GameObject objConditionAlertCanvas;
        [SerializeField] private GameObject objSaveAlertCanvas;

        /// <summary>
        /// The hint text SetMessage picks for the explain popup. It stays unchanged for stages
        /// without a case of their own.
        /// </summary>
        private string stringExplainAssemble = "";
        /// <summary>
        /// Holds the caller's list itself, not a copy, so edits made by LockKotonoha and
        /// SetConditionsOptions change the caller's KotonohaInfo objects.
        /// </summary>
        private List<KotonohaInfo> _programStepList;

        private void Start()
        {
            // The movie button is shown only for Stage_1_3 and Stage_2_3.
            if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_1_3 || StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_2_3)
            {
                objMovieButton.SetActive(true);
            }
            else
            {
                objMovieButton.SetActive(false);
            }

            //チュートリアルステージ以外でリセットボタンを有効とする
            if(StageIdManager.NowStageId != StageIdManager.StageIdEnum.Tutorial_1)
            {
                objResetButton.SetActive(true);
            }
            else
            {
                objResetButton.SetActive(false);
            }

            // The hint text is chosen once, at start. Calling SetMessage again is needed if the
            // stage or level changes while this object is alive.
            SetMessage();
            Init();
        }

        /// <summary>
        /// Hides both alert canvases, so the form always opens with no alert showing.
        /// </summary>
        private void Init()
        {
            //アラート表示をすべて初期化
            objConditionAlertCanvas.SetActive(false);
            objSaveAlertCanvas.SetActive(false);
        }

        /// <summary>
        /// Picks the hint text by stage, then by level. Most stages use a separate Special-level
        /// text. Stage_2_1 also has an Addition text, and Stage_3_1 splits on Addition only.
        /// Stage_1_4, Stage_2_4, Stage_3_4, the tutorial and any other stage hit the default case
        /// and keep the previous text.
        /// </summary>
        public void SetMessage()
        {
            switch(StageIdManager.NowStageId)
            {
                case StageIdManager.StageIdEnum.Stage_1_1:
                    if(StageIdManager.NowStageLevel != StageIdManager.StageLevelEnum.Special)
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n<color=green>バイキン</color>をたおして<color=red>ふしぎの<r=み>実</r></color>を\n<r=と>取</r>りもどしてから、\n<color=green>イット</color>がゴールできるように\n<color=red>コトノハ</color>を<r=なら>並</r>べてね！";
                    }
                    else
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n[もし]と[くり<r=かえ>返</r>し]<color=red>コトノハ</color>を<r=つか>使</r>って\nプログラムをキレイに、まとめよう！";
                    }
                    break;
                case StageIdManager.StageIdEnum.Stage_1_2:
                    if(StageIdManager.NowStageLevel != StageIdManager.StageLevelEnum.Special)
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\nねこずきんが<r=おし>教</r>えてくれている\n<r=いろ>色</r>と<r=すうじ>数字</r>の<color=red>ふしぎの<r=み>実</r></color>を\n<r=あか>赤</r>と<r=あお>青</r>の<r=だい>台</r>にふりわけられるように\n<color=red>コトノハ</color>を<r=なら>並</r>べてね！";
                    }
                    else
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n[もし]と[くり<r=かえ>返</r>し]<color=red>コトノハ</color>を<r=つか>使</r>って\nプログラムをキレイに、まとめよう！";
                    }
                    break;
                case StageIdManager.StageIdEnum.Stage_1_3:
                    if(StageIdManager.NowStageLevel != StageIdManager.StageLevelEnum.Special)
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n<color=green>イット</color>が<color=green>クモ</color>に<r=か>勝</r>てるように、\n<color=red>コトノハ</color>を<r=なら>並</r>べてね！";
                    }
                    else
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n[もし]と[くり<r=かえ>返</r>し]<color=red>コトノハ</color>を<r=つか>使</r>って\nプログラムをキレイに、まとめよう！";
                    }
                    break;
                case StageIdManager.StageIdEnum.Stage_2_1:
                    // Three branches: the general text for Normal and other levels, one for
                    // Addition, and one for Special.
                    if(StageIdManager.NowStageLevel != StageIdManager.StageLevelEnum.Addition && StageIdManager.NowStageLevel != StageIdManager.StageLevelEnum.Special)
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n<color=green>バイキン</color>をたおして<color=red>ふしぎの<r=み>実</r></color>を\n<r=と>取</r>りもどしてから、\n<color=green>イット</color>がゴールできるように\n<color=red>コトノハ</color>を<r=なら>並</r>べてね！\n[もし]<color=red>コトノハ</color>を<r=つか>使</r>って、\nドクの<r=み>実</r>を<r=ひろ>拾</r>わないようにしよう！";
                    }
                    else if(StageIdManager.NowStageLevel == StageIdManager.StageLevelEnum.Addition)
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\nメインプログラムの<r=なか>中</r>を\nスッキリさせるように<r=いしき>意識</r>してね！";
                    }
                    else if(StageIdManager.NowStageLevel == StageIdManager.StageLevelEnum.Special)
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n[もし]と[くり<r=かえ>返</r>し]<color=red>コトノハ</color>を<r=つか>使</r>って\nプログラムをキレイに、まとめよう！";
                    }
                    break;
                case StageIdManager.StageIdEnum.Stage_2_2:
                    if (StageIdManager.NowStageLevel != StageIdManager.StageLevelEnum.Special)
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\nねこずきんが<r=おし>教</r>えてくれている\n<r=いろ>色</r>と<r=すうじ>数字</r>の<color=red>ふしぎの<r=み>実</r></color>を、\n<r=あか>赤</r>と<r=あお>青</r>の<r=だい>台</r>にふりわけられるように、\n<color=red>コトノハ</color>を<r=なら>並</r>べてね！\n[もし]<color=red>コトノハ</color>を<r=つか>使</r>おう！";
                    }
                    else
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n[もし]と[くり<r=かえ>返</r>し]<color=red>コトノハ</color>を<r=つか>使</r>って\nプログラムをキレイに、まとめよう！";
                    }
                    break;
                case StageIdManager.StageIdEnum.Stage_2_3:
                    if (StageIdManager.NowStageLevel != StageIdManager.StageLevelEnum.Special)
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n<color=green>ペンギン</color>と、たたいてかぶって\nジャンケンポンができるように\n<color=red>コトノハ</color>を<r=なら>並</r>べてね！\n[もし]<color=red>コトノハ</color>を<r=つか>使</r>って\nたたくと、かぶるをふりわけよう！";
                    }
                    else
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n[もし]と[くり<r=かえ>返</r>し]<color=red>コトノハ</color>を<r=つか>使</r>って\nプログラムをキレイに、まとめよう！";
                    }
                    break;
                case StageIdManager.StageIdEnum.Stage_3_1:
                    // Unlike most stages here, Stage_3_1 checks the Addition level, and Special
                    // falls into the first text.
                    if (StageIdManager.NowStageLevel != StageIdManager.StageLevelEnum.Addition)
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n<color=green>バイキン</color>をたおして<color=red>ふしぎの<r=み>実</r></color>を\n<r=と>取</r>りもどしてから、\n<color=green>イット</color>がゴールできるように\n<color=red>コトノハ</color>を<r=なら>並</r>べてね！\n[もし]と[くり<r=かえ>返</r>し]<color=red>コトノハ</color>を<r=つか>使</r>って\nプログラムをキレイにまとめよう！";
                    }
                    else
                    {
                        stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n[もし]と[くり<r=かえ>返</r>し]<color=red>コトノハ</color><r=じょうけん>の条件を</r>、\nしっかりと<r=よ>読</r>み<r=と>解</r>いて、\nすっきりとしたプログラム<r=かいりょう>に改良し</r>よう！\nまずは、<r=かいすう>回数</r><r=ちゅうもく>に注目し</r>たプログラムを\n<r=つく>作</r>ってみよう！\n<r=ほか>他</r>のクリア<r=ほうほう>方法</r>もあるよ。";
                    }
                    break;
                case StageIdManager.StageIdEnum.Stage_3_2:
                    // Stage_3_2, Stage_3_3 and Stage_Demo_1 use one text for every level.
                    stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\nねこずきんが<r=おし>教</r>えてくれている\n<r=いろ>色</r>と<r=すうじ>数字</r>の<color=red>ふしぎの<r=み>実</r></color>を\n<r=あか>赤</r>と<r=あお>青</r>の<r=だい>台</r>にふりわけられるように\n<color=red>コトノハ</color>を<r=なら>並</r>べてね！\n[もし]と[くり<r=かえ>返</r>し]<color=red>コトノハ</color>を<r=つか>使</r>って\nプログラムをキレイにまとめよう！";
                    break;
                case StageIdManager.StageIdEnum.Stage_3_3:
                    stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n<color=green>オオカミ</color>の<r=こうどう>行動</r>に<r=あ>合</r>わせて\n<color=green>イット</color>がうまく<r=うご>動</r>けるように、\n<color=red>コトノハ</color>を<r=なら>並</r>べてね！\n[もし]と[くり<r=かえ>返</r>し]<color=red>コトノハ</color>を<r=つか>使</r>って、\nプログラムをキレイにまとめよう！";
                    break;
                case StageIdManager.StageIdEnum.Stage_Demo_1:
                    stringExplainAssemble = "<r=みぎがわ>右側</r>にある<color=red>コトノハ</color>を\nメインプログラムの<r=なか>中</r>に<r=なら>並</r>べよう！\n<color=green>イット</color>がゴールできるように\n<color=red>コトノハ</color>を<r=なら>並</r>べてね！";
                    break;
                case StageIdManager.StageIdEnum.Stage_1_4:
                case StageIdManager.StageIdEnum.Stage_2_4:
                case StageIdManager.StageIdEnum.Stage_3_4:
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a fresh form: empties the assembly, adds the main function frame, stores the list
        /// for later resets, and refills the bag. ResetKotonoha relies on the stored list to
        /// rebuild the form.
        /// </summary>
        public void SetProgramStepList(List<KotonohaInfo> programStepList)
        {
            assembleRootCtrl.DeleteBlockAll();
            assembleRootCtrl.AddMainFunctionFrame();

            _programStepList = programStepList;

            SetKotonohaToBag(programStepList);
        }

        /// <summary>
        /// Clears the bag, then adds one entry per list item in list order. A null list would throw
        /// in the foreach loop.
        /// </summary>
        public void SetKotonohaToBag(List<KotonohaInfo> programStepList)
        {
            bagCtrl.DeleteAll();
            foreach (KotonohaInfo kotonohaInfo in programStepList)
            {
                bagCtrl.AddKotonoha(kotonohaInfo);
            }
        }

        /// <summary>
        /// コトノハを初期状態に戻します
        /// </summary>
        public void ResetKotonoha()
        {
            // Clears the assembly. When a list has been stored, SetProgramStepList clears it again
            // and rebuilds the main frame and the bag. When no list has been stored yet, only the
            // clearing happens.
            assembleRootCtrl.DeleteBlockAll();

            if (_programStepList != null)
            {
                SetProgramStepList(_programStepList);
            }
        }


        /// <summary>
        /// プログラムコードを取得する
        /// </summary>
        public List<StepData> GetProgramCode()
        {
            // Returns null both when no assembly root is registered and when reading it fails, so
            // callers must handle null.
            if (PFCommon.AssembleRootCtrl == null)
            {
                return null;
            }

            List<StepData> stepDataList = PFCommon.AssembleRootCtrl.GetProgramCode();

            if (stepDataList == null)
            {
                Debug.LogWarning("プログラムコード取得に失敗しました");
                return null;
            }

            return stepDataList;
        }

        /// <summary>
        /// プログラムフォームを閉じる
        /// </summary>
        public void OnCloseButton()
        {
            //プログラム保存状態および課題クリア情報を取得する
            //課題をクリアしていない場合は、アラート表示
            if (assembleRootCtrl.CheckProgramSaved(StageIdManager.NowStageId, StageIdManager.NowStageLevel) || StageIdManager.NowStageId == StageIdManager.StageIdEnum.Tutorial_1)
            {
                // Closes directly when the assembly reports the current stage and level as saved,
                // and always closes in the tutorial. Otherwise the save alert appears and the form
                // stays open.
                CloseWindow();
            }
            else
            {
                objSaveAlertCanvas.SetActive(true);
                return;
            }
        }

        /// <summary>
        /// Discards unsaved edits: it resets to the stored list, then reloads. LoadKotonoha
        /// restores the saved assembly when save data exists for this stage and level, and
        /// otherwise leaves the fresh form. Then the form closes.
        /// </summary>
        public void OnSaveAlertYesButton()
        {
            //プログラムフォーム状態初期化
            ResetKotonoha();

            //コトノハ状態初期化
            LoadKotonoha(StageIdManager.NowStageId, StageIdManager.NowStageLevel, true, true, true, _programStepList);

            //閉じるボタンクリック
            CloseWindow();
        }

        /// <summary>
        /// The form is deactivated 0.5 seconds later through a method looked up by the string
        /// "CloseInvoke", so renaming that method would silently stop the close. Multi-touch is
        /// turned back on immediately.
        /// </summary>
        private void CloseWindow()
        {
            Invoke("CloseInvoke", 0.5f);

            //pinchZoom - マルチタッチ:ON
            Input.multiTouchEnabled = true;
        }

        /// <summary>
        /// Validation comes first. If StageUICtrl.instance.SetProgramCode returns false, the
        /// condition alert is shown and nothing is saved or closed.
        /// </summary>
        public void OnAcceptButton()
        {
            //プログラム内容適切性判定
            if (!StageUICtrl.instance.SetProgramCode())
            {
                objConditionAlertCanvas.SetActive(true);
                return;
            }

            //コトノハ状態保存
            SaveKotonoha();

            //プログラムフォーム閉じる　※フェードイン・アウトを挟むので、少し待ってから閉じる
            CloseWindow();

            // Only when a tutorial UI exists, the tutorial focus step runs after the same 0.5
            // second delay as the close. Like CloseInvoke, it is called by its string name.
            if (stageUICtrl.TutorialUICtrl != null)
            {
                Invoke("ShowFocusOnUI10", 0.5f);
            }
        }

        private void ShowFocusOnUI10()
        {
            stageUICtrl.TutorialUICtrl.FocusOnUI(TutorialUICtrl.TutorialPageId.PanelEx06);
        }

        /// <summary>
        /// Also hides the save alert, so the next opening does not show a leftover alert.
        /// </summary>
        private void CloseInvoke()
        {
            objSaveAlertCanvas.SetActive(false);
            gameObject.SetActive(false);
        }


        /// <summary>
        /// 説明UIを表示する
        /// </summary>
        public void ShowExplainUI()
        {
            // 説明UIを生成
            GameObject objExplain = Instantiate(prefabExplain);
            // Each call creates a new popup at the scene root. It shows whatever text SetMessage
            // last chose.
            ExplainPopupCanvasCtrl ctrlExplain = objExplain.GetComponent<ExplainPopupCanvasCtrl>();

            // 説明UIの設定
            ctrlExplain.SetExplainText(stringExplainAssemble);
        }

        /// <summary>
        /// プログラムフォームをリセットする
        /// </summary>
        public void ResetProgramForm()
        {
            //コトノハをリセット
            ResetKotonoha();
        }

        /// <summary>
        /// コトノハセーブ
        /// </summary>
        public void SaveKotonoha()
        {
            // Saves the assembly under the current stage and level. The tutorial is never saved.
            // When the save fails, the condition alert is shown and the success log is skipped.
            StageIdManager.StageIdEnum nowStageId = StageIdManager.NowStageId;

            if(nowStageId == StageIdManager.StageIdEnum.Tutorial_1)
            {
                Debug.Log("チュートリアルステージのコトノハは保存しない");
                return;
            }

            StageIdManager.StageLevelEnum stageLevel = StageIdManager.NowStageLevel;
            bool isSuccess = assembleRootCtrl.SaveKotonoha(nowStageId, stageLevel);

            if(!isSuccess)
            {
                objConditionAlertCanvas.SetActive(true);
                return;
            }

            Debug.Log("コトノハデータ保存 stageId : " + nowStageId.ToString());
        }

        /// <summary>
        /// コトノハのロード
        /// </summary>
        public void LoadKotonoha(StageIdManager.StageIdEnum stageId, StageIdManager.StageLevelEnum stageLevel, bool isUseIf, bool isUseLoop, bool isUseFunction, List<KotonohaInfo> programStepList)
        {
            // With save data present, it stores the list, refills the bag, restores the assembly
            // from the save, and passes the restored program to the stage UI. Without save data,
            // it builds the fresh form from the list.
            if (SaveDataManager.ExistKotonohaData(stageId, stageLevel))
            {
                _programStepList = programStepList;
                SetKotonohaToBag(programStepList);
                assembleRootCtrl.LoadKotonoha(stageId, stageLevel);
                stageUICtrl.SetProgramCode();
            }
            else
            {
                SetProgramStepList(programStepList);
            }
        }

        /// <summary>
        /// Changes availability only for the FuncFightAndPickupFruit kotonoha, and only in
        /// Stage_2_1. For example, LockKotonoha(true, FuncFightAndPickupFruit) sets that entry's
        /// IsUse to false. Any other id or stage changes nothing.
        /// </summary>
        public void LockKotonoha(bool isLock, KotonohaIdManager.KotonohaId kotonohaId)
        {
            if (_programStepList == null) {
                return;
            }

            if (StageIdManager.NowStageId != StageIdManager.StageIdEnum.Stage_2_1)
            {
                return;
            }

            foreach (KotonohaInfo kotonohaInfo in _programStepList)
            {
                // Only the first matching entry in the stored list is updated. The method then
                // returns without touching the bag or the assembly.
                if (kotonohaInfo.Id == KotonohaIdManager.KotonohaId.FuncFightAndPickupFruit && kotonohaId == KotonohaIdManager.KotonohaId.FuncFightAndPickupFruit)
                {
                    kotonohaInfo.IsUse = !isLock;
                    Debug.Log("「たたかって実を拾う」関数コトノハのIsUse状態:" + kotonohaInfo.IsUse);
                    return;
                }
            }
        }

        /// <summary>
        /// In Stage_3_1 only, this gives the condition list to the first If or Loop entry whose
        /// type equals the given type. For example, with type Loop and a list holding an If entry
        /// and then a Loop entry, the If entry is skipped and the Loop entry is changed. The list
        /// is stored by reference, not copied.
        /// </summary>
        public void SetConditionsOptions(KotonohaIdManager.KotonohaType type, List<ConditionsInfo> listConditionsInfo)
        {
            if (_programStepList != null && StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_3_1)
            {
                foreach (KotonohaInfo kotonohaInfo in _programStepList)
                {
                    if (kotonohaInfo.Type == KotonohaIdManager.KotonohaType.If || kotonohaInfo.Type == KotonohaIdManager.KotonohaType.Loop)
                    {
                        // Entries of the other of the two types are skipped. If the type is
                        // neither If nor Loop, no stored entry changes.
                        if (type != kotonohaInfo.Type)
                        {
                            continue;
                        }

                        kotonohaInfo.ConditionsInfo = listConditionsInfo;
                        Debug.Log("kotonohaInfo.Type:" + kotonohaInfo.Type);
                        Debug.Log("もし/くりかえしコトノハの中身を変更する(kotonohaInfo.ConditionsInfo.Count):" + kotonohaInfo.ConditionsInfo.Count);
                        break;
                    }
                }
            }

            // The bag and the assembly get the new options in every stage, whether or not a stored
            // entry was changed.
            bagCtrl.SetConditionsOptions(type, listConditionsInfo);
            assembleRootCtrl.SetConditionsOptions(type, listConditionsInfo);
        }

        public int GetMainFunctionChildCount()
        {
            return assembleRootCtrl.GetMainFunctionChildCount();
        }

        public void ShowMoviePanel()
        {
            stageUICtrl.ShowMoviePanel();
        }
    }

    //あるくコトノハの設定情報のリスト
    [System.Serializable]
    public class ConditionsInfo
    {
        /// <summary>
        /// The one piece of data per condition option: a kotonoha id. Lists of these are attached
        /// to KotonohaInfo and passed to the bag and the assembly.
        /// </summary>
        public KotonohaIdManager.KotonohaId Id;

        public ConditionsInfo(KotonohaIdManager.KotonohaId kotonohaId)
        {
            Id = kotonohaId;
        }
    }

    ///コトノハの種類・ID・条件をリスト化するクラス
    [System.Serializable]
    public class KotonohaInfo
    {
        /// <summary>
        /// The same type value SetConditionsOptions compares against If and Loop.
        /// </summary>
        public KotonohaIdManager.KotonohaType Type;
        public KotonohaIdManager.KotonohaId Id;
        /// <summary>
        /// Null unless a list is passed in. SetConditionsOptions may later replace it with a shared
        /// list.
        /// </summary>
        public List<ConditionsInfo> ConditionsInfo;
        /// <summary>
        /// True by default. LockKotonoha turns it off or back on for one function kotonoha.
        /// </summary>
        public bool IsUse;

        public KotonohaInfo(KotonohaIdManager.KotonohaType kotonohaType, KotonohaIdManager.KotonohaId kotonohaId, List<ConditionsInfo> conditionsInfo = null, bool isUse = true)
        {
            Type = kotonohaType;
            Id = kotonohaId;
            ConditionsInfo = conditionsInfo;
            IsUse = isUse;
        }
    }
}
