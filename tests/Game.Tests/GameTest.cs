using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GlobalManagers;
using Scenes;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test is a fresh process on the stand-in: the start's scenes, its own empty PlayerPrefs
    /// file, and the game's per-process statics back at their start values.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Host.Reset();
            Host.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            Host.Output = TextWriter.Null;
            Startup.RegisterScenes();
            SetStatic(typeof(OfflineEarningsManager), "wasRewarded", false);
            SetStatic(typeof(GameManager), "<GameStartsCount>k__BackingField", 0);
            VibrationManager.CanVibrate = true;
        }

        /// <summary>No test may leave an exception or engine error behind in the game's code.</summary>
        public void Dispose()
        {
            File.Delete(Host.PlayerPrefsPath);
            Assert.Empty(Host.Errors);
        }

        protected static void SetStatic(Type type, string field, object value) =>
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);

        protected static T Field<T>(object target, string field) =>
            (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        /// <summary>Saves the last online time as OfflineEarningsManager does, that many seconds ago.</summary>
        protected static void SaveLastOnlineTime(int secondsAgo) =>
            PlayerPrefs.SetFloat("LOT", (float)(TimeSpan.FromTicks(DateTime.Now.Ticks).TotalSeconds % OfflineEarningsManager.Divisor) - secondsAgo);

        /// <summary>The Game scene after its first frames, in the menu.</summary>
        protected static void LoadGame()
        {
            Host.LoadScene(Startup.GameSceneName);
            Host.Step(2);
        }

        protected static void StartRun(string mode = "LevelingMode")
        {
            LoadGame();
            Click(mode);
            Click("Play");
            Host.Step(2);
        }

        protected static void Click(string name, int n = 1) => Assert.True(Host.Click(name, n), "could not click " + name);

        protected static bool Printed(string line) => Host.Lines.Contains(line);

        protected static TextMeshProUGUI Text(string name) =>
            UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().FirstOrDefault(t => t.name == name);

        protected static string[] Texts(string name, Component under = null) =>
            (under != null ? under.GetComponentsInChildren<TextMeshProUGUI>() : UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
                .Where(t => t.name == name).Select(t => t.text).ToArray();

        protected static bool IsActive(string name) =>
            UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == name);

        /// <summary>Places one of the spawner's prefabs from the pool, as the spawner does.</summary>
        protected static GameObject Spawn(string prefabField, float x, float y, int index = 0)
        {
            object prefabs = Field<object>(Spawner.instance, prefabField);
            var prefab = prefabs as GameObject ?? ((GameObject[])prefabs)[index];
            GameObject spawned = Utilities.ObjectPool.instance.GetPooledObject(prefab);
            spawned.transform.position = new Vector3(x, y);
            spawned.SetActive(true);
            return spawned;
        }

        /// <summary>Stops the spawner and hides what it placed, so only the test's objects are on the road.</summary>
        protected static void ClearRoad()
        {
            Spawner.instance.enabled = false;
            foreach (Transform spawned in Utilities.ObjectPool.instance.transform)
                spawned.gameObject.SetActive(false);
        }

        /// <summary>A barrier whose dollar is showing (the barrier shows it half the time).</summary>
        protected static void SpawnDollar(float side, float distance)
        {
            GameObject barrier = Spawn("barrierPrefab", Car.transform.position.x + side, Car.transform.position.y + distance);
            Field<GameObject>(barrier.GetComponent<BarrierController>(), "dollars").SetActive(true);
        }

        protected static Utilities.GameState State => GameManager.instance.CurrentGameState;

        protected static CarController Car => CarController.instance;

        protected static void RunUntil(Func<bool> condition, float seconds = 120)
        {
            for (int frame = 0; frame < seconds * 60 && !condition(); frame++)
                Host.Step();
            Assert.True(condition(), "condition not reached in time");
        }
    }
}
