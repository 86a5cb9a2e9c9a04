/*
 * An asset listing every mission template; MissionTrackerSystem copies MissionDatas into its
 * runtime list.
 */
using System.Collections.Generic;
using Game.MissionTrackerSystem;
using UnityEngine;

[CreateAssetMenu(menuName = "LORVIVIO/Missions/AllMissions", fileName = "AllMissions")]
public class AllMissionsConfig : ScriptableObject
{
    public List<MissionData> MissionDatas;
}
