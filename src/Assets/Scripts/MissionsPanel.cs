/*
 * Panel listing missions from the tracker. On awake it wires the open/close and close buttons,
 * starts hidden and builds the list once. Every visibility change publishes a GamePauseEvent
 * carrying the new state. Missions whose prerequisite is not completed are skipped, and unfinished
 * ones are shown dimmed.
 */
using System.Collections.Generic;
using Events;
using Game.MissionTrackerSystem;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.Cameras;

namespace Menu
{
    public class MissionsPanel : ImprovedMono
    {
        public MissionListEntry MissionListEntryPrefab;
        public Transform MissionListContent;
        public Canvas Canvas;
        
        [Space]
        public Button OpenCloseButton;
        public Button CloseButton;
        
        [Space]
        public GameObject PanelRoot;

        private bool _panelVisible;
        private MissionTrackerSystem _missionTracker;

        protected override void OnAwake()
        {
            // The tracker is fetched before Setup because GenerateMissionList reads it.
            this._missionTracker = MissionTrackerSystem.Instance;
            
            this.Setup();
        }

        public void Setup()
        {
            this.OpenCloseButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.TogglePanelVisible();
            }).AddTo(this.Disposer);
            
            this.CloseButton.OnClickAsObservable().Subscribe(_ =>
            {
                // Close acts only when the panel is open, so it never toggles a hidden panel into
                // view.
                if (!this._panelVisible) return;
                this.TogglePanelVisible();
            }).AddTo(this.Disposer);
            
            this.SetPanelVisible(false);
            
            this.GenerateMissionList();
        }

        private void GenerateMissionList()
        {
            // Works on a copy of the list returned by the tracker.
            var missions = new List<MissionData>(this._missionTracker.GetMissions());

            for (var i = 0; i < missions.Count; i++)
            {
                var data = missions[i];

                // A value of -1 or below means no prerequisite. Otherwise the mission is listed
                // only once the second item returned by GetMission reports it completed.
                if (data.RequiredMissionId > -1)
                {
                    var tuple = this._missionTracker.GetMission(data.RequiredMissionId);

                    if (!tuple.Item2.Completed)
                        continue;
                }
                
                var instance = Instantiate(this.MissionListEntryPrefab, this.MissionListContent);
                instance.SetTitleText(data.Description);
                instance.SetChecker(data.Completed);

                // Completed missions keep full text colour. The rest have their alpha halved, so 1
                // becomes 0.5.
                if (data.Completed) continue;

                var color = instance.TitleText.color;
                color.a *= 0.5f;
                instance.TitleText.color = color;
            }
        }

        /// <summary>
        /// Stores the opposite state and then toggles, so the panel lands on the requested state
        /// and the pause event still fires. At start-up this publishes GamePauseEvent(false).
        /// </summary>
        private void SetPanelVisible(bool visible)
        {
            this._panelVisible = !visible;
            this.TogglePanelVisible();
        }

        private void TogglePanelVisible()
        {
            this._panelVisible = !this._panelVisible;
            this.PanelRoot.SetActive(this._panelVisible);
            this.CloseButton.gameObject.SetActive(this._panelVisible);
            
            this.Publish(new GamePauseEvent(this._panelVisible));
        }
    }
}
