/*
 * Declares a requirement kind enum whose only member is CompletedMission.
 */
namespace Game.MissionTrackerSystem.Requirements
{
    public enum MissionRequirementType
    {
        CompletedMission,
    }
}
