using System;
using System.IO;
using ProgLinkHost;
using UnityEngine;
using Xunit;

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
    }
}
