/*
 * Tracks mission progress through a single static instance. Setup copies the mission templates,
 * overlays saved progress, then maps each tracked data type to the missions using it. It also
 * subscribes to score, target and game-over events, which Increment adds to matching variables.
 * CheckCompletions tests every open mission, marks those whose conditions hold, zeroes their
 * counters and saves. MissionData is a struct whose TrackedVariables list is shared by its copies,
 * so list edits persist while field edits must be written back.
 */
using System;
using System.Collections.Generic;
using Events;
using UnityEngine;
using UniRx;
using Utils;

namespace Game.MissionTrackerSystem {
	public class MissionTrackerSystem : ImprovedMono
	{
		public static event Action InstanceSet;
		
		public AllMissionsConfig Config;

		/// <summary>
		/// Runtime copies of the config missions; _trackedVariables stores indices into this list.
		/// </summary>
		public List<MissionData> _availableMissions;
		
		private CompositeDisposable _progressDisposable;
		
		/// <summary>
		/// Maps each data type to the indices of the missions that track it; TrackVariables
		/// rebuilds it.
		/// </summary>
		private Dictionary<MissionTrackedDataType,  List<int>> _trackedVariables;

		[SerializeField] private bool _dontDestroyOnLoad;
		
		private static MissionTrackerSystem instance = null;
        
		public static MissionTrackerSystem Instance  {
			get { return instance; }
			protected set { instance = value; }
		}
        
		public static bool InstanceExists {
			get
			{ 
				return instance != null;
			}
		}
        
		protected override void OnAwake() {
			base.OnAwake();
			
			// A later instance destroys its own object, leaving the first one in place.
			if (instance != null) {
				Destroy(gameObject);
			}
			else {
				instance = this;
                
				if (_dontDestroyOnLoad) {
					DontDestroyOnLoad(gameObject);
				}
                
				if (InstanceSet != null) {
					InstanceSet();
				}
			}
		}

		protected override void OnDestroyed() {
			if (instance == this) {
				instance = null;
			}
		}

		/// <summary>
		/// Order matters: LoadProgress needs the generated list, and TrackVariables reads the
		/// loaded variables.
		/// </summary>
		public void Setup() {
			GenerateMissionData();
			LoadProgress();
			TrackVariables();
		}
		
		public void TrackVariables() {
			_trackedVariables = new Dictionary<MissionTrackedDataType, List<int>>();
			
			for (int missionIndex = 0; missionIndex < _availableMissions.Count; missionIndex++) {
				MissionData mission = _availableMissions[missionIndex];
				for (int variableIndex = 0; variableIndex < mission.TrackedVariables.Count; variableIndex++) {
					MissionDataVariable trackedVariable = mission.TrackedVariables[variableIndex];
					
					if (!_trackedVariables.ContainsKey(trackedVariable.DataType)) {
						List<int> missionIndices = new List<int>();
						missionIndices.Add(missionIndex);
						_trackedVariables.Add(trackedVariable.DataType, missionIndices);
					}
					else {
						_trackedVariables[trackedVariable.DataType].Add(missionIndex);
					}
				}
			}

			// Old subscriptions are disposed first so a repeated TrackVariables call does not
			// count each event twice; the new set is also tied to Disposer.
			_progressDisposable?.Dispose();
			_progressDisposable = new CompositeDisposable().AddTo(Disposer);
			this.OnEvent<ScoreGainedEvent>().Subscribe(evt => {
				Increment(MissionTrackedDataType.Score, evt.Amount);
			}).AddTo(_progressDisposable);
			this.OnEvent<TargetDestroyedEvent>().Subscribe(evt => {
				Increment(MissionTrackedDataType.Target, 1);
			}).AddTo(_progressDisposable);
			this.OnEvent<GameOverEvent>().Subscribe(evt => {
				Increment(MissionTrackedDataType.Death, 1);
			}).AddTo(_progressDisposable);
		}

		public List<MissionData> CheckCompletions() {
			List<MissionData> completedMissions = new List<MissionData>();
			for (int i = 0; i < _availableMissions.Count; i++) {
				MissionData mission = _availableMissions[i];
				
				if (mission.Completed) {
					continue;
				}
				
				bool isComplete = true;
				
				for (int variableIndex = 0; variableIndex < mission.TrackedVariables.Count; variableIndex++) {
					MissionDataVariable dataVariable = mission.TrackedVariables[variableIndex];
					
					// Every condition must hold: Score MoreEquals 100 with a count of 80 fails the
					// mission on this check.
					if (!EvaluateOperator(dataVariable.Operator, dataVariable.CurrentValue, dataVariable.TargetValue)) {
						isComplete = false;
					}

					// Counters reset after each check whether or not the mission passed, so
					// conditions must be met within one check period.
					dataVariable.CurrentValue = 0;
					mission.TrackedVariables[variableIndex] = dataVariable;
				}
				
				// The mission is a struct copy, so the flag sticks only once it is written back to
				// the list.
				mission.Completed = isComplete;
				_availableMissions[i] = mission;
				
				if (isComplete) {
					completedMissions.Add(mission);
				}
			}

			SaveProgress();
			return completedMissions;
		}
		
		private void GenerateMissionData() {
			_availableMissions = new List<MissionData>();
			for (int i = 0; i < Config.MissionDatas.Count; i++) {
				// The copy constructor gives each mission its own variable list, separate from the
				// asset's.
				_availableMissions.Add(new MissionData(Config.MissionDatas[i]));
			}
		}

		public void Increment(MissionTrackedDataType variableType, int value) {
			// Types that no mission tracks are ignored; TrackVariables must have run first, or the
			// dictionary is null.
			if (!_trackedVariables.ContainsKey(variableType)) {
				return;
			}

			List<int> linkedMissions = _trackedVariables[variableType];

			for (int missionIndex = 0; missionIndex < linkedMissions.Count; missionIndex++) {
				MissionData mission = _availableMissions[linkedMissions[missionIndex]];

				// Skips completed missions and those whose prerequisite is not completed. A
				// prerequisite id that matches no mission yields a default MissionData whose
				// Completed is false, so it blocks too.
				if ((mission.RequiredMissionId > -1 && !GetMission(mission.RequiredMissionId).Item2.Completed) ||
				    mission.Completed)  {
					continue;
				}

				for (int variableIndex = 0; variableIndex < mission.TrackedVariables.Count; variableIndex++) {
					if (mission.TrackedVariables[variableIndex].DataType != variableType) {
						continue;
					}
					
					MissionDataVariable trackedVariable = mission.TrackedVariables[variableIndex];
					trackedVariable.CurrentValue += value;
					// The mission is a struct copy, but its TrackedVariables list is the same
					// object as the stored one, so this write persists without writing the mission
					// back.
					mission.TrackedVariables[variableIndex] = trackedVariable;
				}
			}
		}

		/// <summary>
		/// In CheckCompletions, value1 is the current value and value2 the target; unknown
		/// operators throw ArgumentOutOfRangeException.
		/// </summary>
		public bool EvaluateOperator(OperatorType operatorType, int value1, int value2) {
			bool result = false;
			switch (operatorType) {
				case OperatorType.Less:
					result = value1 < value2;

					break;
				case OperatorType.LessEquals:
					result = value1 <= value2;
					break;
				case OperatorType.More:
					result = value1 > value2;
					break;
				case OperatorType.MoreEquals:
					result = value1 >= value2;
					break;
				case OperatorType.Equals:
					result = value1 == value2;
					break;
				case OperatorType.NotEquals:
					result = value1 != value2;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(operatorType), operatorType, null);
			}

			return result;
		}

		/// <summary>
		/// A linear search by Id that returns index -1 and a default MissionData when no mission
		/// matches.
		/// </summary>
		public UniRx.Tuple<int, MissionData> GetMission(int id) {
			MissionData mission = new MissionData();
			int index = -1;
			for (int i = 0; i < _availableMissions.Count; i++) {
				MissionData candidate = _availableMissions[i];
				if (candidate.Id != id) {
					continue;
				}

				mission = _availableMissions[i];
				index = i;
				break;
			}

			return new UniRx.Tuple<int, MissionData>(index, mission);
		}

		public List<MissionData> GetMissions() {
			return _availableMissions;
		}

		public void SaveProgress() {
			MissionProgressDataCollection missionProgressDataCollection = new MissionProgressDataCollection();
			foreach (MissionData data in _availableMissions) {
				missionProgressDataCollection.Datas.Add(new MissionProgressData(data.Id, data.TrackedVariables, data.Completed));
			}

			string json = JsonUtility.ToJson(missionProgressDataCollection);
			SaveData.Save(json, "MissionProgress");
		}

		public void LoadProgress() {
			if (!SaveData.Exists("MissionProgress")) {
				return;
			}

			MissionProgressDataCollection  missionProgressDataCollection = SaveData.Load<MissionProgressDataCollection>("MissionProgress");
			
			// Progress is applied by position, so a change in mission count discards the whole
			// save rather than misaligning it.
			if (_availableMissions.Count != missionProgressDataCollection.Datas.Count) {
				Debug.LogWarning("Mission Progress Save Data Mismatch. Deleting old Save");
				SaveData.Delete("MissionProgress");
				return;
			}
			
			for (int i = 0; i < _availableMissions.Count; i++) {
				MissionData data = _availableMissions[i];
				// Replaces the copied variables with the saved list, so TargetValue and Operator
				// also come from the save, not from the config.
				data.TrackedVariables = missionProgressDataCollection.Datas[i].TrackedVariables;
				data.Completed = missionProgressDataCollection.Datas[i].Completed;
				_availableMissions[i] = data;
			}
		}

		private void BackupProgress() {
			
		}
	}
}
