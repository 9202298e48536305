using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Base of every test: one engine per process, a fresh world and fresh PlayerPrefs in a data folder
    /// of the test's own, and the stand-in servers on loopback that the game's URLs point at.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        static GameTest()
        {
            var (backend, database) = Stubs.Server.Servers.Start();
            Environment.SetEnvironmentVariable("GAME_BACKEND_URL", backend);
            Environment.SetEnvironmentVariable("GAME_DATABASE_URL", database);
            Example.Host.RegisterScenes();

            // The game status starts once a process, as the start screen starts it, and keeps its
            // state from then on: let it load from the server before any test runs.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
            Engine.Reset();
            Game.Data.GameStatus.Init();
            for (int i = 0; i < 300 && !Game.Data.GameStatus.IsReady(); i++)
            {
                Engine.Step();
            }
        }

        protected readonly string DataDir;

        protected GameTest()
        {
            DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Engine.Reset();
        }

        /// <summary>Keeps these values in PlayerPrefs, as an earlier game would have (null deletes the key).</summary>
        protected static void Save(params (string key, object value)[] values)
        {
            foreach ((string key, object value) in values)
            {
                if (value == null)
                {
                    PlayerPrefs.DeleteKey(key);
                }
                else if (value is int number)
                {
                    PlayerPrefs.SetInt(key, number);
                }
                else
                {
                    PlayerPrefs.SetString(key, (string)value);
                }
            }
        }

        protected static GameObject Find(string path) => Engine.Find(path);

        protected static T Get<T>(string path) => Find(path).GetComponent<T>();

        protected static string Text(string path) => Get<Text>(path).text;

        public void Dispose()
        {
            Engine.Reset();
        }
    }
}
