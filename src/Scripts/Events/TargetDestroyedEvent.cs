/*
 * A destroyed target's position and score. MissionTrackerSystem counts each event as one Target
 * step.
 */
using UnityEngine;
using Utils;

namespace Events {
    public class TargetDestroyedEvent {

        public TargetDestroyedEvent(Vector2 position, int score) {
            Position = position;
            Score = score;
        }

        public Vector2 Position { get; private set; }
        public int Score { get; private set; }
    }
}
