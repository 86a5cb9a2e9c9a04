/*
 * Declares two mission goal kinds, Points and Health, as enum values.
 */
using Events;
using Utils;

namespace Game.MissionTrackerSystem.Goals
{
    public enum MissionGoalType
    {
        Points,
        Health
    }
}
