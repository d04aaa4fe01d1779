/*
 * Exercises the stage-select map and the stage progress rules. The scene tests seed progress with
 * Clear, open the StageSelect scene, and read the result back from live objects: which panels are
 * interactable, which crown objects are active, and the status text saved in PlayerPrefs for the
 * current player. Progress must be seeded before ContinueToStageSelect, and a second call shows
 * later progress, as the crown test does. The rule tests skip the scene, call StageIdManager
 * directly for player 0 after Init, and check GetStageStatus and the saved text.
 */
using System.Linq;
using ProgLinkHost;
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TELRIRIX.ProgLink.Common.StageIdManager;

namespace ProgLink.Tests
{
    public class StageSelectTests : GameTest
    {
        /// <summary>Clears a level as a stage does on success.</summary>
        private static void Clear(StageIdEnum id, StageLevelEnum level = StageLevelEnum.Normal)
        {
            // NowStageId and NowStageLevel are shared statics. The tests show that
            // SetMissionSucceeded marks the stage and level held in them as cleared, so both must
            // be set before it runs. The level defaults to Normal.
            NowStageId = id;
            NowStageLevel = level;
            SetMissionSucceeded();
        }

        /// <summary>
        /// Keeps only active panels whose CanvasGroup is interactable, so a panel that is drawn but
        /// locked is left out. It returns the text after the prefix, e.g. StagePanel_1_4 gives 1_4.
        /// The order is whatever ActiveObjects returns, and the equality assertions depend on it.
        /// </summary>
        private static string[] OpenPanels() => Host.ActiveObjects().Where(g => g.name.StartsWith("StagePanel_") && g.GetComponent<CanvasGroup>().interactable)
            .Select(g => g.name.Substring("StagePanel_".Length)).ToArray();

        /// <summary>
        /// Strips the Crown prefix so grade and stage read together, e.g. CrownBronze_1_1 gives
        /// Bronze_1_1.
        /// </summary>
        private static string[] Crowns() => Host.ActiveObjects().Where(g => g.name.StartsWith("Crown")).Select(g => g.name.Substring("Crown".Length)).ToArray();

        /// <summary>
        /// The key joins ID, the current player id and _StageStatus, e.g. ID0_StageStatus for
        /// player 0.
        /// </summary>
        private static string SavedStatus() => PlayerPrefs.GetString("ID" + ConfigManager.PlayerID + "_StageStatus");

        /// <summary>
        /// Enum values are written as integers, and the doubled braces are literal braces in the
        /// interpolated string. Assert.Contains matches the result as a substring, so the field
        /// order id, level, status must match the saved text exactly.
        /// </summary>
        private static string Entry(StageIdEnum id, StageLevelEnum level, StageStatusType status) => $"{{\"id\":{(int)id},\"level\":{(int)level},\"status\":{(int)status}}}";

        [Fact]
        public void MapUnlocksAndCrownsFollowTheSavedStatus()
        {
            NewPlayer("たろう");
            // Clears 1_1 to 1_3 and 2_1 at Normal, and 2_1 again at its Addition level, all before
            // the map is first shown.
            Clear(StageIdEnum.Stage_1_1);
            Clear(StageIdEnum.Stage_1_2);
            Clear(StageIdEnum.Stage_1_3);
            Clear(StageIdEnum.Stage_2_1);
            Clear(StageIdEnum.Stage_2_1, StageLevelEnum.Addition);
            ContinueToStageSelect();

            Assert.Equal("プレイヤー：たろう", Shown("PlayerName"));
            // Six panels are open: the four cleared stages plus 1_4 and 2_2, which those clears
            // opened.
            Assert.Equal(new[] { "1_1", "1_2", "1_3", "1_4", "2_1", "2_2" }, OpenPanels());
            // 1_4 and 2_2 were opened first: they played their unlock and are saved as UnLocked.
            Assert.Contains(Entry(StageIdEnum.Stage_1_4, StageLevelEnum.Normal, StageStatusType.UnLocked), SavedStatus());
            Assert.Contains(Entry(StageIdEnum.Stage_2_2, StageLevelEnum.Normal, StageStatusType.UnLocked), SavedStatus());
            // A Normal clear alone gives Bronze. Stage 2_1, with Normal and Addition cleared,
            // gives Silver.
            Assert.Equal(new[] { "Bronze_1_1", "Bronze_1_2", "Bronze_1_3", "Silver_2_1" }, Crowns());
            // Area 2 is drawn (1_3 cleared), area 3 not yet; seven lines join the panels.
            Assert.False(Find("StagePanel_2_4").transform.Find("StageEmpty_2_4").gameObject.activeSelf);
            Assert.True(Find("StageEmpty_3_1").activeSelf);
            Assert.Equal(7, Find("StageLines").transform.childCount);
        }

        [Fact]
        public void TappingAPanelOffersItsLevelsAndLoadsTheStageScene()
        {
            NewPlayer("はなこ");
            ContinueToStageSelect();

            // Stage 1_2 is still locked for a new player, so the click opens no level popup.
            Do("click StagePanel_1_2");
            Assert.Null(GameObject.Find("StageLevel"));

            Do("click StagePanel_1_1");
            Assert.Equal("カラカラ街道(かいどう)", Shown("StageLevelTitle"));
            // Normal is playable. Special exists for 1_1 but is not yet open. Stage 1_1 has no
            // Addition level, so that button is inactive; it is reached through the popup because
            // GameObject.Find skips inactive objects.
            Assert.True(Find("NormalButton").GetComponent<Button>().interactable);
            Assert.False(Find("SpecialButton").GetComponent<Button>().interactable);
            Assert.False(Find("StageLevelPopup").transform.Find("AdditionButton").gameObject.activeSelf);

            // After the wait the Collect scene, which GetSceneName gives for 1_1, is loaded. The
            // chosen id and level stay in the shared statics.
            Do("click NormalButton", "wait 1.5");
            Assert.Equal("Collect", EngineLoop.SceneName);
            Assert.Equal(StageIdEnum.Stage_1_1, NowStageId);
            Assert.Equal(StageLevelEnum.Normal, NowStageLevel);
        }

        [Fact]
        public void GuideTutorialAndBack()
        {
            NewPlayer("じろう");
            ContinueToStageSelect();
            // This per-player flag is set to 1 once the guide has been shown the first time.
            string flag = "ID" + ConfigManager.PlayerID + "_NoneNone_LinkleUIFirstDisplay";
            // Until the guide is opened, the button's last played animation is LinkleBeat; the
            // click switches it to Idol.
            Assert.Equal("LinkleBeat", Find("LinkleButton").GetComponent<Animator>().played.Last());

            Do("click LinkleButton");
            Assert.StartsWith("ようこそ", Shown("LinkleMessage"));
            Assert.Equal(1, PlayerPrefs.GetInt(flag, 0));
            Assert.Equal("Idol", Find("LinkleButton").GetComponent<Animator>().played.Last());

            // Picking the tutorial loads Collect with Tutorial_1 and records StageSelect as the
            // place to return to.
            Do("click LinkleBalloonCloseButton", "click TutorialButton", "wait 1");
            Assert.Equal("Collect", EngineLoop.SceneName);
            Assert.Equal(StageIdEnum.Tutorial_1, NowStageId);
            Assert.Equal(PreviousStatusEnum.StageSelect, NowPreviousStatus);

            // The scene is restarted directly, and BackButton then leads to Title.
            Start("StageSelect");
            Do("click BackButton", "wait 1.5");
            Assert.Equal("Title", EngineLoop.SceneName);
        }

        [Fact]
        public void StartStageSettingSavesTheChosenPoint()
        {
            NewPlayer("さぶろう");
            ContinueToStageSelect();
            // StartStageButton0 is the start point at 1_1, which a new player already has.
            Do("click StartStageSettingButton", "wait 1", "click StartStageButton0");
            Assert.Null(GameObject.Find("StageOpenAlertCanvas"));   // 1_1 is open already: greyed

            // Choosing point 3 and confirming marks 1_3 cleared, makes 2_1 newly unlocked and
            // closes the setting canvas.
            Do("click StartStageButton3", "wait 1", "click YesButton", "wait 1");
            Assert.Contains(Entry(StageIdEnum.Stage_1_3, StageLevelEnum.Normal, StageStatusType.Cleared), SavedStatus());
            Assert.Contains(Entry(StageIdEnum.Stage_2_1, StageLevelEnum.Normal, StageStatusType.UnLockedFirst), SavedStatus());
            Assert.False(Find("CanvasStageSelect").transform.Find("CanvasStartStageSetting").gameObject.activeSelf);
        }

        [Fact]
        public void CrownsFollowTheHardestLevelAndTheLiteracyScore()
        {
            NewPlayer("しろう");
            // Every main stage is cleared at Normal. The x_4 stages are not cleared and get
            // literacy scores further down.
            foreach (StageIdEnum id in new[] { StageIdEnum.Stage_1_1, StageIdEnum.Stage_1_2, StageIdEnum.Stage_1_3, StageIdEnum.Stage_2_1,
                StageIdEnum.Stage_2_2, StageIdEnum.Stage_2_3, StageIdEnum.Stage_3_1, StageIdEnum.Stage_3_2, StageIdEnum.Stage_3_3 })
                Clear(id);
            Clear(StageIdEnum.Stage_1_2, StageLevelEnum.Special);
            Clear(StageIdEnum.Stage_2_1, StageLevelEnum.Special);
            // The first visit shows the crowns before the extra levels are cleared.
            ContinueToStageSelect();
            Assert.Contains("Silver_2_1", Crowns());   // Normal + Special, the extra level not cleared
            Clear(StageIdEnum.Stage_2_1, StageLevelEnum.Addition);
            Clear(StageIdEnum.Stage_3_1, StageLevelEnum.Addition);
            // Literacy scores for the x_4 stages: 10, 9 and 7 come out as Gold, Silver and Bronze
            // below.
            SaveDataManager.SaveLiteracyScore(ConfigManager.PlayerID, StageIdEnum.Stage_1_4, StageLevelEnum.Normal, 10);
            SaveDataManager.SaveLiteracyScore(ConfigManager.PlayerID, StageIdEnum.Stage_2_4, StageLevelEnum.Normal, 9);
            SaveDataManager.SaveLiteracyScore(ConfigManager.PlayerID, StageIdEnum.Stage_3_4, StageLevelEnum.Normal, 7);
            ContinueToStageSelect();

            // In these cases Gold comes with the Special level cleared on top of the rest. Stage
            // 1_2 (Normal and Special) and 2_1 (all three) are Gold, while 3_1, with Normal and
            // Addition, is Silver.
            Assert.Equal(new[] { "Bronze_1_1", "Gold_1_2", "Bronze_1_3", "Gold_1_4", "Gold_2_1", "Bronze_2_2", "Bronze_2_3", "Silver_2_4",
                "Silver_3_1", "Bronze_3_2", "Bronze_3_3", "Bronze_3_4" }, Crowns());
            // All 12 map stages are open, joined by 11 lines.
            Assert.Equal(12, OpenPanels().Length);
            Assert.Equal(11, Find("StageLines").transform.childCount);
            // With every stage cleared, the guide shows a different message.
            Do("click LinkleButton");
            Assert.StartsWith("すべてのステージ", Shown("LinkleMessage"));
        }

        [Fact]
        public void MissionSucceededOpensTheMapInOrderAndNeverLowersIt()
        {
            ConfigManager.PlayerID = 0;
            Init();
            // Successes for the tutorial, the demo and None move nothing on the map.
            Clear(StageIdEnum.Tutorial_1);
            Clear(StageIdEnum.Stage_Demo_1);
            Clear(StageIdEnum.None);
            Assert.Equal(StageStatusType.UnLockedFirst, GetStageStatus(StageIdEnum.Stage_1_1, StageLevelEnum.Normal));
            Assert.Equal(StageStatusType.Locked, GetStageStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal));

            var path = new[] { StageIdEnum.Stage_1_1, StageIdEnum.Stage_1_2, StageIdEnum.Stage_1_3, StageIdEnum.Stage_2_1, StageIdEnum.Stage_2_2,
                StageIdEnum.Stage_2_3, StageIdEnum.Stage_3_1, StageIdEnum.Stage_3_2, StageIdEnum.Stage_3_3 };
            // Each clear along the path opens the next stage as UnLockedFirst. IsGameCompleted
            // turns true only after 3_3, the last one.
            for (int i = 0; i < path.Length; i++)
            {
                Assert.False(IsGameCompleted());
                Clear(path[i]);
                Assert.Equal(StageStatusType.Cleared, GetStageStatus(path[i], StageLevelEnum.Normal));
                if (i + 1 < path.Length) Assert.Equal(StageStatusType.UnLockedFirst, GetStageStatus(path[i + 1], StageLevelEnum.Normal));
            }
            Assert.True(IsGameCompleted());
            // x_3 opened its x_4 side stage; 2_1 and 3_1 opened their extra missions; 3_3 opened every special.
            foreach (StageIdEnum id in new[] { StageIdEnum.Stage_1_4, StageIdEnum.Stage_2_4, StageIdEnum.Stage_3_4 })
                Assert.Equal(StageStatusType.UnLockedFirst, GetStageStatus(id, StageLevelEnum.Normal));
            Assert.Equal(StageStatusType.UnLocked, GetStageStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition));
            Assert.Equal(StageStatusType.UnLocked, GetStageStatus(StageIdEnum.Stage_3_1, StageLevelEnum.Addition));
            // Special levels open straight to UnLocked, not UnLockedFirst.
            Assert.All(path.Where(id => IsExistStage(id, StageLevelEnum.Special)), id => Assert.Equal(StageStatusType.UnLocked, GetStageStatus(id, StageLevelEnum.Special)));

            // Replaying lowers nothing: a cleared extra mission stays cleared when its normal one is won again.
            Clear(StageIdEnum.Stage_2_1, StageLevelEnum.Addition);
            // Winning these again must not push the cleared Addition of 2_1, or 1_2, back to an
            // unlock state.
            Clear(StageIdEnum.Stage_2_1);
            Clear(StageIdEnum.Stage_1_1);
            Assert.Equal(StageStatusType.Cleared, GetStageStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition));
            Assert.Equal(StageStatusType.Cleared, GetStageStatus(StageIdEnum.Stage_1_2, StageLevelEnum.Normal));
            // The saved text keeps the cleared value as well, not only the in-memory status.
            Assert.Contains(Entry(StageIdEnum.Stage_2_1, StageLevelEnum.Addition, StageStatusType.Cleared), SavedStatus());
        }

        [Fact]
        public void StartStageAndFirstUnlockRaiseOnlyWhatIsBelow()
        {
            ConfigManager.PlayerID = 0;
            Init();
            // Point 3 is set, 1_4 is cleared by hand, then point 5 is set. The higher point keeps
            // 1_4 Cleared, opens the Addition of 2_1 and leaves 2_2 UnLockedFirst.
            SetStartStage(3);
            Clear(StageIdEnum.Stage_1_4);
            SetStartStage(5);
            Assert.Equal(StageStatusType.Cleared, GetStageStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal));
            Assert.Equal(StageStatusType.UnLocked, GetStageStatus(StageIdEnum.Stage_2_1, StageLevelEnum.Addition));
            Assert.Equal(StageStatusType.UnLockedFirst, GetStageStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Normal));

            // Only a normal level still UnLockedFirst turns UnLocked.
            SetStageStatusUnLockFirstToUnLock(StageIdEnum.Stage_2_2);
            // Stage 1_4 is already Cleared, so this call leaves it alone.
            SetStageStatusUnLockFirstToUnLock(StageIdEnum.Stage_1_4);
            Assert.Equal(StageStatusType.UnLocked, GetStageStatus(StageIdEnum.Stage_2_2, StageLevelEnum.Normal));
            Assert.Equal(StageStatusType.Cleared, GetStageStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal));
            Assert.Contains(Entry(StageIdEnum.Stage_2_2, StageLevelEnum.Normal, StageStatusType.UnLocked), SavedStatus());

            // The special point opens the specials but keeps what was cleared; an unknown point changes nothing.
            SetStartStage(11);
            string saved = SavedStatus();
            // Point 12 matches none, so the saved text must be identical to the text saved after
            // point 11.
            SetStartStage(12);
            Assert.Equal(saved, SavedStatus());
            Assert.Equal(StageStatusType.UnLocked, GetStageStatus(StageIdEnum.Stage_2_3, StageLevelEnum.Special));
            Assert.Equal(StageStatusType.Cleared, GetStageStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal));
        }

        [Fact]
        public void EachMapStageHasItsLevelsAndScene()
        {
            // Encodes a stage as one character per level: the first letter of the level's enum
            // name when the level exists, else a dash, followed by the scene name. For example,
            // 2_1 gives NAS Collect.
            string Levels(StageIdEnum id) => string.Concat(new[] { StageLevelEnum.Normal, StageLevelEnum.Addition, StageLevelEnum.Special }
                .Select(l => IsExistStage(id, l) ? l.ToString()[0] : '-')) + " " + GetSceneName(id);
            Assert.Equal(new[]
            {
                "N-S Collect", "N-S Combine", "N-S Challenge", "N-- Literacy",
                "NAS Collect", "N-S Combine", "N-S Challenge", "N-- Literacy",
                "NA- Collect", "N-- Combine", "N-- Challenge", "N-- Literacy",
            }, Enumerable.Range((int)StageIdEnum.Stage_1_1, 12).Select(i => Levels((StageIdEnum)i)).ToArray());
            // None reports no level at all.
            Assert.Equal("--- ", Levels(StageIdEnum.None));
        }
    }
}
