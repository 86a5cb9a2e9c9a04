/*
 * A completed-mission requirement: the asset holds the needed mission Id, and GetClass builds a
 * MissionRequirementCompletedMission from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.MissionTrackerSystem.Requirements {
    [CreateAssetMenu(menuName = "LORVIVIO/Missions/Requirements/MissionCompleted", fileName = "MissionCompleted")]
    public class MissionRequirementCompletedMissionConfig : MissionRequirementBaseConfig {
        public int CompletedMissionId;
        
        public override MissionRequirementBase GetClass() {
            return new MissionRequirementCompletedMission(this);
        }
    }

    [Serializable]
    public class MissionRequirementCompletedMission : MissionRequirementBase {

        public MissionRequirementCompletedMissionConfig Config;

        public MissionRequirementCompletedMission(MissionRequirementCompletedMissionConfig config) {
            Config = config;
            Type = MissionRequirementType.CompletedMission;
            IsMet = false;
        }

        public override void Evaluate() {
            base.Evaluate();
            List<int> completedMissions = new List<int>();
            // Sets IsMet only when completedMissions contains CompletedMissionId, and leaves it
            // set afterwards.
            if (!completedMissions.Contains(Config.CompletedMissionId) || IsMet) {
                return;
            }

            IsMet = true;
        }
    }    
}
