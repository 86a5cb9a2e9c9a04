/*
 * Starts the game in fresh sessions and checks the menu, the music and how saved PlayerPrefs are
 * treated at start. Each Session may be given a PlayerPrefs JSON written into its own folder
 * before the engine starts.
 */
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

        [Fact]
        public void AnotherSavedGameVersionClearsEverySavedValue() {
            using var game = new Session(playerPrefsJson: "{\"GameVersion\":\"0.00\",\"HighScoreClassic\":50,\"SoundVolume\":0}");
            game.Run("frames 2");

            // A saved version other than 0.01A clears every saved value; the volume falls back to
            // 1.
            Assert.Equal("0.01A", PlayerPrefs.GetString("GameVersion"));
            Assert.Equal(0, PlayerPrefs.GetInt("HighScoreClassic"));
            Assert.Equal(1, SoundSystem.Instance.SoundVolume.Value);
        }

        [Fact]
        public void TheSameGameVersionKeepsSavedVolumesAndAppliesThem() {
            using var game = new Session(playerPrefsJson: "{\"GameVersion\":\"0.01A\",\"SoundVolume\":0,\"MusicVolume\":0.5}");
            game.Run("frames 2");

            Assert.Equal(0, SoundSystem.Instance.SoundVolume.Value);
            // The saved sound volume of 0 is already applied to the shield player at start.
            Assert.Equal(0, SoundSystem.Instance.ShieldPlayer.volume);
            Assert.Equal(0.5f, SoundSystem.Instance.MusicVolume.Value);
            // If the current screen has no SoundIcon, opens the settings to look for it there.
            Assert.Contains("AudioOff", game.Line("SoundIcon") ?? game.Run("click Settings", "show"));
        }
    }
}
