/*
 * Keeps the player's health, one point per indicator, and applies each HealthChangeEvent to it.
 * Damage first publishes a ComboResetEvent, healing is capped at the maximum, and reaching zero or
 * less publishes a GameOverEvent. After every change the bars and icons are redrawn in a colour
 * chosen by how full health is.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Events;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;

namespace Game {
    public class HealthSystem : ImprovedMono {
        
        [Serializable]
        public class HealthIndicator {
            public Image Bar;
            public Image Icon;
        }

        public List<HealthIndicator> HealthIndicators;

        public Color FirstColor = Color.white;
        public Color SecondColor = Color.white;
        public Color ThirdColor = Color.white;

        public bool Active;
        public int CurrentHealth;
        public int MaxHealth;

        public void Setup(bool healthActive) {
            // When inactive, the bars are hidden and ChangeHealthBy ignores every change.
            Active = healthActive;
            
            HealthIndicators.ForEach(indicator => {
                indicator.Bar.gameObject.SetActive(Active);
            });

            this.OnEvent<HealthChangeEvent>().Subscribe(evt => {
                ChangeHealthBy(evt.Amount);
            }).AddTo(Disposer);

            MaxHealth = HealthIndicators.Count;
            CurrentHealth = MaxHealth;
        }

        private void Update() {
            if (Input.GetKeyDown(KeyCode.V)) {
                ChangeHealthBy(1);
            }
        }

        public void ChangeHealthBy(int amount) {
            if (!Active) {
                return;
            }
            if (amount < 0) {
                this.Publish(new ComboResetEvent());
            }

            // Only the top is clamped, so health can go below zero.
            CurrentHealth = Mathf.Min(CurrentHealth + amount, MaxHealth);

            if (CurrentHealth <= 0) {
                this.Publish(new GameOverEvent("You lose!"));
            }

            Color color;
            // With MaxHealth 6, health 6 uses FirstColor, 2 or less uses ThirdColor (2 <= 6/3f =
            // 2.0), and 3 to 5 uses SecondColor.
            if (CurrentHealth == MaxHealth) {
                color = FirstColor;
            } else if (CurrentHealth <= MaxHealth / 3f) {
                color = ThirdColor;
            } else {
                color = SecondColor;
            }
            
            for (int i = 0; i < HealthIndicators.Count; i++) {
                // Indicators below CurrentHealth keep their bar and icon; the rest have the bar
                // cleared and the icon hidden.
                HealthIndicators[i].Bar.color = i >= CurrentHealth ? Color.clear : color;
                HealthIndicators[i].Icon.enabled = i < CurrentHealth;
            }
        }
    }    
}
