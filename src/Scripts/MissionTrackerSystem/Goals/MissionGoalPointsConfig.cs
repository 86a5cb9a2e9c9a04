/*
 * A points goal: the asset holds TargetAmount, and GetClass builds a MissionGoalPoints from it.
 * That goal marks itself met once its count reaches the target.
 */
using System;
using UnityEngine;

namespace Game.MissionTrackerSystem.Goals {
    [CreateAssetMenu(menuName = "LORVIVIO/Missions/Goals/Points", fileName = "Points")]
    public class MissionGoalPointsConfig : MissionGoalBaseConfig {
        public int TargetAmount;
        
        public override MissionGoalBase GetClass() {
            return new MissionGoalPoints(this);
        }
    }

    [Serializable]
    public class MissionGoalPoints : MissionGoalBase {

        public MissionGoalPointsConfig Config;
        
        private int _currentAmount;
        
        public MissionGoalPoints(MissionGoalPointsConfig config) {
            Config = config;
            IsMet = false;
            Type = MissionGoalType.Points;
            _currentAmount = 0;
        }

        public override void Evaluate() {
            base.Evaluate();
            
            // Met is sticky: once _currentAmount has reached TargetAmount, later calls leave IsMet
            // true.
            if (_currentAmount < Config.TargetAmount || IsMet) {
                return;
            }

            IsMet = true;
        }
    }
    
}
