using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts on a clean engine, a seeded random source and a fresh persistent-data
    /// folder, and drives the player's scenes with its commands.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        private static bool registered;
        private readonly string dataFolder;
        protected readonly List<string> Errors = new List<string>();

        protected SceneTest()
        {
            dataFolder = Path.Combine(Path.GetTempPath(), "minigames-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataFolder);
            EngineHost.Reset();
            UnityEngine.Random.InitState(7);
            if (!registered)
            {
                Scenes.RegisterAll();
                registered = true;
            }
            Debug.Logged += OnLogged;
        }

        public void Dispose()
        {
            Debug.Logged -= OnLogged;
            EngineHost.Reset();
            if (Directory.Exists(dataFolder))
                Directory.Delete(dataFolder, true);
            Assert.Empty(Errors);
        }

        private void OnLogged(LogType type, string message)
        {
            if (type == LogType.Error || type == LogType.Exception)
                Errors.Add(message);
        }

        protected static string Scene => SceneManager.GetActiveScene().name;

        protected static void Load(string scene)
        {
            EngineHost.LoadScene(scene);
            EngineHost.Frame();
        }

        protected static void Do(params string[] commands)
        {
            foreach (string command in commands)
                Assert.Equal("", Commands.Run(command));
        }

        protected static GameObject Find(string what) => Commands.Find(what);

        /// <summary>
        /// The object's path a/b/c, as the click command takes it.
        /// </summary>
        protected static string PathOf(GameObject o)
        {
            string path = o.name;
            for (Transform t = o.transform.parent; t != null; t = t.parent)
                path = t.name + "/" + path;
            return path;
        }

        /// <summary>
        /// The object's #id, as the `show` command lists it.
        /// </summary>
        protected static string IdOf(GameObject o) => "#" + EngineHost.SceneObjects.ToList().IndexOf(o);

        protected static T Get<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>
        /// A private field of a script, read as the scene inspector would show it.
        /// </summary>
        protected static T Field<T>(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                    return (T)f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>
        /// Runs frames until the condition holds, failing after the given game time.
        /// </summary>
        protected static void RunUntil(Func<bool> condition, float seconds = 30)
        {
            for (float t = 0; !condition(); t += EngineHost.FrameTime)
            {
                Assert.True(t < seconds, "condition not reached in " + seconds + " s of game time");
                EngineHost.Frame();
            }
        }
    }
}
