using System.Linq;
using Game;
using Game.Player;
using Game.Targets;
using GameOrb;
using UnityEngine;
using Xunit;

namespace Tests {
    /// <summary>
    /// Each test drives one Session through its command lines and reads back what "show" prints for
    /// each object.
    /// </summary>
    public class GameTests {
        [Fact]
        public void LoadingStepsSetUpTheRoundThenShowTheGuiTutorialAndMusic() {
            using var game = new Session();
            // After a mode is chosen, each frame runs one loading step, so the text is checked
            // between single frames.
            game.Run("frames 2", "click Classic");
            game.Run("frames 1");
            Assert.Equal("LoadingText: \"Setting up touch input\"", game.Line("LoadingText"));
            game.Run("frames 1");
            Assert.Equal("LoadingText: \"Setting up player objects\"", game.Line("LoadingText"));
            // Health bars do not exist until the player-objects step has had its frame.
            Assert.Null(game.Line("HealthBar1"));

            game.Run("frames 1");
            Assert.Equal("LoadingText: \"Finalizing\"", game.Line("LoadingText"));
            game.Run("frames 1");
            Assert.Null(game.Line("LoadingText"));
            Assert.Equal("HealthBar1: image RGBA(0.00, 1.00, 0.00, 1.00)", game.Line("HealthBar1"));
            Assert.Equal("Score: \"0\"", game.Line("Score"));
            Assert.NotNull(game.Line("OrbSprite"));
            Assert.NotNull(game.Line("TutorialClose"));
            Assert.StartsWith("MusicPlayer: plays GameMusic", game.Line("MusicPlayer"));
            // TutorialSeen is already saved while the tutorial is open, so the later Classic game
            // below shows no TutorialClose.
            Assert.Equal(1, PlayerPrefs.GetInt("TutorialSeen"));
            // The orb stays paused until the tutorial is closed.
            Assert.True(game.Find<Orb>().Paused);

            game.Run("click TutorialClose", "frames 40");
            Assert.Null(game.Line("TutorialRoot"));
            Assert.False(game.Find<Orb>().Paused);

            game.Run("click Restart");
            game.Run("frames 2", "click Menu", "frames 2", "click Classic", "frames 8");
            Assert.Null(game.Line("TutorialClose"));
        }

        [Fact]
        public void ShieldFollowsTheFingerIsCappedAndUsesADrawBar() {
            using var game = new Session();
            game.Play("Classic");

            game.Run("touch 300 400");
            Assert.StartsWith("ShieldPlayer: plays ShieldLoop", game.Line("ShieldPlayer"));
            game.Run("touch 400 400");
            // Screen touches map to world points: 300,400 gives (-2.50, -5.83) and 400,400 gives
            // (-1.46, -5.83). The line is half transparent while it is still being drawn.
            Assert.Equal("Shield(Clone): line RGBA(1.00, 1.00, 1.00, 0.50) (-2.50, -5.83) (-1.46, -5.83)", game.Line("Shield(Clone)"));
            Assert.Equal("DrawBar1: image RGBA(0.00, 1.00, 1.00, 1.00)", game.Line("DrawBar1"));

            game.Run("touch 900 400", "touch 950 400", "release");
            var shield = game.Find<LineRenderer>();
            // Dragging to 950 would pass the length cap, so the end stops 4 units from the start.
            // The line is straight, so the distance from point 0 to point 2 is its whole length.
            Assert.Equal(3, shield.positionCount);
            Assert.Equal(4, Vector2.Distance(shield.GetPosition(0), shield.GetPosition(2)), 3);
            Assert.StartsWith("Shield(Clone): line RGBA(0.00, 1.00, 1.00, 1.00)", game.Line("Shield(Clone)"));
            Assert.True(shield.GetComponent<EdgeCollider2D>().enabled);
            Assert.Equal("DrawBar1: image RGBA(0.00, 0.00, 0.00, 0.00)", game.Line("DrawBar1"));
            // The shield loop stops once no touch is held.
            game.Run("frames 20");
            Assert.Null(game.Line("ShieldPlayer"));

            // A held touch after a finished shield plays the loop at full volume. Turning sound
            // off and on again, then releasing, leaves the player stopped.
            game.Run("touch 300 600", "touch 500 600", "release", "touch 300 700", "frames 20");
            Assert.StartsWith("ShieldPlayer: plays ShieldLoop volume 1.00", game.Line("ShieldPlayer"));
            game.Run("release", "click Settings", "click SoundToggle", "click SoundToggle", "click SettingsClose", "frames 20");
            Assert.Null(game.Line("ShieldPlayer"));
        }

        [Fact]
        public void ATapMakesNoShieldAndTouchesOutsideTheAreaAreIgnored() {
            using var game = new Session();
            game.Play("Classic");

            // A tap without movement makes no shield. y 1500 lies outside the draw area, so that
            // drag is ignored and the bar stays full.
            game.Run("touch 300 400", "release", "frames 1", "touch 500 1500", "touch 700 1500", "release", "frames 1");
            Assert.Null(game.Line("Shield(Clone)"));
            Assert.Equal("DrawBar1: image RGBA(0.00, 1.00, 1.00, 1.00)", game.Line("DrawBar1"));
        }

        [Fact]
        public void PastTheDrawLimitTheOldestShieldGoesAndABrokenShieldFreesItsBar() {
            using var game = new Session();
            game.Play("Classic");
            // Four shields are drawn at y 300 to 600 and only three remain. The first one left
            // starts at -5.83, the touch at y 400, so the y 300 shield was the one removed.
            for (var y = 300; y <= 600; y += 100) {
                game.Run($"touch 300 {y}", $"touch 500 {y}", "release");
            }

            game.Run("frames 20");
            var shields = Engine.Components<PlayerShield>().ToArray();
            Assert.Equal(3, shields.Length);
            Assert.Equal(-5.83f, shields[0].GetComponent<LineRenderer>().GetPosition(0).y, 2);
            Assert.Equal("DrawBar3: image RGBA(0.00, 0.00, 0.00, 0.00)", game.Line("DrawBar3"));

            // Breaking a shield gives back one draw bar.
            Assert.Contains("Sound: BallHitShield", game.Run("hit Shield", "frames 20"));
            Assert.Equal(2, Engine.Components<PlayerShield>().Count());
            Assert.Equal("DrawBar3: image RGBA(0.00, 1.00, 1.00, 1.00)", game.Line("DrawBar3"));
        }

        [Fact]
        public void OrbStartsLowIsSteeredUpAndSpeedsUpAfterATarget() {
            using var game = new Session();
            game.Play("Classic");
            Assert.StartsWith("OrbSprite: sprite Orb at (0.00, -7.00)", game.Line("OrbSprite"));

            var body = game.Find<Orb>().Rigidbody;
            // 900 frames let the vertical speed settle at 10. After one target it settles at 10.1.
            game.Run("frames 900");
            Assert.Equal(10, body.velocity.y, 1);
            game.Run("hit Target", "frames 900");
            Assert.Equal(10.1, body.velocity.y, 1);
        }

        [Fact]
        public void OrbPausesAndResumesKeepingItsVelocity() {
            using var game = new Session();
            game.Play("Classic");
            var orb = game.Find<Orb>();
            game.Run("frames 60");
            var velocity = orb.Rigidbody.velocity;

            // Pausing zeroes the velocity and freezes the position. Resuming gives back at least
            // the upward speed the orb had before.
            game.Run("key P");
            Assert.Equal(Vector2.zero, orb.Rigidbody.velocity);
            Assert.Equal(RigidbodyConstraints2D.FreezePosition, orb.Rigidbody.constraints);
            game.Run("frames 30", "key P");
            Assert.True(orb.Rigidbody.velocity.y >= velocity.y);

            // Opening settings also pauses the orb.
            game.Run("click Settings");
            Assert.True(orb.Paused);
            game.Run("click SettingsClose");
            Assert.False(orb.Paused);
        }

        [Fact]
        public void EachContactPlaysItsSoundAndABounce() {
            using var game = new Session();
            game.Play("Cubes");

            Assert.Contains("Sound: BallHitWall", game.Run("hit Wall"));
            // A contact scales the sprite above 1. It is back at 1 within 20 frames.
            Assert.True(game.Find<Orb>().SpriteRenderer.transform.localScale.x > 1);
            Assert.True(game.Find<Orb>().Particles.isPlaying);
            game.Run("frames 20");
            Assert.Equal(1, game.Find<Orb>().SpriteRenderer.transform.localScale.x, 3);
            Assert.Contains("Sound: BallHitPlayer", game.Run("hit Health"));
            Assert.Contains("Sound: BallHitBall", game.Run("hit Target"));
        }
    }
}
