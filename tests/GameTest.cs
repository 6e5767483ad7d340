using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using LegendaryKart;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LegendaryKart.Tests
{
    /// <summary>Starts the example with PlayerPrefs in a file of the test's own, and reads what it prints.</summary>
    public abstract class GameTest : IDisposable
    {
        readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        readonly StringWriter output = new StringWriter();
        Game game;

        protected GameTest()
        {
            Console.SetOut(output);
            UnityEngine.Random.InitState(1);
            game = new Game(prefs);
        }

        public void Dispose()
        {
            game.Quit();
            File.Delete(prefs);
        }

        /// <summary>Returns what the action printed.</summary>
        protected string Capture(Action action)
        {
            int start = output.GetStringBuilder().Length;
            action();
            return output.ToString().Substring(start);
        }

        protected string Run(params string[] commands) => Capture(() => { foreach (var command in commands) game.Do(command); });

        protected string Show() => Run("show");

        /// <summary>Quits and starts the program again on the same saved PlayerPrefs.</summary>
        protected string Restart() => Capture(() => { game.Quit(); game = new Game(prefs); });

        /// <summary>Goes from the lobby to a playing race, past the tutorial of the first race.</summary>
        protected void StartRace(int car = 0)
        {
            Run("click Start");
            for (int i = 0; i < car; i++)
                Run("click Right");
            Run("click Go", "wait 0.1");
            if (Show().Contains("open TutorialPanel"))
                Run("click Next", "click Next", "click Next");
            Run("wait 3.2");
            Assert.Equal(GameState.Playing, GameManager.GameState);
        }

        protected static T Find<T>(string name) where T : Component =>
            Object.FindObjectsOfType<T>().First(c => c.name == name);

        protected static Transform Player => Find<Transform>("Player");
        protected static CarController Car => Object.FindObjectsOfType<CarController>().Single();
        protected static float Speed => float.Parse(Find<UnityEngine.UI.Text>("Speed").text);

        /// <summary>Puts the object in the player's lane, its near side the gap ahead of the player's front.</summary>
        protected static void PlaceAhead(Transform t, float gap, float halfLength = 1f) =>
            t.position = new Vector3(Player.position.x, 0f, Player.position.z + 1f + gap + halfLength);

        protected static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        protected static void SetField(object target, string name, object value) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
