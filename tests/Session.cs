using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
    /// One run of the game, as the example starts it, with its saved data in a folder of its own.
    public sealed class Session : IDisposable {
        /// <summary>
        /// Scenes and modes are registered once per process, before any Engine.Start.
        /// </summary>
        static Session() {
            Scenes.Register();
        }

        public readonly string Folder;
        public readonly string StartOutput;

        public Session(string folder = null, string playerPrefsJson = null) {
            // Without a folder, each session gets a new one so saves do not carry over between
            // tests. Passing an earlier Folder reopens its saves.
            Folder = folder ?? Path.Combine(Path.GetTempPath(), "orb-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            if (playerPrefsJson != null) {
                File.WriteAllText(Path.Combine(Folder, "PlayerPrefs.json"), playerPrefsJson);
            }

            // Must be set before Engine.Start so the game's saved data goes to Folder.
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Folder);
            // Engine state is shared, so any earlier game is stopped first. The assembly attribute
            // keeps tests from running in parallel.
            Engine.Quit();
            StartOutput = Capture(() => Engine.Start("Init"));
        }

        /// Runs command lines as typed into the example; gives what they printed.
        public string Run(params string[] lines) => Capture(() => Array.ForEach(lines, line => Program.Run(line)));

        public static string Capture(Action action) {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try {
                action();
            } finally {
                Console.SetOut(console);
            }

            return output.ToString();
        }

        public string Show() => Run("show");

        /// The line that show prints for the object of that name, or null.
        public string Line(string name) => Show().Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "))?.TrimEnd();

        public T Find<T>() where T : Component => Engine.Components<T>().FirstOrDefault();

        /// From the start to a round of the mode, past the first-game tutorial.
        public string Play(string mode) {
            var output = Run("frames 2", "click " + mode, "frames 8");
            // The tutorial appears only in the first game, so it is closed only when it is shown.
            return output + (Line("TutorialClose") != null ? Run("click TutorialClose", "frames 40") : "");
        }

        /// Hits n targets in the running round, waiting for new ones to spawn where none is left.
        public void BreakTargets(int n) {
            for (var i = 0; i < n; i++) {
                // "No contact" means no target is active, so wait 30 frames for a spawn and hit
                // again.
                while (Run("hit Target").Contains("No contact")) {
                    Run("frames 30");
                }
            }
        }

        public void Dispose() {
            // The game is stopped before its save folder is deleted.
            Engine.Quit();
            if (Directory.Exists(Folder)) {
                Directory.Delete(Folder, true);
            }
        }
    }
}
