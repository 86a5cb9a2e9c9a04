/*
 * A wrapper class that lets JsonUtility serialize the progress list, since JsonUtility cannot take
 * a bare list as its root object.
 */
using System;
using System.Collections.Generic;
using Game.MissionTrackerSystem;
using Game.MissionTrackerSystem.Goals;
using Game.MissionTrackerSystem.Requirements;
using Game.MissionTrackerSystem.Results;
using UnityEngine;
using UnityEngine.Events;

namespace Game.MissionTrackerSystem {
    [Serializable]
    public class MissionProgressDataCollection {
        public List<MissionProgressData> Datas;

        public MissionProgressDataCollection() {
            Datas = new List<MissionProgressData>();
        }
    }
}
