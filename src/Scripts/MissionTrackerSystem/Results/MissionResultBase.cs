/*
 * A base mission result whose virtual Execute is empty here.
 */
using System;

namespace Game.MissionTrackerSystem.Results {
    [Serializable]
    public class MissionResultBase {
        public virtual void Execute() {
        }
    }
}
