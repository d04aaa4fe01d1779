using System;
using System.IO;
using System.Linq;
using ProgLinkHost;
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using Xunit;
using static TELRIRIX.ProgLink.Common.StageIdManager;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProgLink.Tests
{
    /// <summary>
    /// Base of the tests: each starts with empty save data in a fresh folder, a seeded random
    /// source, and no script errors; it fails if a script threw while it ran.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ProgLinkTests", Guid.NewGuid().ToString("N"));
            PlayerPrefs.Reload();
            UnityEngine.Random.source = new System.Random(1);
            UnityEngine.Debug.quiet = true;
            Time.timeScale = 1f;
            EngineLoop.Errors.Clear();
        }

        public virtual void Dispose()
        {
            Assert.Empty(EngineLoop.Errors);
        }

        protected static void Start(string scene) => Host.Start(scene);

        /// <summary>Runs host commands, as a player types them.</summary>
        protected static void Do(params string[] commands)
        {
            foreach (string command in commands) Host.Do(command);
        }

        protected static GameObject Find(string name) => Host.Find(name);

        /// <summary>Where a dragged block goes to the end of the main program.</summary>
        protected const string Append = "FunctionFrame_999FuncMain/KotonohaAddArea";

        /// <summary>Makes a player on the Title screen: terms, New Game, a name (then the Opening).</summary>
        protected static void NewPlayer(string name)
        {
            Start("Title");
            Do("click AgreeButton", "wait 1", "click NewGameButton", "wait 1", "type InputName " + name, "click NameAcceptButton", "wait 2");
        }

        /// <summary>Title -> Continue -> the latest player -> StageSelect, which reads the saved status.</summary>
        protected static void ContinueToStageSelect()
        {
            Start("Title");
            Do("click ContinueButton", "wait 1", "click PlayerAcceptButton", "wait 2");
            Assert.Equal("StageSelect", EngineLoop.SceneName);
        }

        /// <summary>Player 0's stage, loaded as the stage select does.</summary>
        protected static void Stage(string scene, StageIdEnum id)
        {
            ConfigManager.PlayerID = 0;
            Init();
            NowPreviousStatus = PreviousStatusEnum.StageSelect;
            NowStageId = id;
            NowStageLevel = StageLevelEnum.Normal;
            Start(scene);
        }

        /// <summary>Opens the program form, drops the blocks (bag names without "Kotonoha_") into main and accepts.</summary>
        protected static void Program(params string[] blocks)
        {
            Do("click ProgrammingButton", "wait 1");
            Do(blocks.Select(b => $"drag Kotonoha_{b} {Append}").ToArray());
            Do("click AcceptButton", "wait 1");
        }

        /// <summary>A ruby text as the player reads it.</summary>
        protected static string Shown(string name) => TMProRubyUtil.GetExpandText(Find(name).GetComponent<TextMeshProRuby>().Text);

        protected static bool Active(string name) => Host.ActiveObjects().Any(g => g.name == name);

        /// <summary>The triggers and states an animator was given, oldest first.</summary>
        protected static string[] Played(string name) => Find(name).GetComponent<Animator>().played.ToArray();

        /// <summary>Runs the game half a second at a time until the condition holds (at most the given seconds).</summary>
        protected static void RunUntil(Func<bool> done, float seconds = 90)
        {
            for (float t = 0; t < seconds && !done(); t += 0.5f) Do("wait 0.5");
            Assert.True(done());
        }
    }
}
