/*
 * An asset that creates a goal object; this base returns a plain MissionGoalBase.
 */
using UnityEngine;

namespace Game.MissionTrackerSystem.Goals {
    public class MissionGoalBaseConfig : ScriptableObject {
        public virtual MissionGoalBase GetClass() {
            return new MissionGoalBase();
        }
        
    }
}
