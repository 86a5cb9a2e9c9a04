/*
 * One condition of a mission. CheckCompletions tests CurrentValue against TargetValue with
 * Operator; for example, MoreEquals with 120 and 100 passes.
 */
using System;

namespace Game.MissionTrackerSystem {
    [Serializable]
    public struct MissionDataVariable {
        public MissionTrackedDataType DataType;
        public OperatorType Operator;
        public int TargetValue;
        public int CurrentValue;

        public MissionDataVariable(MissionDataVariable missionDataVariable) {
            DataType = missionDataVariable.DataType;
            Operator = missionDataVariable.Operator;
            TargetValue = missionDataVariable.TargetValue;
            CurrentValue = missionDataVariable.CurrentValue;
        }
    }
}
