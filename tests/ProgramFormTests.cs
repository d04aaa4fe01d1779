/*
 * Tests the program form on the DummyParent screen, where CollectButton opens it. The constructor
 * fixes player 0 and stage 1_1 at Normal, so saves go to the ID0_Stage_1_1Normal_KotonohaStep key.
 * Blocks are moved with host drag commands, and a frame's kind is chosen by typing an index into
 * its dropdown. Results are read from ProgramFormCtrl.GetProgramCode through Code, or from the
 * ShowProgram text through Shown. Some tests call form methods directly, such as SaveKotonoha,
 * SetProgramStepList and LoadKotonoha.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ProgLinkHost;
using TELRIRIX.ProgLink.Common;
using TELRIRIX.ProgLink.ProgramForm;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TELRIRIX.ProgLink.Common.KotonohaIdManager;

namespace ProgLink.Tests
{
    /// <summary>The program form through the DummyParent test screen, as a player drags blocks in it.</summary>
    public class ProgramFormTests : GameTest
    {
        private const string Main = "FunctionFrame_999FuncMain";
        /// <summary>
        /// The bag holds two blocks with id 0; these names pick the first and the second, which act
        /// as the If and the Loop frame.
        /// </summary>
        private const string If = "Kotonoha_000None#1", Loop = "Kotonoha_000None#2";

        /// <summary>
        /// Runs after GameTest's constructor, so these statics are set on the fresh save before any
        /// scene starts.
        /// </summary>
        public ProgramFormTests()
        {
            ConfigManager.PlayerID = 0;
            StageIdManager.NowStageId = StageIdManager.StageIdEnum.Stage_1_1;
            StageIdManager.NowStageLevel = StageIdManager.StageLevelEnum.Normal;
        }

        private static ProgramFormCtrl Form => PFCommon.ProgramForm.GetComponent<ProgramFormCtrl>();

        private static void Open()
        {
            Start("DummyParent");
            Do("click CollectButton", "wait 0.1");
        }

        /// <summary>The program as "Type:Id:BlockSize", function calls marked.</summary>
        private static string Code() => string.Join(" ", Form.GetProgramCode().Select(s => $"{s.kotonohaType}:{s.kotonohaId}:{s.blockSize}" + (s.isFunctionCall ? ":call" : "")));

        /// <summary>What OnShowProgram prints, hash codes left out (they are instance ids).</summary>
        private static string Shown()
        {
            Do("click ShowProgramButton");
            return Regex.Replace(Find("ProgramText").GetComponent<Text>().text, @"HashCode:-?\d+", "HashCode:#");
        }

        /// <summary>
        /// The bag fills with 16 sample blocks: ids 100 to 106, two 0s, and 400 to 406. The first 0
        /// carries conditions 200 to 206 and the second 302 to 308, and the assembly area starts
        /// with the main frame.
        /// </summary>
        [Fact]
        public void OpeningTheFormFillsTheBagWithTheSampleBlocksAndAMainFrame()
        {
            Open();
            List<KotonohaInfo> bag = PFCommon.BagCtrl.transform.Cast<Transform>().Select(t => t.GetComponent<KotonohaCtrl>().KotonohaInfo).ToList();
            Assert.Equal(16, bag.Count);
            Assert.Equal(new[] { 100, 101, 102, 103, 104, 105, 106, 0, 0, 400, 401, 402, 403, 404, 405, 406 }, bag.Select(k => (int)k.Id));
            Assert.Equal(Enumerable.Range(200, 7), bag[7].ConditionsInfo.Select(c => (int)c.Id));
            Assert.Equal(Enumerable.Range(302, 7), bag[8].ConditionsInfo.Select(c => (int)c.Id));
            Assert.Equal(Main, Find("AssembleRoot").transform.GetChild(0).name);

            // A locked entry (IsUse false) gives a grey block that takes no raycast.
            Form.SetProgramStepList(new List<KotonohaInfo> { new KotonohaInfo(KotonohaType.Order, KotonohaId.Fight), new KotonohaInfo(KotonohaType.Function, KotonohaId.FuncFight, null, false) });
            Do("wait 0.1");
            Assert.Equal(2, PFCommon.BagCtrl.transform.childCount);
            Image locked = Find("Kotonoha_405FuncFight").GetComponent<Image>();
            Assert.Equal(Color.gray, locked.color);
            Assert.False(locked.raycastTarget);
            Assert.True(Find("Kotonoha_405FuncFight/ImageLock").GetComponent<Image>().enabled);
            Assert.True(Find("Kotonoha_111Fight").GetComponent<Image>().raycastTarget);
        }

        /// <summary>
        /// BlockSize counts a frame plus everything it holds: main is 1 + MoveForward 1 + TurnRight
        /// 1 + If 1 + Loop 2 (itself and TurnLeft) + call 1 = 7. Dragging a function block in adds
        /// a call step, and its own function frame follows main.
        /// </summary>
        [Fact]
        public void DraggingBlocksBuildsOrdersFramesAndAFunctionCall()
        {
            Open();
            Do($"drag Kotonoha_100MoveForward {Main}", $"drag Kotonoha_101TurnRight {Main}", $"drag {If} {Append}");

            // Saving (what Accept does after the stage's check) with a kind not chosen: the condition alert.
            Form.SaveKotonoha();
            GameObject alert = Find("ConditionAlertCanvas");
            // No key is written while the If has no kind chosen.
            Assert.False(PlayerPrefs.HasKey("ID0_Stage_1_1Normal_KotonohaStep"));
            Do("click ConditionAlertCloseButton", "wait 1");
            Assert.False(alert.activeSelf);

            // Typing an index into a frame's dropdown picks its kind: here the If becomes
            // IfFruitFeet and the Loop becomes LoopDeadItto.
            Do("click IF/ExplainButton", "type IF/Dropdown 2",
                $"drag {Loop} {Append}", "drag Kotonoha_102TurnLeft FOR", "click FOR/ExplainButton", "type FOR/Dropdown 1",
                $"drag Kotonoha_400FuncPickUp {Append}", "wait 0.5");
            Assert.Equal("Function:FuncMain:7 Order:MoveForward:1 Order:TurnRight:1 If:IfFruitFeet:1 Loop:LoopDeadItto:2 Order:TurnLeft:1 "
                + "Order:FuncPickUp:1:call Function:FuncPickUp:1", Code());

            // Moving an item into the If, and deleting the Loop with what it holds.
            Do("drag StepItem_101TurnRight IF", "drag FOR DeleteItemArea", "wait 0.5");
            // Deleting the Loop also removed the TurnLeft inside it, so main is now 1 +
            // MoveForward 1 + If 2 + call 1 = 5.
            Assert.Equal("Function:FuncMain:5 Order:MoveForward:1 If:IfFruitFeet:2 Order:TurnRight:1 Order:FuncPickUp:1:call Function:FuncPickUp:1", Code());
        }

        /// <summary>
        /// Before the form has been opened, and again once a frame has no kind chosen, the print
        /// shows the no-program message instead of step lines.
        /// </summary>
        [Fact]
        public void ShowProgramPrintsOneStepDataLinePerStep()
        {
            Start("DummyParent");
            Assert.Equal("プログラムが作成されていません。", Shown());   // no form opened yet
            Open();
            Do($"drag Kotonoha_100MoveForward {Main}");
            // Main's BlockSize 2 is itself plus MoveForward, and each line ends with a newline.
            Assert.Equal("[Type:Function, Id:FuncMain, Name:メイン, BlockSize:2, HashCode:#, DropdownItem:null, FunctionCall:False, EndBlock:False]\n"
                + "[Type:Order, Id:MoveForward, Name:前(まえ)へ進(すす)む, BlockSize:1, HashCode:#, DropdownItem:null, FunctionCall:False, EndBlock:False]\n", Shown());

            // A frame whose kind is not chosen: no program.
            Do($"drag {Loop} {Append}");
            Assert.Equal("プログラムが作成されていません。", Shown());
        }

        /// <summary>
        /// With nothing placed, Close closes at once; with changes, it shows the save alert.
        /// SaveKotonoha writes the JSON, which holds 308 for the Loop's kind. After a new load of
        /// the scene, LoadKotonoha rebuilds the same steps, and Reset then leaves only the main
        /// frame.
        /// </summary>
        [Fact]
        public void SavedProgramIsKeptAndReloadsAfterANewSceneLoad()
        {
            Open();
            Do("click CloseButton", "wait 1");
            Assert.False(PFCommon.ProgramForm.activeSelf); // nothing placed, nothing saved: closes at once

            Do("click CollectButton", "wait 0.1", $"drag Kotonoha_101TurnRight {Main}", $"drag {Loop} {Append}", "click FOR/ExplainButton", "type FOR/Dropdown 6",
                "drag Kotonoha_100MoveForward FOR", "click CloseButton", "wait 1");
            Assert.True(Find("SaveAlertCanvas").activeSelf); // unsaved changes: asks first
            Do("click SaveAlertNoButton", "wait 1");
            Form.SaveKotonoha();
            string json = PlayerPrefs.GetString("ID0_Stage_1_1Normal_KotonohaStep");
            Assert.Contains("\"kotonohaId\":308", json);
            string shown = Shown();
            Do("click CloseButton", "wait 1");
            Assert.False(PFCommon.ProgramForm.activeSelf);

            Open();
            PFCommon.AssembleRootCtrl.LoadKotonoha(StageIdManager.NowStageId, StageIdManager.NowStageLevel);
            Assert.Equal(shown, Shown());
            // Four newline-ended lines: main, TurnRight, the Loop and MoveForward.
            Assert.Equal(4, shown.Split('\n').Length - 1);

            Do("click ResetButton", "wait 0.1");
            Assert.Equal("Function:FuncMain:1", Code());
        }

        /// <summary>
        /// Small scales the bag to 0.7 with 3 columns, then to 0.52 with 4 after two more presses.
        /// Three Big presses from there bring it back to 1 with 2 columns.
        /// </summary>
        [Fact]
        public void BigAndSmallButtonsScaleTheBagAndSetItsColumns()
        {
            Open();
            Transform bag = PFCommon.BagCtrl.transform;
            Do("click SmallButton");
            Assert.Equal(0.7f, bag.localScale.x, 3);
            Assert.Equal(3, bag.GetComponent<GridLayoutGroup>().constraintCount);
            Do("click SmallButton", "click SmallButton");
            Assert.Equal(0.52f, bag.localScale.x, 3);
            Assert.Equal(4, bag.GetComponent<GridLayoutGroup>().constraintCount);
            Do("click BigButton", "click BigButton", "click BigButton");
            Assert.Equal(1f, bag.localScale.x, 3);
            Assert.Equal(2, bag.GetComponent<GridLayoutGroup>().constraintCount);
        }

        /// <summary>
        /// The If in main has depth 2, the Loop in it 3 and the inner If 4. At depth 4, the inner
        /// If's room holds only the order and not the dropped Loop. Moving the Loop out to main
        /// recomputes the depths of it and its If to 2 and 3.
        /// </summary>
        [Fact]
        public void FramesNestFourDeepAtMostAndTakeOnlyOrdersAtTheBottom()
        {
            Open();
            Do($"drag {If} {Append}", $"drag {Loop} IF", $"drag {If} FOR", $"drag {Loop} IF#2/ConditionsHeader", "drag Kotonoha_100MoveForward IF#2/ConditionsHeader");
            ConditionsFrameCtrl inner = Find("IF#2").GetComponent<ConditionsFrameCtrl>();
            Assert.Equal(4, inner.frameLayerNo);
            Assert.Equal(new[] { "StepItem_100MoveForward" }, inner.stepItemRoom.Cast<Transform>().Select(t => t.name));

            // Moved out to the main frame, the Loop and the If in it get their depths again.
            Do($"drag FOR {Append}", "wait 0.1");
            Assert.Equal(2, Find("FOR").GetComponent<ConditionsFrameCtrl>().frameLayerNo);
            Assert.Equal(3, Find("IF#2").GetComponent<ConditionsFrameCtrl>().frameLayerNo);
        }

        /// <summary>
        /// OnBeginDrag is called directly and fades the frame to alpha 0.2 while the hover copy
        /// exists. Clicking the copy ends the drag, which restores alpha 1 and removes the copy, so
        /// Find then throws.
        /// </summary>
        [Fact]
        public void PressingTheHoverCopyEndsAFunctionFrameDrag()
        {
            Open();
            Do($"drag Kotonoha_403FuncDefeatEnemy {Append}", "wait 0.1");
            GameObject frame = Find("FunctionFrame_403FuncDefeatEnemy");
            frame.GetComponent<FrameDelete>().OnBeginDrag(new PointerEventData(EventSystem.current) { position = frame.transform.position });
            Assert.Equal(0.2f, frame.GetComponent<Image>().color.a, 3);
            Do("click FunctionFrame_403FuncDefeatEnemy_Hover", "wait 0.1");
            Assert.Equal(1f, frame.GetComponent<Image>().color.a, 3);
            Assert.ThrowsAny<System.Exception>(() => Host.Find("FunctionFrame_403FuncDefeatEnemy_Hover"));
        }

        /// <summary>
        /// SetConditionsOptions for the If type replaces the options of an If even when it sits
        /// inside a Loop, so the dropdown then lists the two given options.
        /// </summary>
        [Fact]
        public void NewConditionOptionsReachAnIfInsideALoop()
        {
            Open();
            Do($"drag {Loop} {Append}", $"drag {If} FOR", "click IF/ExplainButton", "type IF/Dropdown 1");
            var options = new List<ConditionsInfo> { new ConditionsInfo(KotonohaId.IfEnemyFront), new ConditionsInfo(KotonohaId.IfPoisonFeet) };
            Form.SetConditionsOptions(KotonohaType.If, options);
            Assert.Equal(2, Find("IF/Dropdown").GetComponent<TMPro.TMP_Dropdown>().options.Count);
        }
    }
}
