using System.IO;
using Game;
using UnityEngine;
using Xunit;

namespace Tests {
    public class StartTests {
        [Fact]
        public void StartLoadsTheMenuWithItsButtonsAndMusic() {
            using var game = new Session();
            var screen = game.Run("frames 10", "show");

            Assert.Contains("-- Menu --", screen);
            foreach (var button in new[] { "Classic", "Cubes", "Soft", "Missions", "Settings" }) {
                Assert.Contains(button + ": button", screen);
            }

            Assert.StartsWith("MusicPlayer: plays MenuMusic", game.Line("MusicPlayer"));
        }
    }
}
