/*
 * Plays the Collect stage end to end through the host. Each test sets the player and stage statics
 * (through NewPlayer and ContinueToStageSelect, through Stage, or by hand), loads the scene,
 * builds a program with Program, presses the run buttons and advances time with waits or RunUntil.
 * Results are read back live from the scene: Itto's rounded map cell, the order balloons, the
 * result popups and the character's message. What was saved is read from StageIdManager and
 * PlayerPrefs. The last test skips the runner and calls CollectObjectsCtrl directly to check how
 * damage to a bacteria changes its cell.
 */
using System.Linq;
using ProgLinkHost;
using TELRIRIX.ProgLink.Collect;
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using Xunit;
using static TELRIRIX.ProgLink.Common.StageIdManager;

namespace ProgLink.Tests
{
    /// <summary>The stage runner on the Collect scene and the result popup's test screen.</summary>
    public class CollectTests : GameTest
    {
        // 1_1: fight the bacteria, pick its fruit, then jump the two pits to the goal.
        private static readonly string[] Solve1_1 = { "100MoveForward", "111Fight", "100MoveForward", "103Squat", "104Grab", "105StandUp", "102TurnLeft",
            "103Squat", "109JumpForward", "110LandForward", "103Squat", "109JumpForward", "110LandForward" };

        // 1_1 without picking the fruit: the goal is reached, the stage fails.
        private static readonly string[] GoalWithoutFruit = { "100MoveForward", "111Fight", "100MoveForward", "102TurnLeft",
            "103Squat", "109JumpForward", "110LandForward", "103Squat", "109JumpForward", "110LandForward" };

        /// <summary>
        /// Read again on each use, so it follows Itto while time runs; the map's y axis is the
        /// scene's z, which is why Cell pairs x with z.
        /// </summary>
        private static Vector3 Itto => Find("Itto").transform.localPosition;

        /// <summary>Itto's cell (x, y on the map).</summary>
        private static (int, int) Cell => ((int)System.Math.Round(Itto.x), (int)System.Math.Round(Itto.z));

        /// <summary>The order balloons now over Itto.</summary>
        private static string[] Orders() => Host.ActiveObjects().Where(g => g.name == "OrderText").Select(g => TMProRubyUtil.GetExpandText(g.GetComponent<TextMeshProRuby>().Text)).ToArray();

        /// <summary>
        /// Goes the player's way: a new player, Continue to the stage select, then the 1_1 panel at
        /// Normal level. Program's Accept then saves the steps under player 0's key for this stage,
        /// which the next assert checks by finding the fight block's id 111 in the JSON.
        /// </summary>
        [Fact]
        public void Stage1_1FromTheTitleIsSolvedByAProgramBuiltInTheForm()
        {
            NewPlayer("たろう");
            ContinueToStageSelect();
            Do("click StagePanel_1_1", "click NormalButton", "wait 2");
            Assert.Equal("Collect", EngineLoop.SceneName);

            Program(Solve1_1);
            Assert.Contains("\"kotonohaId\":111", PlayerPrefs.GetString("ID0_Stage_1_1Normal_KotonohaStep"));
            Do("click PlayPauseButton", "wait 2.5");
            // The runner waits on the walk: its balloon still shows, the fight's not yet, Itto on the way to (2, 0).
            Assert.Equal(new[] { "前(まえ)へ進(すす)む" }, Orders());
            // Itto starts at x 1, so this range shows the first step under way but not finished.
            Assert.InRange(Itto.x, 1.5f, 1.95f);
            // RunUntil advances half a second at a time for up to 90 seconds and fails the test if
            // the win popup never shows.
            RunUntil(() => Active("ResultWinUI"));
            Assert.True(Active("NextStageMessage"));
            // The goal cell the solution ends on.
            Assert.Equal((3, 4), Cell);
            // Clearing Normal unlocks the next stage; the raw JSON check confirms the status also
            // reached the saved string.
            Assert.Equal(StageStatusType.Cleared, GetStageStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal));
            Assert.Equal(StageStatusType.UnLockedFirst, GetStageStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal));
            Assert.Contains("{\"id\":2,\"level\":1,\"status\":2}", PlayerPrefs.GetString("ID0_StageStatus"));
            Do("click LinkleButton");
            Assert.StartsWith("やったね", Shown("LinkleMessage"));
        }

        [Fact]
        public void PausePlayFastAndStop()
        {
            Stage("Collect", StageIdEnum.Stage_1_1);
            Program("100MoveForward", "100MoveForward");
            Do("click PlayPauseButton", "click PlayPauseButton");   // the second press lands on the panel's shadow
            Do("wait 2");
            // Since the second press missed the button, the run is still going and the button
            // shows its pause icon.
            Assert.True(Active("IconPause"));

            Do("click PlayPauseButton");
            // Pausing opens the pause screen and sets Time.timeScale to 0, so three seconds of
            // waiting leave Itto's x unchanged.
            Assert.True(Active("PauseCanvas(Clone)") && Active("IconPlay"));
            float x = Itto.x;
            Do("wait 3");
            Assert.Equal((0f, x), (Time.timeScale, Itto.x));

            // The pause screen covers the buttons: it takes the press and passes it on to the button under it.
            Do("click PlayPauseButton", "wait 1");
            Assert.False(Active("PauseCanvas(Clone)"));
            Assert.True(Itto.x > x && Active("IconPause"));
            // Fast runs the game at three times speed, so two seconds bring Itto to (2, 0).
            Do("click FastButton");
            Assert.Equal(3f, Time.timeScale);
            Do("wait 2");
            Assert.Equal((2, 0), Cell);

            // The second step walks into the bacteria: Itto bumps and stays; stop puts him back.
            Do("wait 2");
            Assert.Equal((2, 0), Cell);
            Do("click StopButton", "wait 0.5");
            // Stop restores normal speed and resets the run: Itto is back on the start cell (1, 0)
            // and the bacteria is still there.
            Assert.Equal((1f, (1, 0)), (Time.timeScale, Cell));
            Assert.True(Active("IconPlay") && Active("BacteriaBody"));
        }

        /// <summary>
        /// The goal is reached at (3, 4) without the fruit, so the lose popup shows and the status
        /// stays UnLockedFirst. Stop then Play replays the same saved program from the start cell,
        /// with the same outcome.
        /// </summary>
        [Fact]
        public void AGoalWithoutTheFruitFailsAndStopAndPlayRunsItAgain()
        {
            Stage("Collect", StageIdEnum.Stage_1_1);
            Program(GoalWithoutFruit);
            Do("click PlayPauseButton");
            RunUntil(() => Active("ResultLoseUI"));
            Assert.Equal((3, 4), Cell);
            Assert.Equal(StageStatusType.UnLockedFirst, GetStageStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal));
            // After the popup is closed, the character button's message opens with the loss
            // wording.
            Do("click ResultLoseCloseButton", "wait 1", "click LinkleButton");
            Assert.StartsWith("ざんねん", Shown("LinkleMessage"));

            Do("click StopButton", "wait 1");
            Assert.Equal((1, 0), Cell);
            Do("click PlayPauseButton");
            RunUntil(() => Active("ResultLoseUI"));
            // A second loss changes nothing either.
            Assert.Equal(StageStatusType.UnLockedFirst, GetStageStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal));

            // After the loss, a program that stops short of the goal ends the run with no result.
            Do("wait 6", "click ProgrammingButton", "wait 1", "click ResetButton");
            // Reset emptied the main frame, so only this one move runs; Itto stops on (2, 0) and
            // no result popup appears.
            Program("100MoveForward");
            Do("click PlayPauseButton", "wait 10");
            Assert.Equal((2, 0), Cell);
            Assert.False(Active("ResultUI(Clone)"));
        }

        /// <summary>
        /// After the first fruit, the program turns right, fights a second bacteria and grabs what
        /// it left, which is poison. The run ends in a loss at once, the message mentions poison,
        /// and the stage still reads Locked.
        /// </summary>
        [Fact]
        public void Stage2_1PoisonPickedUpLosesAtOnce()
        {
            Stage("Collect", StageIdEnum.Stage_2_1);
            Program("100MoveForward", "111Fight", "100MoveForward", "103Squat", "104Grab", "105StandUp", "101TurnRight",
                "100MoveForward", "111Fight", "100MoveForward", "103Squat", "104Grab");
            Do("click PlayPauseButton");
            RunUntil(() => Active("ResultLoseUI"));
            Do("click ResultLoseCloseButton", "wait 1", "click LinkleButton");
            Assert.Contains("毒", Shown("LinkleMessage"));
            Assert.Equal(StageStatusType.Locked, GetStageStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Normal));
        }

        /// <summary>
        /// The tutorial's explanation panels advance on their own or as the player acts: PanelEx00
        /// with no back button, 01 after five seconds, 02 when the form opens, 04 after three
        /// moves, 06 on accept, 08 on play. Three moves win at (3, 0), the close returns to Title,
        /// and the ID-1 status key stays empty.
        /// </summary>
        [Fact]
        public void TutorialFromTheTrialListIsWonWithThreeSteps()
        {
            Start("Title");
            Do("click AgreeButton", "wait 1", "click SettingButton", "wait 1", "click TrialButton", "wait 1", "click TutorialButton", "wait 1");
            Assert.True(Active("PanelEx00") && !Active("BackButton"));
            Do("wait 5");
            Assert.True(Active("PanelEx01"));
            Do("click ProgrammingButton", "wait 1");
            Assert.True(Active("PanelEx02"));
            Do($"drag Kotonoha_100MoveForward {Append}", $"drag Kotonoha_100MoveForward {Append}", $"drag Kotonoha_100MoveForward {Append}");
            Assert.True(Active("PanelEx04"));
            Do("click AcceptButton", "wait 1");
            Assert.True(Active("PanelEx06"));
            Do("click PlayPauseButton", "wait 0.5");
            Assert.True(Active("PanelEx08"));
            RunUntil(() => Active("ResultWinUI"));
            Assert.Equal((3, 0), Cell);
            Assert.True(Find("TutorialCloseText").GetComponent<UnityEngine.UI.Text>().enabled);
            Do("click ResultWinCloseButton", "wait 1");
            Assert.Equal("Title", EngineLoop.SceneName);
            Assert.Equal("", PlayerPrefs.GetString("ID-1_StageStatus"));
        }

        /// <summary>
        /// Ten steps walk the demo maze to (0, 4) and win; as with the tutorial, nothing is written
        /// under the ID-1 status key.
        /// </summary>
        [Fact]
        public void DemoFromTheTrialListWalksTheMazeAndSavesNoStatus()
        {
            Start("Title");
            Do("click AgreeButton", "wait 1", "click SettingButton", "wait 1", "click TrialButton", "wait 1", "click DemoButton", "wait 1");
            Assert.Equal(StageIdEnum.Stage_Demo_1, NowStageId);
            Program("100MoveForward", "100MoveForward", "101TurnRight", "100MoveForward", "102TurnLeft", "100MoveForward", "101TurnRight",
                "100MoveForward", "100MoveForward", "100MoveForward");
            Do("click PlayPauseButton");
            RunUntil(() => Active("ResultWinUI"));
            Assert.Equal((0, 4), Cell);
            Do("click LinkleButton");
            Assert.StartsWith("ゴールできたね", Shown("LinkleMessage"));
            Assert.Equal("", PlayerPrefs.GetString("ID-1_StageStatus"));
        }

        /// <summary>
        /// Sets the statics by hand as Stage does, but marks the mission succeeded first, so the
        /// Collect scene offers the addition stage. Pressing it reloads Collect at Addition level
        /// with the button gone; Back then Yes returns to the stage select with NowStageId set to
        /// None.
        /// </summary>
        [Fact]
        public void AdditionReloadAfterANormalClearAndBackToStageSelect()
        {
            ConfigManager.PlayerID = 0;
            Init();
            NowStageId = StageIdEnum.Stage_2_1;
            NowStageLevel = StageLevelEnum.Normal;
            SetMissionSucceeded();
            NowPreviousStatus = PreviousStatusEnum.StageSelect;
            Start("Collect");
            Do("click AdditionStageButton", "wait 1.5");
            Assert.Equal(("Collect", StageLevelEnum.Addition), (EngineLoop.SceneName, NowStageLevel));
            Assert.EndsWith("追加(ついか)ミッション", Shown("StageName"));
            Assert.False(Active("AdditionStageButton"));

            Do("click BackButton", "wait 0.5", "click YesButton", "wait 1.5");
            Assert.Equal(("StageSelect", StageIdEnum.None), (EngineLoop.SceneName, NowStageId));
        }

        /// <summary>
        /// The success popup shows both its groups and the placeholder stage name, and is gone
        /// after 5.1 seconds without a press; the failed popup then shows on its own.
        /// </summary>
        [Fact]
        public void ResultTestScreenShowsEachPopupAndItClosesItself()
        {
            Start("ResultUITest");
            Do("click PopSuccessButton");
            Assert.True(Active("ResultWinUI") && Active("NextStageGroup") && Active("AdditionMissionGroup") && !Active("ResultLoseUI"));
            Assert.Equal("ステージ名", Find("ResultWinStageName").GetComponent<UnityEngine.UI.Text>().text);
            Do("wait 5.1");
            Assert.False(Active("ResultUI(Clone)"));
            Do("click PopFailedButton");
            Assert.True(Active("ResultLoseUI") && !Active("ResultWinUI"));
        }

        /// <summary>
        /// On stage 3_1, the bacteria at (3, 2) blocks its cell while it has any hp and hides what
        /// it holds. At hp 0 the cell turns to Fruit and becomes passable. TakeFruit hands the
        /// fruit over once and returns None after that, and the fruit object leaves the scene a
        /// moment later. info is read again after the hits, so BacteriaInfo reflects the live hp.
        /// </summary>
        [Fact]
        public void ABacteriaBlocksItsCellUntilItsHpIsGoneThenShowsWhatItHeld()
        {
            Stage("Collect", StageIdEnum.Stage_3_1);
            var objects = Find("CollectObjects").GetComponent<CollectObjectsCtrl>();
            var cell = new Vector2Int(3, 2);
            BacteriaInfo info = objects.GetBacteriaInfo(cell);
            Assert.InRange(info.Hp, 2, 4);
            // Hits from Hp down to 2, leaving exactly 1 hp: with Hp 3 the loop runs for 3 and 2,
            // which is two hits.
            for (int hp = info.Hp; hp > 1; hp--) objects.SetDamageBacteria(info.Id, 1);
            Assert.Equal(CollectMapManager.TerrainType.Bacteria, CollectMapManager.GetTerrainType(cell));
            Assert.False(objects.IsShowFruit(cell) || objects.IsShowPoison(cell) || CollectMapManager.IsPassableBlock(cell));

            objects.SetDamageBacteria(info.Id, 1);
            // This hit lands on a bacteria already at 0, and hp stays at 0 rather than going
            // below.
            objects.SetDamageBacteria(info.Id, 1);
            Assert.Equal(0, info.Hp);
            Assert.Equal(CollectMapManager.TerrainType.Fruit, CollectMapManager.GetTerrainType(cell));
            Assert.True(objects.IsShowFruit(cell) && CollectMapManager.IsPassableBlock(cell));
            int fruit = Host.ActiveObjects().Count(g => g.name.EndsWith("Fruit"));

            BacteriasCtrl.FruitType taken = objects.TakeFruit(info.Id);
            Assert.NotEqual(BacteriasCtrl.FruitType.None, taken);
            Assert.Equal(BacteriasCtrl.FruitType.None, objects.TakeFruit(info.Id));
            Assert.False(objects.IsShowFruit(cell));
            // The fruit object's removal shows only after a short wait.
            Do("wait 0.1");
            Assert.True(Host.ActiveObjects().Count(g => g.name.EndsWith("Fruit")) < fruit);

            // The poison bacteria leaves poison in its cell.
            BacteriaInfo poison = new[] { new Vector2Int(1, 0), new Vector2Int(1, 2) }.Select(objects.GetBacteriaInfo)
                .First(b => b.ShowPoison > 0);
            // Here the loop runs Hp times, down to 0, so the poison bacteria dies: its cell
            // becomes Poison and TakeFruit returns Poison instead of a fruit.
            for (int hp = poison.Hp; hp > 0; hp--) objects.SetDamageBacteria(poison.Id, 1);
            Assert.Equal(CollectMapManager.TerrainType.Poison, CollectMapManager.GetTerrainType(poison.Pos));
            Assert.True(objects.IsShowPoison(poison.Pos) && !objects.IsShowFruit(poison.Pos));
            Assert.Equal(BacteriasCtrl.FruitType.Poison, objects.TakeFruit(poison.Id));
        }
    }
}
