using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using Menu;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests {
    /// <summary>
    /// Menu behaviour, checked through the commands and output of a Session.
    /// </summary>
    public class MenuTests {
        [Fact]
        public void ChoosingAModeLoadsTheGameWithItAndFadesTheMusicOut() {
            using var game = new Session();
            // After 310 frames the menu music has finished fading in to 1.
            game.Run("frames 310");
            Assert.Equal(1, SoundSystem.Instance.MusicPlayer.volume);
            game.Run("click Cubes");
            // The volume is sampled just after the click. One frame later it is lower again, which
            // shows a fade-out has begun.
            var fading = SoundSystem.Instance.MusicPlayer.volume;
            var output = game.Run("frames 1");

            // Cubes is Modes[1].
            Assert.Same(Example.Scenes.Modes[1], GameModeSelection.ChosenConfig);
            Assert.True(SoundSystem.Instance.MusicPlayer.volume < fading && fading < 1);
            Assert.Contains("Using config: Cubes", output);
            Assert.Contains("-- Game --", game.Show());
        }

        [Fact]
        public void MissionsPanelListsAvailableMissionsDimmedAndOpensAndCloses() {
            using var game = new Session();
            game.Run("frames 2");
            var pauses = new List<bool>();
            // Records each pause event. The panel pauses on open and resumes on close, and a
            // second click on Missions closes it.
            using var subscription = Utils.EventBus.OnEvent<Events.GamePauseEvent>().Subscribe(e => pauses.Add(e.Paused));
            Assert.Null(game.Line("MissionTitle"));

            var screen = game.Run("click Missions", "show");
            // Uncompleted missions are listed dimmed at alpha 0.50. "Score 300 points" appears
            // only once other missions are done, as MissionTests shows.
            Assert.Contains("MissionTitle: \"Score 100 points in one game\" alpha 0.50", screen);
            Assert.Contains("MissionTitle: \"Finish a game\" alpha 0.50", screen);
            Assert.DoesNotContain("Score 300 points", screen);
            Assert.DoesNotContain("MissionChecker", screen);

            Assert.Null(game.Run("click MissionsClose", "show").Split('\n').FirstOrDefault(l => l.StartsWith("MissionTitle")));
            Assert.NotNull(game.Run("click Missions", "show").Split('\n').FirstOrDefault(l => l.StartsWith("MissionTitle")));
            Assert.Null(game.Run("click Missions", "show").Split('\n').FirstOrDefault(l => l.StartsWith("MissionTitle")));
            Assert.Equal(new[] { true, false, true, false }, pauses);
        }

        [Fact]
        public void SoundAndMusicTogglesSaveApplyAndShowTheirIcons() {
            using var game = new Session();
            game.Run("frames 2", "click Settings");

            var output = game.Run("click SoundToggle");
            // The button sound already plays at the new volume of 0.00. The shield player follows
            // the sound volume.
            Assert.Contains("Sound: MenuButton at volume 0.00", output);
            Assert.Contains("AudioOff", game.Line("SoundIcon"));
            Assert.Equal(0, PlayerPrefs.GetFloat("SoundVolume"));
            Assert.Equal(0, SoundSystem.Instance.ShieldPlayer.volume);

            game.Run("click MusicToggle");
            Assert.Equal(0, SoundSystem.Instance.MusicPlayer.volume);
            Assert.Contains("AudioOff", game.Line("MusicIcon"));
            game.Run("click MusicToggle");
            // Turning music back on gives 0.5, not the earlier 1.
            Assert.Equal(0.5f, SoundSystem.Instance.MusicPlayer.volume);
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));

            // A second session on the same folder starts from the saved PlayerPrefs.
            using var next = new Session(game.Folder);
            next.Run("frames 2", "click Settings");
            Assert.Contains("AudioOff", next.Line("SoundIcon"));
            Assert.Contains("AudioOn", next.Line("MusicIcon"));
            Assert.Equal(0, SoundSystem.Instance.SoundVolume.Value);
        }

        [Fact]
        public void ResetSavedDataAsksForConfirmationThenClearsAndRestarts() {
            using var game = new Session();
            game.Run("frames 2", "click Settings", "click SoundToggle");
            // A dummy save file, so the test can check that the reset deletes it.
            File.WriteAllText(Path.Combine(game.Folder, "MissionProgress.json"), "{}");
            Assert.Equal("SettingsMenuText: \"Reset saved data\"", game.Line("SettingsMenuText"));

            // The first click only asks for confirmation; nothing is cleared yet.
            game.Run("click SettingsMenu");
            Assert.NotNull(game.Line("SettingsConfirm"));
            Assert.Equal(0, PlayerPrefs.GetFloat("SoundVolume", 1));

            game.Run("click SettingsConfirm");
            // Confirming reloads Init, and the Menu follows one frame later. The volumes return to
            // their defaults of 1 and 0.5.
            Assert.Equal("-- Init --", game.Show().Split('\n')[0]);
            game.Run("frames 1");
            Assert.Equal("-- Menu --", game.Show().Split('\n')[0]);
            Assert.Equal(1, PlayerPrefs.GetFloat("SoundVolume"));
            Assert.Equal(0.5f, SoundSystem.Instance.MusicVolume.Value);
            Assert.False(File.Exists(Path.Combine(game.Folder, "MissionProgress.json")));
            Assert.Null(game.Line("SettingsConfirm"));
        }

        [Fact]
        public void ASecondClickOnResetAlsoResets() {
            using var game = new Session();
            // Clicking SettingsMenu again while confirmation is pending resets as well.
            game.Run("frames 2", "click Settings", "click SoundToggle", "click SettingsMenu", "click SettingsMenu", "frames 1");

            Assert.Equal("-- Menu --", game.Show().Split('\n')[0]);
            Assert.Equal(1, SoundSystem.Instance.SoundVolume.Value);
        }

        [Fact]
        public void InAGameTheSettingsMenuButtonGoesBackToTheMenu() {
            using var game = new Session();
            game.Play("Classic");
            game.Run("click Settings");
            Assert.Equal("SettingsMenuText: \"Back to menu\"", game.Line("SettingsMenuText"));

            game.Run("click SettingsMenu");
            Assert.Equal("-- Menu --", game.Show().Split('\n')[0]);
        }
    }
}
