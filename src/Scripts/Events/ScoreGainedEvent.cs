/*
 * A score gain at a world position. MissionTrackerSystem adds Amount to every tracked Score
 * variable; TotalAmount is carried alongside it.
 */
using Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Events {
    public class ScoreGainedEvent {

        public ScoreGainedEvent(Vector2 position, int amount, int totalAmount) {
            Position = position;
            Amount = amount;
            TotalAmount = totalAmount;
        }

        public Vector2 Position { get; private set; }
        public int Amount { get; private set; }
        public int TotalAmount { get; private set; }
    }
}
