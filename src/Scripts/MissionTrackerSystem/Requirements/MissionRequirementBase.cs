/*
 * A base requirement holding a met flag and a type; Evaluate does nothing here.
 */
using System;

namespace Game.MissionTrackerSystem.Requirements {
    [Serializable]
    public class MissionRequirementBase {
        protected bool IsMet;
        protected MissionRequirementType Type;

        public virtual void Evaluate() {
        }
    }
}
