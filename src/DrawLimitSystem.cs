/*
 * Shows how many shields are drawn out of the allowed number. The bar count becomes the shared
 * GameConstants.MaxShieldsDrawn limit, a ShieldDrawnEvent uses up a bar, and a
 * ShieldDestroyedEvent frees one.
 */
using System.Collections.Generic;
using DG.Tweening;
using Events;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;

namespace Game {
    public class DrawLimitSystem : ImprovedMono
    {
        public List<Image> DrawLimitBars;
        
        private int _currentDrawnShields;

        public void Setup() {
            // PlayerManager's shield-count checks read this value.
            GameConstants.MaxShieldsDrawn = DrawLimitBars.Count;

            this.OnEvent<ShieldDrawnEvent>().Subscribe(evt => {
                RemoveBar();
            }).AddTo(Disposer);
            this.OnEvent<ShieldDestroyedEvent>().Subscribe(evt => {
                AddFreeBar();
            }).AddTo(Disposer);

            _currentDrawnShields = 0;
        }

        private void AddFreeBar() {
            _currentDrawnShields--;
            UpdateVisuals();
        }
        
        private void RemoveBar() {
            _currentDrawnShields ++;
            UpdateVisuals();
        }

        private void UpdateVisuals() {
            for (int i = 0; i < DrawLimitBars.Count; i++) {
                // Used bars go clear from index 0 up: with 3 bars and 2 shields drawn, bars 0 and
                // 1 are clear and bar 2 is cyan.
                DrawLimitBars[i].color = i <  _currentDrawnShields ? Color.clear : Color.cyan;
            }
        }
    }
}
