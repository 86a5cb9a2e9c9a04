/*
 * An asset that creates a requirement object; this base returns a plain MissionRequirementBase.
 */
using UnityEngine;

namespace Game.MissionTrackerSystem.Requirements {
    public class MissionRequirementBaseConfig : ScriptableObject {
        public virtual MissionRequirementBase GetClass() {
            return new MissionRequirementBase();
        }
    }
}
