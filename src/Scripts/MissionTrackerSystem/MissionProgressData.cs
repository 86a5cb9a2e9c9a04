/*
 * A per-mission save record of variables and completion. LoadProgress matches records to missions
 * by list position, not by Id.
 */
using System;
using System.Collections.Generic;
using Game.MissionTrackerSystem;
using Game.MissionTrackerSystem.Goals;
using Game.MissionTrackerSystem.Requirements;
using Game.MissionTrackerSystem.Results;
using UnityEngine;

namespace Game.MissionTrackerSystem {
    [Serializable]
    public class MissionProgressData {
        public int Id;
        
        public List<MissionDataVariable> TrackedVariables;
        public bool Completed;

        public MissionProgressData(int id, List<MissionDataVariable> trackedVariables, bool completed) {
            Id = id;
            // Keeps the given list itself, not a copy.
            TrackedVariables = trackedVariables;
            Completed = completed;
        }
    }
}
