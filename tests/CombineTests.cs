/*
 * Tests that drive the Combine scene through inherited GameTest helpers, acting as a player would:
 * load a stage, tap fruit to split it, build a program, play it, then check the result. Fruit is
 * read from the children of a named area and turned into colour-and-number labels, so table
 * assertions compare label arrays in child order. Other checks cover the animations recorded for
 * Itto and the stands, the result panels, the gear shown, the saved stage status and the hint
 * text.
 */
using System.Linq;
using ProgLinkHost;
using TELRIRIX.ProgLink.Combine;
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using Xunit;
using static TELRIRIX.ProgLink.Common.StageIdManager;

namespace ProgLink.Tests
{
    /// <summary>The Combine scene: stages 1_2 (colours), 2_2 (numbers after splitting) and 3_2 (polishing), the blast and the table left empty.</summary>
    public class CombineTests : GameTest
    {
        /// <summary>
        /// Drag sources for a new IF and a new FOR block; after each drag the tests address the
        /// placed block by its IF or FOR name.
        /// </summary>
        private const string If = "Kotonoha_000None#1", Loop = "Kotonoha_000None#2";

        /// <summary>A player's stage, loaded as the stage select does; waits out the opening that lays out the fruit.</summary>
        private static void Stage(StageIdEnum id)
        {
            Stage("Combine", id);
            // 3.5 seconds outlasts the opening that deals the fruit, so fruit is on the table
            // before a test taps.
            Do("wait 3.5");
        }

        /// <summary>The fruit in an area (InputItems: the table, FilterItems: Itto's hands), as colour and number: "あか4".</summary>
        private static string[] Fruits(string area) => Items(area).Select(Label).ToArray();

        /// <summary>
        /// Reads only direct children, in transform order, and expects every child to carry a
        /// CombineFruitCtrl.
        /// </summary>
        private static CombineFruitCtrl[] Items(string area) => Find(area).transform.Cast<Transform>().Select(t => t.GetComponent<CombineFruitCtrl>()).ToArray();

        /// <summary>
        /// Any colour other than red is labelled あお, so a red 4 reads "あか4".
        /// </summary>
        private static string Label(CombineFruitCtrl fruit) => (fruit.FruitInfo.Color == FruitIdManager.FruitColor.Red ? "あか" : "あお") + fruit.FruitInfo.Number;

        /// <summary>Taps the first fruit on the table so labelled, as a player taps it.</summary>
        private static void Tap(string fruit) =>
            Do("click " + Items("InputItems").First(f => Label(f) == fruit).name);

        [Fact]
        public void Stage1_2FromTheStageSelectIsSolvedByColourAfterSplittingTheFruit()
        {
            NewPlayer("たろう");
            // Marking 1_1 Normal as succeeded and continuing lands on the stage select with 1_2
            // open.
            NowStageId = StageIdEnum.Stage_1_1;
            NowStageLevel = StageLevelEnum.Normal;
            SetMissionSucceeded();
            ContinueToStageSelect();
            Do("click StagePanel_1_2", "click NormalButton", "wait 2");
            Assert.Equal("Combine", EngineLoop.SceneName);

            // The opening lays the fruit on the table, then unlocks the control panel.
            Assert.Empty(Fruits("InputItems"));
            // While the shadow image is enabled, the control panel is locked for the opening.
            Assert.True(Find("ControlPanelShadow").GetComponent<UnityEngine.UI.Image>().enabled);
            RunUntil(() => Fruits("InputItems").Length > 0, 3);
            Assert.Equal(new[] { "あか4", "あお5" }, Fruits("InputItems"));
            Assert.False(Find("ControlPanelShadow").GetComponent<UnityEngine.UI.Image>().enabled);

            // Red 4 into four 1s, blue 5 into 2 and 3: the signs ask for red 1, 1 and blue 3.
            Tap("あか4");
            Tap("あか2");
            Tap("あか2");
            Tap("あお5");
            // Traced: red 4 splits into 2 and 2, each red 2 into 1 and 1, giving four red 1s; blue
            // 5 splits into 3 and 2.
            Assert.Equal(new[] { "あか1", "あか1", "あか1", "あか1", "あお3", "あお2" }, Fruits("InputItems"));
            // Traced: two red 1s go to the red stand; the pick-up-2 block takes blue 2 and Itto
            // eats it; blue 3 goes to the blue stand. Two red 1s stay on the table, as checked
            // below.
            Program("116PickUpRedFruit", "113PutOnRedPedestal", "116PickUpRedFruit", "113PutOnRedPedestal", "120PickUp2Fruit", "137EatFruit",
                "118PickUpBlueFruit", "114PutOnBluePedestal");
            Do("click PlayPauseButton");
            RunUntil(() => Active("ResultWinUI"));
            Assert.True(Active("NextStageMessage"));

            // Red went to the left (sword) stand, blue to the right (armor) one; both complete: the gear shows.
            Assert.Equal(new[] { "TakeItem", "PutLeft", "TakeItem", "PutLeft", "TakeItem", "EatFruits", "TakeItem", "PutRight", "Clear" }, Played("IttoVer4").SkipWhile(a => a != "TakeItem"));
            Assert.Contains("SuccessSowrd", Played("RedStand"));
            Assert.Contains("SuccessArmor", Played("BlueStand"));
            Assert.Equal(new[] { "あか1", "あか1" }, Fruits("InputItems"));
            Assert.True(Active("SwordWood") && Active("ShoesR") && Active("ShoesL"));
            Assert.Equal(StageStatusType.Cleared, GetStageStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal));
            // Clearing 1_2 Normal also unlocks 1_3 for the first time.
            Assert.Equal(StageStatusType.UnLockedFirst, GetStageStatus(StageIdEnum.Stage_1_3, StageLevelEnum.Normal));
            Do("click ResultWinCloseButton", "wait 1", "click LinkleButton");
            Assert.StartsWith("やったね！赤(あか)と青(あお)の台(だい)がそろった", Shown("LinkleMessage"));
        }

        [Fact]
        public void Stage2_2NumbersAfterSplittingRouteTheRedFruitAndAnEmptyTableFails()
        {
            Stage(StageIdEnum.Stage_2_2);
            Do("click LinkleButton");
            Assert.StartsWith("ふしぎの実(み)をタップして分(わ)けてから", Shown("LinkleMessage"));
            Do("wait 1");
            Assert.True(Active("InternalTutorialCombine"));

            // An even fruit splits in halves, an odd one gives the extra to the second; both keep the colour. A 1 stays whole.
            Tap("あか6");
            Assert.False(Active("InternalTutorial"));
            Assert.True(Active("ManzyuuBalloonText"));
            Assert.Equal(new[] { "あか3", "あか3", "あお7" }, Fruits("InputItems"));
            Tap("あか3");
            Tap("あお7");
            Tap("あか1");
            // Traced: red 6 gives 3 and 3; one red 3 gives 2 and 1; blue 7 gives 4 and 3; the red
            // 1 stays whole. That leaves five fruit.
            Assert.Equal(new[] { "あか2", "あか1", "あか3", "あお4", "あお3" }, Fruits("InputItems"));

            // Red 3 is eaten by its number, red 1 and 2 go on the red stand, blue is eaten: one fruit a play.
            Do("click ProgrammingButton", "wait 1", $"drag Kotonoha_112PickUpFruit {Append}",
                $"drag {If} {Append}", "click IF/ExplainButton", "type IF/Dropdown 0", "drag Kotonoha_113PutOnRedPedestal IF",
                $"drag {If} IF/ConditionsHeader", "click IF#2/ExplainButton", "type IF#2/Dropdown 4", "drag Kotonoha_137EatFruit IF#2",
                $"drag {If} {Append}", "click IF#3/ExplainButton", "type IF#3/Dropdown 9", "drag Kotonoha_137EatFruit IF#3",
                "click AcceptButton", "wait 1");
            // Each play takes one fruit off the table, so the count goes 5, 4, 3, 2 over four
            // plays. The fifth play at the end then ends in a loss.
            for (int left = 5; left > 1; left--)
            {
                Assert.Equal(left, Fruits("InputItems").Length);
                Do("click PlayPauseButton", "wait 1");
                // The count check on the next pass expects 4, which holds only if this tap does
                // not split blue 4 during the run.
                if (left == 5) Tap("あお4");   // locked while the program runs
                // IconPlay shows again once a run ends. The half-second wait comes before the next
                // count and play.
                RunUntil(() => Active("IconPlay"));
                Do("wait 0.5");
            }
            Do("click PlayPauseButton");
            RunUntil(() => Active("ResultLoseUI"));
            Assert.Contains("SuccessSowrd", Played("RedStand"));
            Assert.DoesNotContain("SuccessArmor", Played("BlueStand"));
            // Only three fruit were eaten before the failing play.
            Assert.Equal(new[] { "EatFruits", "EatFruits", "EatFruits", "Fail" }, Played("IttoVer4").Where(a => a == "EatFruits" || a == "Fail"));
            // The stage was opened directly with Stage, and the loss leaves its status Locked.
            Assert.Equal(StageStatusType.Locked, GetStageStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Normal));
            Do("click ResultLoseCloseButton", "wait 1", "click LinkleButton");
            Assert.StartsWith("ざんねん！実(み)の分(わ)けかたと数字(すうじ)", Shown("LinkleMessage"));
        }

        [Fact]
        public void Stage3_2DirtyFruitIsPolishedItsNumberOfTimesThenSorted()
        {
            Stage(StageIdEnum.Stage_3_2);
            Tap("あか7");
            Tap("あお7");
            Tap("あお4");
            // Traced: red 7 gives 4 and 3, blue 7 gives 4 and 3, and the first blue 4 gives 2 and
            // 2.
            Assert.Equal(new[] { "あか4", "あか3", "あお2", "あお2", "あお4", "あお3" }, Fruits("InputItems"));
            Assert.All(Items("InputItems"), f => Assert.True(f.fruitDustCtrl.gameObject.activeSelf));

            // While fruit is on the table: pick one, polish it its number of times, then put 3s and 4s on their stands and eat the 2s.
            const string Top = "FOR#1/ConditionsHeader#1";
            // Each block dropped on Top goes to the head of the outer FOR body, so the body runs
            // in reverse drag order. The pick-up, dragged last, runs first, then the polish loop,
            // then the four IFs.
            Do("click ProgrammingButton", "wait 1", $"drag {Loop} {Append}", "click FOR/ExplainButton", "type FOR/Dropdown 1",
                $"drag {If} {Top}", "click IF/ExplainButton", "type IF/Dropdown 4", "drag Kotonoha_137EatFruit IF",
                $"drag {If} {Top}", "click IF#1/ExplainButton", "type IF#1/Dropdown 0", "drag Kotonoha_113PutOnRedPedestal IF#1",
                $"drag {If} {Top}", "click IF#1/ExplainButton", "type IF#1/Dropdown 3", "drag Kotonoha_114PutOnBluePedestal IF#1",
                $"drag {If} {Top}", "click IF#1/ExplainButton", "type IF#1/Dropdown 2", "drag Kotonoha_114PutOnBluePedestal IF#1",
                $"drag {Loop} {Top}", "click FOR#2/ExplainButton", "type FOR#2/Dropdown 2", "drag Kotonoha_117PolishFruit FOR#2",
                $"drag Kotonoha_112PickUpFruit {Top}", "click AcceptButton", "wait 1");
            Do("click PlayPauseButton", "wait 0.6", "click FastButton");

            CombineFruitCtrl Held() => Items("FilterItems").FirstOrDefault();
            // Waits until the held fruit has had one polish fewer than its number since the last
            // TakeItem. For a 4, that is three polishes, and the fruit is still dusty.
            RunUntil(() => Held() != null && Played("IttoVer4").Reverse().TakeWhile(a => a != "TakeItem").Count(a => a == "Polish") == Held().FruitInfo.Number - 1);
            Assert.True(Held().fruitDustCtrl.gameObject.activeSelf);
            // The last polish clears the dust, within a limit of 3.
            RunUntil(() => !Held().fruitDustCtrl.gameObject.activeSelf, 3);
            Assert.False(Held().FruitInfo.IsDirty);

            RunUntil(() => Active("ResultWinUI"));
            // Only the two blue 2s are eaten; the 3s and 4s go on the stands.
            Assert.Equal(2, Played("IttoVer4").Count(a => a == "EatFruits"));
            Assert.True(Active("SwordSilver") && Active("Shield"));
            Assert.Equal(StageStatusType.Cleared, GetStageStatus(StageIdEnum.Stage_3_2, StageLevelEnum.Normal));
        }

        [Fact]
        public void AFruitPutOnACompleteStandBlastsItAndStopDealsTheFruitAfresh()
        {
            Stage(StageIdEnum.Stage_1_2);
            Tap("あお5");
            // Traced: blue 3 completes the blue stand, then blue 2 is put on the already complete
            // stand, which blasts it.
            Program("121PickUp3Fruit", "114PutOnBluePedestal", "118PickUpBlueFruit", "114PutOnBluePedestal");
            Do("click PlayPauseButton");
            RunUntil(() => Played("BlueStand").Contains("SuccessArmor"));

            // Opening the form stops the run and lays the table out as it was when play began.
            Do("click ProgrammingButton", "wait 1");
            // The table shows blue 5 still split, as it was when play began, and the armor is
            // gone.
            Assert.Equal(new[] { "あか4", "あお3", "あお2" }, Fruits("InputItems"));
            Assert.False(Find("MakingUnit").GetComponent<MakingUnitCtrl>().IsExistArmor);
            Do("click CloseButton", "wait 1", "click PlayPauseButton");
            RunUntil(() => Active("ResultLoseUI"));
            // One SuccessArmor for each run, then the Blast. Init entries are filtered out.
            Assert.Equal(new[] { "SuccessArmor", "SuccessArmor", "Blast" }, Played("BlueStand").Where(a => a != "Init"));
            Assert.Equal(StageStatusType.Locked, GetStageStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal));
            Do("click ResultLoseCloseButton", "wait 1", "click LinkleButton");
            Assert.StartsWith("ざんねん！台(だい)にのせる実(み)の色(いろ)と数字(すうじ)", Shown("LinkleMessage"));

            // Stop undoes the splits.
            Do("click StopButton", "wait 1");
            // Unlike opening the form, Stop restores the original deal.
            Assert.Equal(new[] { "あか4", "あお5" }, Fruits("InputItems"));
        }

        [Fact]
        public void OnlyCleanFruitOfTheRecipeCompletesAStand()
        {
            Stage(StageIdEnum.Stage_3_2);
            var making = Find("MakingUnit").GetComponent<MakingUnitCtrl>();
            // Splits red 7 into 4 and 3 and moves both red fruit straight onto the sword stand,
            // bypassing any program. With polished set, their dust is hidden first.
            void PutRed(bool polished)
            {
                Tap("あか7");
                foreach (CombineFruitCtrl fruit in Items("InputItems").Where(f => f.FruitInfo.Color == FruitIdManager.FruitColor.Red))
                {
                    if (polished) fruit.HideFruitDust();
                    making.MoveItemToMakingUnit(fruit.gameObject, MakingUnitCtrl.MakingUnitType.Sword);
                }
                // Leaves time for the stand to judge the fruit.
                Do("wait 3.5");
            }
            PutRed(false);
            // Dusty fruit of the right numbers stays on the stand without completing it.
            Assert.False(making.IsExistSword);
            Assert.Equal(new[] { "あか4", "あか3" }, Fruits("RedStandItems"));

            // Stop empties the stand and redeals, so the second PutRed starts from red 7 again.
            Do("click StopButton", "wait 1");
            Assert.Empty(Fruits("RedStandItems"));
            PutRed(true);
            Assert.True(making.IsExistSword);
        }
    }
}
