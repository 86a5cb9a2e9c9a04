/*
 * Declares two enums: tracked data kinds, with None as the default value, and six comparison
 * operators.
 */
namespace Game.MissionTrackerSystem
{
    public enum MissionTrackedDataType
    {
        None,
        Score,
        Target,
        Death,
        Health
    }

    public enum OperatorType
    {
        Less,
        LessEquals,
        More,
        MoreEquals,
        Equals,
        NotEquals
    }
}
