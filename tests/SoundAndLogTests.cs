/*
 * Checks the music fades and pauses of SoundSystem, the warning for a missing sound clip, and the
 * output of each Log method. The sound tests run in a Session and advance it by frames between
 * calls, so fades are checked by how far they have got after a given count of frames.
 */
using System;
using Game;
using Utils;
using Xunit;

namespace Tests {
    public class SoundAndLogTests {
        [Fact]
        public void MusicFadesInPausesAndResumesWithOrWithoutAFade() {
            using var game = new Session();
            game.Run("frames 150");
            var music = SoundSystem.Instance.MusicPlayer;
            // After 150 frames the menu music is still fading in, so its volume is below 1.
            Assert.InRange(music.volume, 0.5f, 0.99f);

            SoundSystem.Instance.PauseMusic();
            Assert.False(music.isPlaying);
            SoundSystem.Instance.ResumeMusic();
            Assert.True(music.isPlaying);

            // A faded pause keeps the music playing for more than 30 frames and stops it, at
            // volume 0, by 61.
            SoundSystem.Instance.PauseMusic(true, 1);
            game.Run("frames 30");
            Assert.True(music.isPlaying);
            game.Run("frames 31");
            Assert.False(music.isPlaying);
            Assert.Equal(0, music.volume);

            SoundSystem.Instance.ResumeMusic(true, 1);
            game.Run("frames 30");
            Assert.True(music.isPlaying);
            Assert.InRange(music.volume, 0.2f, 0.9f);
            game.Run("frames 31");
            Assert.True(music.isPlaying);
            Assert.Equal(1, music.volume);

            SoundSystem.Instance.PauseMusic(true, 1);
            game.Run("frames 61");
            // Resuming without a fade after a faded pause puts the volume straight back to 1.
            SoundSystem.Instance.ResumeMusic();
            Assert.True(music.isPlaying);
            Assert.Equal(1, music.volume);

            SoundSystem.Instance.PauseMusic(true, 1);
            // Turning the music off in the settings while a fade-out is running leaves it stopped.
            game.Run("frames 30", "click Settings", "click MusicToggle");
            Assert.False(music.isPlaying);
        }

        [Fact]
        public void AMissingClipIsWarnedAbout() {
            using var game = new Session();
            game.Run("frames 2");
            // The clip list belongs to the shared sound config, so the finally block puts the
            // removed clip back for later tests.
            var clips = Example.Scenes.SoundConfig.SoundClips;
            var removed = clips.Find(c => c.Id == ClipIdentifier.NewHighScore);
            clips.Remove(removed);
            try {
                var output = Session.Capture(() => SoundSystem.Instance.PlaySound(ClipIdentifier.NewHighScore));
                Assert.Equal("Warning: General: Sound clip with identifier : NewHighScore not found.", output.Trim());
            } finally {
                clips.Add(removed);
            }
        }

        [Fact]
        public void LogWritesEachKindThroughTheLogger() {
            var output = Session.Capture(() => {
                Log.General("{0} and {1}", 1, "two");
                // The last argument sets the category; the other calls use General.
                Log.Warning("careful {0}", 3, DebugLogType.Game);
                Log.Error("{0}{1}{2}{3}", "a", "b", "c", "d");
                Log.Exception(new InvalidOperationException("broken"));
            });

            Assert.Equal(new[] {
                "Log: General: 1 and two", "Warning: Game: careful 3", "Error: General: abcd",
                "Exception: System.InvalidOperationException: broken"
            }, output.Trim().Split(Environment.NewLine));
        }
    }
}
