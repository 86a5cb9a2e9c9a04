/*
 * Counts hits toward a combo. The count starts at the number of indicator images and falls on each
 * ComboChangeEvent or C key press. When it reaches zero it refills and publishes a one-point
 * HealthChangeEvent. A ComboResetEvent, which HealthSystem publishes on damage, refills it without
 * healing.
 */
using System.Collections.Generic;
using DG.Tweening;
using Events;
using Game.MissionTrackerSystem;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;

namespace Game {
    public class ComboSystem : ImprovedMono
    {
        public List<Image> ComboIndicators;
        public Color InactiveColor = Color.white;
        public Color ActiveColor = Color.green;

        public bool Active;
        public int CurrentCombo;
        public int MaxCombo;

        public void Setup(bool comboActive) {
            Active = comboActive;
            
            this.OnEvent<ComboChangeEvent>().Subscribe(evt => {
                ChangeComboBy(evt.Amount);
            }).AddTo(Disposer);
            this.OnEvent<ComboResetEvent>().Subscribe(_ => {
                ResetCombo();
            }).AddTo(Disposer);

            // The combo length is the number of indicator images, so ComboIndicators must be
            // filled before Setup runs.
            MaxCombo = ComboIndicators.Count;
            CurrentCombo = MaxCombo;
        }
        
        private void Update() {
            if (Input.GetKeyDown(KeyCode.C)) {
                ChangeComboBy(1);
            }
        }

        public void ResetCombo() {
            CurrentCombo = MaxCombo;
            UpdateVisuals();
        }

        public void ChangeComboBy(int amount) {
            if (!Active) {
                return;
            }

            // Counts down: with 4 indicators, four changes of 1 go 4→3→2→1→0, and the zero refills
            // to 4 and heals.
            CurrentCombo -= amount;
            if (CurrentCombo == 0) {
                CurrentCombo = MaxCombo;
                this.Publish(new HealthChangeEvent(1));
            }

            UpdateVisuals();
        }

        private void UpdateVisuals() {
            for (int i = 0; i < ComboIndicators.Count; i++) {
                // Lights indicators from the top index down: CurrentCombo 3 of 4 lights only
                // indicator 3.
                ComboIndicators[i].color = i >= CurrentCombo ? ActiveColor : InactiveColor;
            }
        }
    }
}
