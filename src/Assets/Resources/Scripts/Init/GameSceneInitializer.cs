/*
 * Builds the gameplay scene in stages when the object awakes. A coroutine picks the chosen mode
 * config or the inspector default, creates objects through the GameFactory, sets up the scene's
 * GUI systems and finally starts the game music. Between stages it updates a loading label on its
 * own canvas and waits for the end of the frame, so each message can be drawn before the next
 * chunk of work. The loading canvas is hidden a couple of frames after the step counter reaches
 * LastStep.
 */
using System;
using System.Collections;
using Game;
using Game.Player;
using Game.ScoreSystem;
using Game.Targets.SpawningSystem;
using Menu;
using TMPro;
using Tutorial;
using UniRx;
using UnityEngine;
using Utils;

namespace Initialization {
    public class GameSceneInitializer : ImprovedMono {
        [SerializeField] private Canvas _canvas;
        [SerializeField] private TextMeshProUGUI _loadingText;

        [Space] [SerializeField] private GameFactory _gameFactory;
        public TargetSpawnerConfig DefaultSpawnerConfig;

        public Canvas GuiCanvas;
        public TutorialPanel TutorialPanel;
        public HealthSystem HealthSystem;
        public ComboSystem ComboSystem;
        public DrawLimitSystem DrawLimitSystem;
        public ScoreNoticeSystem ScoreNoticeSystem;

        private const int LastStep = 3;
        private int _currentStep;

        private IDisposable _loadingObservable;

        private void Awake() {
            try {
                // The subscription is added to Disposer, so disposing Disposer stops a load that
                // has not finished.
                _loadingObservable = Observable.FromCoroutine(Initialize)
                    .Subscribe()
                    .AddTo(Disposer);
            } catch (Exception e) {
                _loadingObservable?.Dispose();
                Log.Exception(e);
                throw;
            }
        }

        private IEnumerator Initialize() {
            _currentStep = 0;

            var gameConfig = GameModeSelection.ChosenConfig != null ? GameModeSelection.ChosenConfig : DefaultSpawnerConfig;

            SetCurrentStep("Setting up target system");
            yield return new WaitForEndOfFrame();
            _gameFactory.InitializeBorders(gameConfig);
            _gameFactory.InitializeTargetSpawner(gameConfig);

            SetCurrentStep("Setting up touch input");
            yield return new WaitForEndOfFrame();
            _gameFactory.InitializePlayer();

            SetCurrentStep("Setting up player objects");
            yield return new WaitForEndOfFrame();
            // Difficulty doubles as the orb's speed multiplier.
            _gameFactory.InitializeOrb(gameConfig.Difficulty);
            var scoreManager = _gameFactory.InitializeScoreManager(gameConfig);

            SetCurrentStep("Finalizing");
            yield return new WaitForEndOfFrame();
            HealthSystem.Setup(gameConfig.UsePlayerHealth);
            ComboSystem.Setup(gameConfig.UsePlayerHealth);
            DrawLimitSystem.Setup();
            ScoreNoticeSystem.Setup();
            _gameFactory.InitializeGameOverPanel(scoreManager, gameConfig);

            GuiCanvas.enabled = true;
            scoreManager.Canvas.enabled = true;
            // PlayerPrefs.GetInt returns 0 when the tutorial key was never saved.
            TutorialPanel.Setup(PlayerPrefs.GetInt(GameConstants.TutorialSeenKey));

            SoundSystem.Instance.PlayMusic(ClipIdentifier.GameMusic, 3);
        }

        private void SetCurrentStep(string loadingText) {
            if (!_canvas.enabled) {
                _canvas.enabled = true;
            }

            ++_currentStep;
            _loadingText.text = loadingText;
            // With four SetCurrentStep calls and LastStep at 3, hiding is scheduled at the third
            // step, and NextFrame followed by DelayFrame(1) pushes it past the following frame.
            if (_currentStep == LastStep) {
                Observable.NextFrame(FrameCountType.Update).DelayFrame(1).Subscribe(_ => { _canvas.enabled = false; })
                    .AddTo(Disposer);
            }
        }
    }
}
