/*
 * A serializable mission template that also holds runtime state: tracked variables, reward,
 * prerequisite id and completion flag.
 */
using System;
using System.Collections.Generic;

namespace Game.MissionTrackerSystem {
    [Serializable]
    public struct MissionData {
        public int Id;
        public string Title;
        public string Description;
        public List<MissionDataVariable> TrackedVariables;
        public int RewardValue;
        /// <summary>
        /// Values above -1 name a mission whose completion gates progress; -1 means no
        /// prerequisite.
        /// </summary>
        public int RequiredMissionId;
        public bool Completed;

        /// <summary>
        /// Copies the variables into a new list so runtime progress does not write into the config
        /// asset's list. The source must have a non-null TrackedVariables.
        /// </summary>
        public MissionData(MissionData missionData) {
            List<MissionDataVariable> trackedVariables = new List<MissionDataVariable>();
            for (int i = 0; i < missionData.TrackedVariables.Count; i++) {
                trackedVariables.Add(new MissionDataVariable(missionData.TrackedVariables[i]));
            }

            Id = missionData.Id;
            Title = missionData.Title;
            Description = missionData.Description;
            TrackedVariables = trackedVariables;
            RewardValue = missionData.RewardValue;
            RequiredMissionId = missionData.RequiredMissionId;
            Completed = missionData.Completed;
        }
    }
}
