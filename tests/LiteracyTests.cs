/*
 * Plays the Literacy quiz scene as a player would. StartStage makes a new player the way the Title
 * does, marks the given stages cleared, sets the stage statics and only then loads the scene. Play
 * reads the question list from LiteracyUICtrl and clicks the button that matches or misses each
 * right answer, recording the virus count after every answer. The tests then check the score and
 * pass text, the best score kept in PlayerPrefs, the saved stage status, and where Finish, Retry
 * and Back lead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProgLinkHost;
using TELRIRIX.ProgLink.Common;
using TELRIRIX.ProgLink.Literacy;
using UnityEngine;
using Xunit;
using static TELRIRIX.ProgLink.Common.StageIdManager;

namespace ProgLink.Tests
{
    public class LiteracyTests : GameTest
    {
        /// <summary>A new player, as the Title makes one, standing at the given stage (None: started without one).</summary>
        private static void StartStage(StageIdEnum stage, params StageIdEnum[] cleared)
        {
            // A free player id, so the saves start empty and BestScore's key uses this id.
            ConfigManager.PlayerID = SaveDataManager.GetEmptyPlayerID();
            SaveDataManager.SavePlayerName(ConfigManager.PlayerID, DateTime.Now, "たろう");
            StageIdManager.Init();
            foreach (StageIdEnum id in cleared) SetClearedAtStage(id, StageLevelEnum.Normal);
            NowStageId = stage;
            // With no stage the level is None too, and the scene then picks its own stage, as the
            // last test shows.
            NowStageLevel = stage == StageIdEnum.None ? StageLevelEnum.None : StageLevelEnum.Normal;
            Start("Literacy");
        }

        private static LiteracyUICtrl UI => Find("LiteracyUI").GetComponent<LiteracyUICtrl>();

        private static string Text(string name) => Find(name).GetComponent<TextMeshProRuby>().Text;

        /// <summary>
        /// Counts only the VirusGroup children that carry NewVirusCtrl.
        /// </summary>
        private static int Viruses => Find("VirusGroup").transform.Cast<Transform>().Count(t => t.GetComponent<NewVirusCtrl>() != null);

        /// <summary>Starts a round and answers every question, wrong at the given 1-based numbers; returns the virus count after each answer.</summary>
        private static List<int> Play(params int[] wrong)
        {
            var viruses = new List<int>();
            Do("click StartButton", "wait 2");
            List<QuestionData> questions = UI.GetQuestion();
            for (int q = 1; q <= questions.Count; q++)
            {
                // Picks the first of the four buttons that is not blank (the dash) and whose match
                // with the right answer differs from whether this question is meant to be wrong.
                // With wrong {2, 5, 9}, question 2 takes the first non-blank button without the
                // right answer, and question 3 takes the one that holds it.
                int button = Enumerable.Range(0, 4).First(i => Text("AnswerText" + (i + 1)) != "―"
                    && (Text("AnswerText" + (i + 1)) == questions[q - 1].rightAnswer) != wrong.Contains(q));
                // Three seconds let the answer's effect finish before the viruses are counted.
                Do("click AnswerButton" + (button + 1), "wait 3");
                viruses.Add(Viruses);
                Do("click NextButton", "wait 1");
            }
            return viruses;
        }

        /// <summary>
        /// Returns -1 when no score was ever saved for this player and stage at Normal.
        /// </summary>
        private static int BestScore(StageIdEnum stage) => PlayerPrefs.GetInt($"ID{ConfigManager.PlayerID}_{stage}Normal_LiteracyScore", -1);

        /// <summary>
        /// Stage 1_4 asks for 7 right out of 10 and starts with 10 viruses; each right answer
        /// removes one, so the counts run from 9 down to 0.
        /// </summary>
        [Fact]
        public void AllRightOn1_4_PassesClearsTheStageSavesTheScoreAndKillsOneVirusPerAnswer()
        {
            StartStage(StageIdEnum.Stage_1_4);
            Assert.Contains("7 問(もん)以上(いじょう)", TMProRubyUtil.GetExpandText(Text("StartText")));
            Assert.Equal(10, Viruses);

            Assert.Equal(new[] { 9, 8, 7, 6, 5, 4, 3, 2, 1, 0 }, Play());

            Assert.Contains("<color=yellow>10</color>", Text("ResultScore"));
            Assert.Contains("合格", Text("ResultJudge"));
            Assert.Equal(10, BestScore(StageIdEnum.Stage_1_4));
            // Reloads the saved status before asserting, so the clear must have reached the save.
            LoadStageStatus();
            Assert.Equal(StageStatusType.Cleared, GetStageStatus(StageIdEnum.Stage_1_4, StageLevelEnum.Normal));
        }

        /// <summary>
        /// Three wrong out of ten still passes with 7. The result table lists ten rows, with the
        /// wrong mark on rows 2, 5 and 9 only.
        /// </summary>
        [Fact]
        public void ResultTableShowsExactlyTheWrongAnswersAndTheDetailPanelTheQuestion()
        {
            StartStage(StageIdEnum.Stage_2_4);
            Play(2, 5, 9);
            Assert.Contains("<color=yellow>7</color>", Text("ResultScore"));
            Assert.Contains("合格", Text("ResultJudge"));

            Do("click ResultListButton");
            List<GameObject> cells = Find("ResultTable").transform.Cast<Transform>().Select(t => t.gameObject).ToList();
            Assert.Equal(10, cells.Count);
            int[] wrongShown = cells.Select((c, i) => (c, i)).Where(x => Text(x.c, "ResultMark").Contains("不正解")).Select(x => x.i + 1).ToArray();
            Assert.Equal(new[] { 2, 5, 9 }, wrongShown);

            // Invokes the fifth row's detail button directly; the panel then shows that question
            // and its right answer.
            cells[4].transform.Find("DetailButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Equal(UI.GetQuestion()[4].question, Text("DetailQuestion"));
            Assert.Equal(UI.GetQuestion()[4].rightAnswer, Text("DetailAnswer"));
            Do("click DetailCloseButton", "wait 1");
            Assert.False(Find("PanelResultList").transform.Find("PanelDetail").gameObject.activeSelf);
        }

        private static string Text(GameObject cell, string child) => cell.transform.Find(child).GetComponent<TextMeshProRuby>().Text;

        /// <summary>
        /// Six right fails 3_4, leaves it Locked and still saves 6 as the best. Retry hides the
        /// result and restores ten viruses. A full round then raises the best to 10, and with 1_4
        /// and 2_4 cleared beforehand, Finish goes to the Ending and clears NowStageId.
        /// </summary>
        [Fact]
        public void RetryAfterAFailThenFinishAfterTheLastX_4GoesToEnding()
        {
            StartStage(StageIdEnum.Stage_3_4, StageIdEnum.Stage_1_4, StageIdEnum.Stage_2_4);
            Play(1, 2, 3, 4);
            Assert.Contains("不合格", Text("ResultJudge"));
            Assert.Equal(StageStatusType.Locked, GetStageStatus(StageIdEnum.Stage_3_4, StageLevelEnum.Normal));
            Assert.Equal(6, BestScore(StageIdEnum.Stage_3_4));

            Do("click RetryButton", "wait 1");
            Assert.DoesNotContain(Host.ActiveObjects(), g => g.name == "PanelResult");
            Assert.True(Find("StartButton").activeSelf);
            Assert.Equal(10, Viruses);
            Play();
            Assert.Equal(10, BestScore(StageIdEnum.Stage_3_4));

            Do("click FinishButton", "wait 1");
            Assert.Equal("Ending", EngineLoop.SceneName);
            Assert.Equal(StageIdEnum.None, NowStageId);
        }

        /// <summary>
        /// A saved best of 9 survives a round of 8. Because 3_4 is not cleared, Finish goes to the
        /// stage select instead of the Ending.
        /// </summary>
        [Fact]
        public void FinishGoesToStageSelectWhileAnotherX_4IsNotClearedAndALowerScoreKeepsTheBest()
        {
            StartStage(StageIdEnum.Stage_2_4, StageIdEnum.Stage_1_4);
            SaveDataManager.SaveLiteracyScore(ConfigManager.PlayerID, StageIdEnum.Stage_2_4, StageLevelEnum.Normal, 9);
            Play(1, 2);
            Assert.Equal(9, BestScore(StageIdEnum.Stage_2_4));
            Do("click FinishButton", "wait 1");
            Assert.Equal("StageSelect", EngineLoop.SceneName);
        }

        /// <summary>
        /// Each answer and each Next are pressed twice in a row, yet the counter still reads 1 to
        /// 10 and the score 10 of 10, so the second presses do not count.
        /// </summary>
        [Fact]
        public void AnAnswerAndNextPressedTwiceLandOnTheLockAndTheFadeSoEachQuestionCountsOnce()
        {
            StartStage(StageIdEnum.Stage_1_4);
            Do("click StartButton", "wait 2");
            var counters = new List<string>();
            foreach (QuestionData question in UI.GetQuestion())
            {
                counters.Add(Text("CounterText"));
                int right = Enumerable.Range(1, 4).First(i => Text("AnswerText" + i) == question.rightAnswer);
                Do("click AnswerButton" + right, "click AnswerButton" + right, "wait 3", "click NextButton", "click NextButton", "wait 1");
            }
            // The counter's number sits inside its first size tag pair; splitting on both tags
            // puts it at index 1.
            Assert.Equal(Enumerable.Range(1, 10), counters.Select(c => int.Parse(c.Split(new[] { "<size=32>", "</size>" }, StringSplitOptions.None)[1])));
            Assert.StartsWith("<size=90>10</size>問中(もんちゅう)<size=90><color=yellow>10</color>", TMProRubyUtil.GetExpandText(Text("ResultScore")));
        }

        /// <summary>
        /// Back asks first: No closes the alert and stays, while Yes goes to the stage select with
        /// NowStageId set to None.
        /// </summary>
        [Fact]
        public void BackAsksFirstNoStaysAndYesGoesToStageSelect()
        {
            StartStage(StageIdEnum.Stage_1_4);
            Do("click StartButton", "wait 2", "click BackButton", "wait 1");
            Assert.Contains("ステージセレクト", Text("AlertInfo"));
            Do("click NoButton", "wait 1");
            Assert.Equal("Literacy", EngineLoop.SceneName);
            Assert.DoesNotContain(Host.ActiveObjects(), g => g.name == "BackAlertCanvas");

            Do("click BackButton", "wait 1", "click YesButton", "wait 1");
            Assert.Equal("StageSelect", EngineLoop.SceneName);
            Assert.Equal(StageIdEnum.None, NowStageId);
        }

        /// <summary>
        /// Started with no stage, the scene picks 3_4 at Addition, with 20 questions and 14 needed
        /// to pass. There is a single virus, and its heart counter reads 19 after one right answer.
        /// </summary>
        [Fact]
        public void StartedWithoutAStageItIs3_4AtAdditionWith20QuestionsAndABossThatLosesHp()
        {
            StartStage(StageIdEnum.None);
            Assert.Equal((StageIdEnum.Stage_3_4, StageLevelEnum.Addition), (NowStageId, NowStageLevel));
            Assert.Contains("14 問(もん)以上(いじょう)", TMProRubyUtil.GetExpandText(Text("StartText")));
            Assert.Equal(20, UI.GetQuestion().Count);
            Do("click StartButton", "wait 2");
            int right = Enumerable.Range(1, 4).First(i => Text("AnswerText" + i) == UI.GetQuestion()[0].rightAnswer);
            Do("click AnswerButton" + right, "wait 3");
            Assert.Equal("19", Find("HeartText").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(1, Viruses);
        }
    }
}
