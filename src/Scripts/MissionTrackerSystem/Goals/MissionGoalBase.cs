/*
 * A base goal holding a met flag and a goal type. Evaluate does nothing here, so subclasses decide
 * when IsMet turns true.
 */
using System;
namespace Game.MissionTrackerSystem.Goals {
    [Serializable]
    public class MissionGoalBase {
        protected bool IsMet;
        protected MissionGoalType Type;

        public MissionGoalType GetGoalType() {
            return Type;
        }

        public virtual void Evaluate() {
        }
    }
}
