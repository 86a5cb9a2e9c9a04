using System.IO;
using System.Linq;
using System.Reflection;
using Game.MissionTrackerSystem;
using Game.MissionTrackerSystem.Goals;
using Game.MissionTrackerSystem.Requirements;
using UnityEngine;
using Xunit;

namespace Tests {
    public class MissionTests {
        /// <summary>
        /// Lines starting with prefix, with trailing whitespace trimmed.
        /// </summary>
        private static string[] Lines(string screen, string prefix) => screen.Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.TrimEnd()).ToArray();

        [Fact]
        public void MissionsCompletedInARoundAreListedCheckedSavedAndLoaded() {
            using var game = new Session();
            game.Play("Classic");
            // Five targets, then three bottom hits end the round. 420 frames reach the list of
            // completed missions.
            game.BreakTargets(5);
            game.Run("hit Health", "hit Health", "hit Health", "frames 420");

            Assert.Equal(new[] {
                "MissionTitle: \"Score 100 points in one game\"", "MissionTitle: \"Break 5 targets in one game\"", "MissionTitle: \"Finish a game\""
            }, Lines(game.Show(), "MissionTitle"));
            Assert.True(File.Exists(Path.Combine(game.Folder, "MissionProgress.json")));

            game.Run("click Menu", "frames 2", "click Missions");
            var screen = game.Show();
            // One checker for each of the three completed missions. "Score 300" is now offered,
            // still dimmed.
            Assert.Equal(3, Lines(screen, "MissionChecker").Length);
            Assert.Contains("MissionTitle: \"Score 300 points in one game\" alpha 0.50", screen);

            using var next = new Session(game.Folder);
            next.Run("frames 2", "click Missions");
            Assert.Equal(3, Lines(next.Show(), "MissionChecker").Length);
            // Mission ids are 0 for points, 1 for targets and 2 for finishing a game.
            Assert.True(MissionTrackerSystem.Instance.GetMission(2).Item2.Completed);
        }

        [Fact]
        public void CountersStartAgainEveryRoundAndOnlyNewCompletionsAreListed() {
            using var game = new Session();
            game.Play("Classic");
            // Three targets per round: the break-5 counter starts again each round, so two rounds
            // never complete it, and it reads 0 afterwards.
            game.BreakTargets(3);
            game.Run("hit Health", "hit Health", "hit Health", "frames 420");
            Assert.Equal(new[] { "MissionTitle: \"Finish a game\"" }, Lines(game.Show(), "MissionTitle"));

            game.Run("click Restart", "frames 5");
            game.BreakTargets(3);
            game.Run("hit Health", "hit Health", "hit Health", "frames 420");
            Assert.Empty(Lines(game.Show(), "MissionTitle"));
            Assert.Equal(0, MissionTrackerSystem.Instance.GetMission(1).Item2.TrackedVariables[0].CurrentValue);
        }

        [Fact]
        public void AfterResetSavedDataEachEventIsCountedOnce() {
            using var game = new Session();
            // Resetting saved data first checks that the tracker does not count events twice
            // afterwards.
            game.Run("frames 2", "click Settings", "click SettingsMenu", "click SettingsConfirm", "frames 2");
            game.Play("Classic");
            game.BreakTargets(3);
            game.Run("hit Health", "hit Health");

            Assert.Equal(3, MissionTrackerSystem.Instance.GetMission(1).Item2.TrackedVariables[0].CurrentValue);
            // 58 is the Classic score for three target hits, as RoundTests shows.
            Assert.Equal(58, MissionTrackerSystem.Instance.GetMission(0).Item2.TrackedVariables[0].CurrentValue);
            game.Run("hit Health", "frames 420");
            Assert.Equal(new[] { "MissionTitle: \"Finish a game\"" }, Lines(game.Show(), "MissionTitle"));
        }

        [Fact]
        public void ASaveForAnotherNumberOfMissionsIsDeleted() {
            var folder = Path.Combine(Path.GetTempPath(), "orb-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var save = Path.Combine(folder, "MissionProgress.json");
            // The save holds one mission while the game has at least three, so the count mismatch
            // deletes it.
            File.WriteAllText(save, "{\"Datas\":[{\"Id\":0,\"TrackedVariables\":[],\"Completed\":true}]}");

            using var game = new Session(folder);
            Assert.Contains("Warning: Mission Progress Save Data Mismatch. Deleting old Save", game.StartOutput);
            Assert.False(File.Exists(save));
            Assert.False(MissionTrackerSystem.Instance.GetMission(0).Item2.Completed);
        }

        [Fact]
        public void GoalAndRequirementConfigsGiveTheirClassesAndEvaluateAsWritten() {
            // IsMet is not public, so it is read by reflection.
            var isMet = typeof(MissionGoalBase).GetField("IsMet", BindingFlags.Instance | BindingFlags.NonPublic);
            var points = ScriptableObject.CreateInstance<MissionGoalPointsConfig>();
            var goal = points.GetClass();
            Assert.IsType<MissionGoalPoints>(goal);
            Assert.Equal(MissionGoalType.Points, goal.GetGoalType());
            // The goal reads the config when it evaluates, so changing TargetAmount after GetClass
            // still takes effect. A target of 0 is met with no points.
            points.TargetAmount = 5;
            goal.Evaluate();
            Assert.False((bool)isMet.GetValue(goal));
            points.TargetAmount = 0;
            goal.Evaluate();
            Assert.True((bool)isMet.GetValue(goal));

            var completed = ScriptableObject.CreateInstance<MissionRequirementCompletedMissionConfig>();
            var requirement = completed.GetClass();
            Assert.IsType<MissionRequirementCompletedMission>(requirement);
            requirement.Evaluate();
            Assert.False((bool)typeof(MissionRequirementBase).GetField("IsMet", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(requirement));
            // The base config gives the base goal type.
            Assert.Same(new MissionGoalBaseConfig().GetClass().GetType(), typeof(MissionGoalBase));
        }
    }
}
