/*
 * Plays rounds of the three modes through a Session and checks targets, scoring, health, loss
 * conditions and the game-over screen. Each test starts its own Session and drives it with typed
 * commands such as frames, click and hit. Results are read back from the lines that show prints,
 * from live components found through Engine and from PlayerPrefs. Score and health can depend on
 * earlier hits in a round, so the order of commands inside a test matters.
 */
using System.Linq;
using Game;
using Game.Targets;
using GameOrb;
using UnityEngine;
using Xunit;

namespace Tests {
    public class RoundTests {
        /// <summary>
        /// A target counts as active while its collider is enabled; a hit disables the collider at
        /// once, before the sprite is hidden.
        /// </summary>
        private static Target[] ActiveTargets() => Engine.Components<Target>().Where(t => t.Collider.enabled).ToArray();

        [Fact]
        public void TargetsStartScaleInAndSpawnApartInTheUpperArea() {
            using var game = new Session();
            game.Run("frames 2", "click Classic", "frames 8");
            // Three targets are active right after the mode starts, out of a pool of eight
            // RoundTarget objects.
            Assert.Equal(3, ActiveTargets().Length);
            Assert.Equal(8, Engine.Components<RoundTarget>().Count());

            game.Run("click TutorialClose", "frames 15");
            // Fifteen frames after the tutorial closes, the first target is still scaling in,
            // somewhere between 0.1 and 0.7.
            Assert.InRange(ActiveTargets()[0].transform.localScale.x, 0.1f, 0.7f);
            game.Run("frames 300");
            Assert.Equal(0.75f, ActiveTargets()[0].transform.localScale.x);
            var targets = ActiveTargets();
            Assert.Equal(5, targets.Length);
            foreach (var target in targets) {
                Assert.InRange(target.transform.position.y, 0, 6);
                Assert.InRange(target.transform.position.x, -3.375f, 3.375f);
                // Every pair of the five targets must be at least 1 unit apart.
                Assert.All(targets.Where(t => t != target), other => Assert.True(Vector3.Distance(target.transform.position, other.transform.position) >= 1));
            }

            game.Run("frames 600");
            // After 600 more frames all eight pooled targets are active.
            Assert.Equal(8, ActiveTargets().Length);
            Assert.Equal(8, Engine.Components<RoundTarget>().Count());
        }

        [Fact]
        public void ARoundTargetBreaksAtOneHitAndGoesBackToThePool() {
            using var game = new Session();
            game.Play("Classic");
            var target = ActiveTargets()[0];

            game.Run("hit Target");
            Assert.False(target.Collider.enabled);
            // The particles start on the hit itself, while the sprite stays visible until a later
            // frame.
            Assert.True(target.Particles.isPlaying);
            game.Run("frames 15");
            Assert.False(target.SpriteRenderer.enabled);
            // The broken target has left the active set, so three active targets become two.
            Assert.Equal(2, ActiveTargets().Length);
        }

        [Fact]
        public void ACubePulsesAtTheFirstHitAndBreaksAtTheSecond() {
            using var game = new Session();
            game.Play("Cubes");
            var cube = ActiveTargets()[0];

            game.Run("hit Target");
            Assert.True(cube.Collider.enabled);
            // The first hit only scales the sprite above 1 and scores nothing; the collider stays
            // on.
            Assert.True(cube.SpriteRenderer.transform.localScale.x > 1);
            Assert.Equal("Score: \"0\"", game.Line("Score"));

            game.Run("hit Target", "frames 10");
            Assert.False(cube.Collider.enabled);
            Assert.Equal("Score: \"20\"", game.Line("Score"));
        }

        [Fact]
        public void ASoftTargetIsATriggerThatTurnsTheOrbByUpToTwentyDegrees() {
            using var game = new Session();
            game.Play("Soft");
            var body = game.Find<Orb>().Rigidbody;
            game.Run("frames 60");
            var before = body.velocity;

            game.Run("hit Target");
            var after = body.velocity;
            // Gives the turn in degrees as the arccosine of the dot product over the product of
            // the magnitudes.
            var angle = System.Math.Acos((before.x * after.x + before.y * after.y) / (before.magnitude * after.magnitude)) * 180 / System.Math.PI;
            // The 0.5 above twenty leaves room for rounding.
            Assert.InRange(angle, 0, 20.5);
            // The speed has to stay the same to one decimal place; only the direction changes.
            Assert.Equal(before.magnitude, after.magnitude, 1);
            // Run's output is joined in front of the line, so this also requires the ten frames to
            // print nothing.
            Assert.Equal("Score: \"5\"", game.Run("frames 10") + game.Line("Score"));
        }

        [Fact]
        public void AMissedTargetEndsTheRoundWhereTheModeSaysSo() {
            using var game = new Session();
            game.Play("Soft");
            game.Run("frames 450");

            // In Soft mode, 450 frames with no hits are enough to lose by missing a target.
            Assert.Equal("LoseCondition: \"You missed a target!\"", game.Line("LoseCondition"));
        }

        [Fact]
        public void TooManyTargetsEndTheRoundWhereTheModeSaysSo() {
            using var game = new Session();
            game.Play("Cubes");
            game.Run("frames 200");
            // Cubes has not lost after 200 frames; by 500 frames too many targets have piled up.
            Assert.Null(game.Line("LoseCondition"));

            game.Run("frames 300");
            Assert.Equal("LoseCondition: \"Too many targets on the field!\"", game.Line("LoseCondition"));
        }

        [Fact]
        public void ScoreIsPointsTimesAGrowingMultiplierWithANoticeAndAHighScore() {
            using var game = new Session();
            game.Play("Classic");

            game.Run("hit Target", "hit Target");
            // The notice shows +20 for the second hit while still partly visible, at alpha 0.75.
            Assert.Equal("ScoreNotice: \"+20\" alpha 0.75", game.Run("frames 10") + game.Line("ScoreNotice"));
            game.Run("hit Target", "frames 10");
            Assert.Equal("Score: \"58\"", game.Line("Score"));
            Assert.Equal("HighScore: \"NEW HIGHSCORE!\"", game.Line("HighScore"));
            // Each mode keeps its own high score key, so a Classic round leaves Cubes at 0.
            Assert.Equal(58, PlayerPrefs.GetInt("HighScoreClassic"));
            Assert.Equal(0, PlayerPrefs.GetInt("HighScoreCubes"));

            // Goes back to the menu and starts Classic again in the same Session, where the saved
            // 58 is shown as the old high score.
            game.Run("click Settings", "click SettingsMenu", "frames 2", "click Classic", "frames 8");
            Assert.Equal("HighScore: \"Highscore: 58\"", game.Line("HighScore"));

            game.Run("click TutorialClose", "frames 40");
            game.BreakTargets(6);
            // Six targets broken in the new round give 171 in all; BreakTargets waits for new
            // spawns when no target is left to hit.
            Assert.Equal("Score: \"171\"", game.Run("frames 10") + game.Line("Score"));
        }

        [Fact]
        public void HealthLossAndBrokenShieldsResetTheMultiplier() {
            using var game = new Session();
            game.Play("Classic");

            game.Run("hit Target", "hit Target", "hit Health", "hit Target", "frames 10");
            // Three hits in a row give 58 in the test above, but here only 40, because the health
            // loss between them resets the multiplier.
            Assert.Equal("Score: \"40\"", game.Line("Score"));

            // The two touches and the release come before the shield hit; the total then rises by
            // 30, not by the larger sum of two hits at a still-growing multiplier.
            game.Run("frames 240", "hit Target", "touch 300 400", "touch 500 400", "release", "hit Shield", "hit Target", "frames 10");
            Assert.Equal("Score: \"70\"", game.Line("Score"));
        }

        [Fact]
        public void TheBottomCostsHealthCombosHealAndNoHealthLoses() {
            using var game = new Session();
            game.Play("Classic");

            game.Run("hit Health");
            // A lost bar turns fully transparent and its icon is no longer listed, while the
            // remaining bars turn yellow.
            Assert.Equal("HealthBar3: image RGBA(0.00, 0.00, 0.00, 0.00)", game.Line("HealthBar3"));
            Assert.Null(game.Line("HealthIcon3"));
            Assert.Equal("HealthBar1: image RGBA(1.00, 0.92, 0.02, 1.00)", game.Line("HealthBar1"));

            game.Run("hit Target");
            // Each hit lights one combo mark green; the third hit completes the combo.
            Assert.Equal("Combo3: image RGBA(0.00, 1.00, 0.00, 1.00)", game.Line("Combo3"));
            game.Run("hit Target", "hit Target");
            Assert.Equal("HealthBar3: image RGBA(0.00, 1.00, 0.00, 1.00)", game.Line("HealthBar3"));
            // The completed combo restores the third bar in green and resets the combo marks to
            // white.
            Assert.Equal("Combo3: image RGBA(1.00, 1.00, 1.00, 1.00)", game.Line("Combo3"));

            game.Run("hit Health", "hit Health", "hit Health", "frames 200");
            // Three bars were full again, so three more health hits end the round.
            Assert.Equal("LoseCondition: \"You lose!\"", game.Line("LoseCondition"));
        }

        [Fact]
        public void WithoutPlayerHealthTheBottomCostsNothing() {
            using var game = new Session();
            game.Play("Cubes");

            game.Run("hit Health", "hit Health", "hit Health", "frames 200");
            Assert.Null(game.Line("HealthBar1"));
            Assert.Null(game.Line("LoseCondition"));
        }

        [Fact]
        public void GameOverPausesFadesAndShowsTheResultThenRestartsOrLeaves() {
            using var game = new Session();
            game.Play("Classic");
            game.Run("hit Target", "hit Target");
            var output = game.Run("hit Health", "hit Health", "hit Health");
            // The orb pauses and the music pitch drops at the moment of the losing hit.
            Assert.True(game.Find<Orb>().Paused);
            Assert.True(SoundSystem.Instance.MusicPlayer.pitch < 1);

            output += game.Run("frames 60");
            Assert.Contains("Sound: GameOver", output);
            Assert.Null(game.Line("MusicPlayer"));
            Assert.Equal(1, SoundSystem.Instance.MusicPlayer.pitch);
            Assert.Null(game.Line("GameOverTitle"));
            // Sixty frames later the music player is gone, its pitch is back at 1 and the orb has
            // faded out completely.
            Assert.Equal(0, game.Find<Orb>().SpriteRenderer.color.a);

            output = game.Run("frames 150");
            Assert.Contains("Sound: NewHighScore", output);
            Assert.Equal("LoseCondition: \"You lose!\"", game.Line("LoseCondition"));
            Assert.NotNull(game.Line("NewHighScore"));
            Assert.Equal("FinalScore: \"0\"", game.Line("FinalScore"));
            game.Run("frames 45");
            // The final score counts up from 0: after 45 frames it is strictly between 0 and the
            // 30 earned by the two hits.
            Assert.InRange(int.Parse(game.Line("FinalScore").Split('"')[1]), 1, 29);
            game.Run("frames 60");
            Assert.Equal("FinalScore: \"30\"", game.Line("FinalScore"));
            Assert.Contains("MissionTitle: \"Finish a game\"", game.Run("frames 60", "show"));

            // Restart loads the Classic config again and begins with a score of 0.
            Assert.Contains("Using config: Classic", game.Run("click Restart", "frames 5"));
            Assert.Equal("Score: \"0\"", game.Line("Score"));
            game.Run("hit Health", "hit Health", "hit Health", "frames 300", "click Menu");
            Assert.Equal("-- Menu --", game.Show().Split('\n')[0]);
        }
    }
}
