// Test helpers: each test boots the example's host on a fresh data folder and drives it with the
// same commands a player types.
using System;
using System.IO;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class Play : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected Play()
        {
            Example.Game.Boot(dir);
            // A fresh start of the game: no store controller kept (a static of Purchaser) from an earlier test.
            foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            {
                typeof(CompleteProject.Purchaser).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        public void Dispose()
        {
            Host.Reset();
            try
            {
                Directory.Delete(dir, true);
            }
            catch (IOException)
            {
            }
        }

        // Values the game itself saved (signed as the game signs them).
        protected static void Saved(params (string key, int value)[] values)
        {
            foreach ((string key, int value) in values)
            {
                PlayerPrefs.SetInt(key, value);
            }
            SafePlayerPrefs.Save();
        }

        // The commands, one after the other; no script may fail on the way.
        protected static string Run(params string[] lines)
        {
            string all = string.Empty;
            foreach (string line in lines)
            {
                all += Example.Game.Run(line);
            }
            Assert.DoesNotContain("ERROR", all);
            return all;
        }

        protected static GameObject Obj(string name)
        {
            GameObject go = Host.FindAny(name);
            Assert.True(go != null, "no object " + name);
            return go;
        }

        protected static string TextOf(string name)
        {
            return Obj(name).GetComponent<Text>().text;
        }

        protected static string Scene()
        {
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        }
    }
}
