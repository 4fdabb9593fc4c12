// Starts the example's app in a fresh data folder and runs its commands, keeping what it printed.
using System;
using System.IO;
using System.Text;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class TestGame : IDisposable
    {
        public readonly App App;
        public readonly StringBuilder Printed = new StringBuilder();

        public TestGame(string channel = "1007")
        {
            // A new GUID-named folder for each game means values saved by an earlier game never
            // carry over into this one.
            string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            // The output hook is static and each new game takes it over, so two games printing at
            // once would mix; the assembly attribute above keeps the tests running one at a time.
            EngineHost.Output = line => Printed.AppendLine(line);
            App = new App(folder, channel);
            App.Start();
        }

        public static MainValues Values => MainValues.mainValues;
        public static GameManager Manager => GameManager.gameManager.GetComponent<GameManager>();

        // Runs command lines and returns what they printed.
        public string Run(params string[] lines)
        {
            // Taking the length first lets Run return only this call's text: with 120 characters
            // already printed and 180 afterwards, it returns the last 60.
            int start = Printed.Length;
            foreach (string line in lines)
            {
                App.Run(line);
            }
            return Printed.ToString(start, Printed.Length - start);
        }

        public string Screen() => App.Screen();

        public void Dispose()
        {
            // Removes the app's data folder and everything in it.
            Directory.Delete(App.DataPath, true);
        }
    }
}
