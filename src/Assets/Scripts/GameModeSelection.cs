/*
 * Menu screen where each button carries a spawner config. A click stores that config in a static
 * field that outlives the scene change, pauses the music and loads the Game scene. Meanwhile the
 * title pulses endlessly.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game;
using Game.Targets.SpawningSystem;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Color = UnityEngine.Color;

namespace Menu
{
    public class GameModeSelection : ImprovedMono
    {
        [Serializable]
        public class GameModeButton
        {
            public TargetSpawnerConfig Config;
            public Button SelectionButton;
        }

        public Canvas Canvas;
        public List<GameModeButton> Buttons;
        
        public TextMeshProUGUI TitleText;
        
        private Sequence _titlePulser;

        /// <summary>
        /// It is static so the Game scene can still read the choice after this scene unloads. It
        /// stays null until a button is clicked.
        /// </summary>
        public static TargetSpawnerConfig ChosenConfig;

        private void Awake()
        {
            for (var i = 0; i < Buttons.Count; i++)
            {
                // A per-iteration copy of the loop variable, so each handler reads its own
                // button's config and not the final index.
                var index = i;
                Buttons[index].SelectionButton.OnClickAsObservable().Subscribe(_ =>
                {
                    ChosenConfig = Buttons[index].Config;
                    
                    SoundSystem.Instance.PauseMusic(true, 0.15f);
                    SceneHelper.LoadScene("Game");
                }).AddTo(Disposer);
            }

            PulseTitle();
        }

        private void PulseTitle()
        {
            _titlePulser = DOTween.Sequence();
            _titlePulser.Append(TitleText.rectTransform.DOScale(new Vector2(1.025f, 1.015f), 0.5f).SetEase(Ease.InCirc));
            _titlePulser.Append(TitleText.rectTransform.DOScale(Vector2.one, 0.5f).SetEase(Ease.OutCirc));
            // A loop count of -1 repeats the one-second grow-and-shrink cycle forever.
            _titlePulser.SetLoops(-1);
        }
    }
}
