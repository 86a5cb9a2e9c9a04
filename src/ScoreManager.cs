/*
 * Keeps the run score, combo multiplier and per-config high score, and shows them in TextMeshPro
 * labels. Setup runs first: it builds the multiplier table, loads the high score from PlayerPrefs
 * and subscribes to events until Disposer is disposed. Each TargetDestroyedEvent adds the scaled
 * score, republishes it as ScoreGainedEvent and steps the multiplier up. Combo resets and
 * destroyed shields drop it back to the first entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Utils;
using UniRx;
using Game.Targets.SpawningSystem;
using DG.Tweening;
using Game.ScoreSystem;

namespace Game.ScoreSystem {
    public class ScoreManager : ImprovedMono {
        public Canvas Canvas;
        public TextMeshProUGUI ScoreDisplay;
        public TextMeshProUGUI HighScoreDisplay;

        private const string HighScorePrefix = "Highscore: ";
        private int _highScore;
        private const string HighScoreKeyPrefix = "HighScore";
        private string _highScoreKey;
        public bool NewHighScore = false;
        public int CurrentScore { get; private set; }

        private int _scoreDisplay = 0;
        private Tweener _scoreDisplayTweener;
        private Sequence _scoreDisplayShaker;
        private int _scoreDisplayShakeAccum = 0;
        public float CurrentMultiplier { get; private set; }
        public List<float> MultiplierList;
        public int MultiplierIndex;

        public void Setup(TargetSpawnerConfig config) {
            InitMultipliers();
            // The key includes the spawner config's UniqueId, so each config keeps its own high
            // score.
            _highScoreKey = HighScoreKeyPrefix + config.UniqueId;
            _highScore = PlayerPrefs.GetInt(_highScoreKey, 0);
            HighScoreDisplay.text = HighScorePrefix + _highScore.ToString();
            ScoreDisplay.text = "0";
            this.OnEvent<Events.TargetDestroyedEvent>()
                .Subscribe(evt => {
                    // Scoring runs before the increase, so a hit uses the multiplier built by
                    // earlier hits: the first hit after a reset scores at 1x, the next at 2x.
                    AddScore(evt.Position, evt.Score);
                    IncreaseMultiplier();
                })
                .AddTo(Disposer);

            this.OnEvent<Events.ComboResetEvent>()
                .Subscribe(evt => ResetMultiplier())
                .AddTo(Disposer);


            this.OnEvent<Events.ShieldDestroyedEvent>()
                .Subscribe(evt => ResetMultiplier())
                .AddTo(Disposer);
        }

        private void AddScore(Vector2 position, int amount) {
            // A score of 10 at multiplier 2.75 gives 27.5, which Mathf.RoundToInt rounds to 28.
            var totalPoints = Mathf.RoundToInt(amount * CurrentMultiplier);
            
            CurrentScore = Mathf.Clamp(CurrentScore + totalPoints, 0, int.MaxValue - 1);
            SetScoreText();
            // The high score is saved on every gain that passes it, not only at the end of a run.
            if (CurrentScore > _highScore) {
                SetNewHighScore(CurrentScore);
            }

            this.Publish(new Events.ScoreGainedEvent(position, totalPoints, CurrentScore));
        }

        private void InitMultipliers() {
            MultiplierList = new List<float>(5);
            MultiplierList.Add(1f);
            MultiplierList.Add(2f);
            MultiplierList.Add(2.75f);
            MultiplierList.Add(3.5f);
            MultiplierList.Add(3.75f);
            MultiplierList.Add(4f);

            ResetMultiplier();
        }

        /// <summary>
        /// The index stops at the last entry, so long streaks stay at 4x.
        /// </summary>
        private void IncreaseMultiplier() {
            MultiplierIndex++;
            MultiplierIndex = Mathf.Clamp(MultiplierIndex, 0, MultiplierList.Count - 1);
            CurrentMultiplier = MultiplierList[MultiplierIndex];
        }

        private void ResetMultiplier() {
            MultiplierIndex = 0;
            CurrentMultiplier = MultiplierList[MultiplierIndex];
        }

        private void SetScoreText() {
            // Killing without completing leaves the shown number where it was, and the new tween
            // counts from there to the new score over 0.1 s.
            _scoreDisplayTweener?.Kill(false);
            _scoreDisplayShakeAccum = 0;
            _scoreDisplayTweener = DOTween.To(() => _scoreDisplay, x => _scoreDisplay = x,
                CurrentScore, .1f).SetEase(Ease.Linear).OnUpdate(() => {
                    // Shakes on the first update and on every fifth update after it; each new
                    // shake replaces any running one.
                    if (_scoreDisplayShakeAccum == 0 || _scoreDisplayShakeAccum % 5 == 0) {
                        _scoreDisplayShaker?.Kill(false);
                        _scoreDisplayShaker = DOTween.Sequence();
                        float time = 0.05f;
                        _scoreDisplayShaker.Append(ScoreDisplay.rectTransform.DOLocalRotate(Vector3.forward * UnityEngine.Random.Range(-5f, 5f), time)
                            .SetEase(Ease.InCirc));
                        // Inserted at time 0, the scale-up runs alongside the tilt; the scale-back
                        // inserted at time runs alongside the return to zero rotation.
                        _scoreDisplayShaker.Insert(0, ScoreDisplay.rectTransform.DOScale(new Vector2(1.1f, 1.15f), time).SetEase(Ease.InCirc));
                        _scoreDisplayShaker.Append(
                            ScoreDisplay.rectTransform.DOLocalRotate(Vector3.zero, time).SetEase(Ease.OutCirc)
                        );
                        _scoreDisplayShaker.Insert(time, ScoreDisplay.rectTransform.DOScale(Vector3.one, time).SetEase(Ease.OutCirc));
                    }
                    _scoreDisplayShakeAccum++;
                    ScoreDisplay.text = _scoreDisplay.ToString();
                });
        }

        private void SetNewHighScore(int newValue) {
            NewHighScore = true;
            _highScore = newValue;
            PlayerPrefs.SetInt(_highScoreKey, _highScore);
            HighScoreDisplay.text = "NEW HIGHSCORE!";
        }
    }
}
