/*
 * Runs the game-over screen. Setup hides the panel and wires the restart and menu buttons. A
 * GameOverEvent then records completed missions, pauses the game and fades to black over three
 * seconds. When the fade ends, ShowPanel starts the high-score and title animations and counts the
 * score up. Only after the count finishes does ShowMissionsCompleted fade in the list. Tweens are
 * kept in fields so StopTweens can kill them before either button loads another scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using Events;
using Game;
using Game.MissionTrackerSystem;
using Game.ScoreSystem;
using Game.Targets.SpawningSystem;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Menu
{
    public class GameOverPanel : ImprovedMono
    {
        public GameObject PanelRoot;
        public Image KillScreen;
        public Image BackgroundFade;
        private Tween _backgroundFader;
        
        public TextMeshProUGUI HighScoreText;
        private Tween _highScoreScaler;
        private Tween _highScoreRotator;
        
        public TextMeshProUGUI PanelTitleText;
        private Sequence _panelTitlePulser;
        
        public TextMeshProUGUI LoseConditionText;
        public TextMeshProUGUI CurrentScore;

        public TextMeshProUGUI MissionsCompleteText;
        public MissionListEntry MissionCompleteListEntryPrefab;
        public Transform MissionCompleteListContent;

        public Button RestartButton;
        public Button MenuButton;
        
        private ScoreManager _score;
        private TargetSpawnerConfig _gameMode;

        private Tweener _scoreDisplayTweener;
        private Sequence _scoreDisplayShaker;

        private Sequence _missionsCompletedSequence;

        private List<MissionData> _missionsCompleted;


        /// <summary>
        /// Must run before a GameOverEvent arrives, because the event handler and later steps read
        /// the score manager and game mode stored here.
        /// </summary>
        public void Setup(ScoreManager scoreManager, TargetSpawnerConfig gameMode)
        {
            this._score = scoreManager;
            this._gameMode = gameMode;
            
            this.PanelRoot.SetActive(false);
            this.HighScoreText.enabled = false;
            this.BackgroundFade.enabled = false;
            this.KillScreen.enabled = false;

            // A zero-duration fade hides the missions heading at once, so ShowMissionsCompleted
            // can fade it in later.
            this.MissionsCompleteText.DOFade(0, 0);
            
            this.RestartButton.OnClickAsObservable().Subscribe(_ =>
                {
                    this.StopTweens();
                    SceneHelper.LoadScene("Game");
                })
                .AddTo(this.Disposer);
            
            this.MenuButton.OnClickAsObservable().Subscribe(_ =>
                {
                    this.StopTweens();
                    SceneHelper.LoadScene("Menu");
                })
                .AddTo(this.Disposer);

            this.OnEvent<GameOverEvent>().Subscribe(evt =>
            {
                // Completions are read here, before the fade starts, so the list is ready when
                // ShowMissionsCompleted runs at the end of the tween chain.
                this._missionsCompleted = MissionTrackerSystem.Instance.CheckCompletions();
                this.FadeToBlack(evt);
            }).AddTo(this.Disposer);
        }

        /// <summary>
        /// Several of these tweens loop forever and would otherwise keep running after the scene
        /// changes. The null checks cover tweens that never started, such as the high-score ones
        /// when no record was set.
        /// </summary>
        private void StopTweens()
        {
            if (this._highScoreScaler != null) this._highScoreScaler.Kill();
            if (this._highScoreRotator != null) this._highScoreRotator.Kill();
            if (this._panelTitlePulser != null) this._panelTitlePulser.Kill();
            if (this._scoreDisplayTweener != null) this._scoreDisplayTweener.Kill();
            if (this._scoreDisplayShaker != null) this._scoreDisplayShaker.Kill();
            if (this._missionsCompletedSequence != null) this._missionsCompletedSequence.Kill();
        }

        private void FadeToBlack(GameOverEvent evt)
        {
            // Killing an earlier fade means a second GameOverEvent restarts the fade instead of
            // running two at once.
            if (this._backgroundFader != null) this._backgroundFader.Kill();
            
            this.Publish(new GamePauseEvent(true));
            SoundSystem.Instance.PlayGameOverMusicEffect();
            
            this.KillScreen.enabled = true;
            this.BackgroundFade.color = new Color(0, 0, 0, 0);
            this.BackgroundFade.enabled = true;
            // Alpha rises from 0 to 1 over 3 seconds with InSine easing, and the panel appears
            // only when this completes.
            this._backgroundFader = this.BackgroundFade.DOFade(1, 3).SetEase(Ease.InSine).OnComplete(() => this.ShowPanel(evt));
        }

        private void ShowPanel(GameOverEvent evt)
        {
            this.PanelRoot.SetActive(true);
            
            if (this._score.NewHighScore)
            { 
                if (this._highScoreScaler != null) this._highScoreScaler.Kill();
                if (this._highScoreRotator != null) this._highScoreRotator.Kill();
                
                this.HighScoreText.enabled = true;
                // An infinite yoyo scales the text between its size and 1.2× every 0.3 s. A
                // one-second shake of up to 10 degrees also yoyos forever.
                this._highScoreScaler = this.HighScoreText.transform.DOScale(new Vector3(1.2f, 1.2f, 1), .3f).SetLoops(-1, LoopType.Yoyo);
                this._highScoreRotator = this.HighScoreText.transform.DOShakeRotation(1f, 10, 10, 180).SetLoops(-1, LoopType.Yoyo);
                
                SoundSystem.Instance.PlaySound(ClipIdentifier.NewHighScore);
            }
            
            this._panelTitlePulser = DOTween.Sequence();
            this._panelTitlePulser.Append(this.PanelTitleText.rectTransform.DOScale(new Vector2(1.025f, 1.015f), 0.5f).SetEase(Ease.InCirc));
            this._panelTitlePulser.Append(this.PanelTitleText.rectTransform.DOScale(Vector2.one, 0.5f).SetEase(Ease.OutCirc));
            this._panelTitlePulser.SetLoops(-1);

            // An empty lose condition on the event falls back to the game mode's own text.
            this.LoseConditionText.text = evt.LoseCondition.Equals(string.Empty) ? this._gameMode.LoseCondition : evt.LoseCondition;
            
            // The mission list waits until the score count-up has finished.
            this.ShowScoreText().OnComplete(this.ShowMissionsCompleted);
        }

        private Tweener ShowScoreText()
        {
            this.CurrentScore.text = "0";

            // Locals captured by the tween closures: score holds the animated value, and
            // shakeAccum counts update callbacks.
            var score = 0;
            var shakeAccum = 0;

            if (this._scoreDisplayTweener != null) this._scoreDisplayTweener.Kill();
            // Counts the integer from 0 to the final score over one second, linearly, after a
            // one-second delay. The caller chains on the returned tweener.
            this._scoreDisplayTweener = DOTween.To(() => score, x => { score = x; }, this._score.CurrentScore, 1).SetEase(Ease.Linear).SetDelay(1).OnUpdate(() =>
            {
                // A shake starts on updates 0, 5, 10 and so on. Each one kills the previous shake,
                // so only one drives the text at a time.
                if (shakeAccum % 5 == 0)
                {
                    if (this._scoreDisplayShaker != null) this._scoreDisplayShaker.Kill();
                    this._scoreDisplayShaker = DOTween.Sequence();

                    var pulseDur = .05f;
            
                    this._scoreDisplayShaker
                        .Append(this.CurrentScore.rectTransform.DOLocalRotate(Vector3.forward * Random.Range(-5f, 5f), pulseDur)
                        .SetEase(Ease.InCirc));
                    // Inserted at time 0 so the scale-up runs alongside the first rotation. The
                    // matching scale-down is inserted at pulseDur, alongside the return rotation,
                    // making a 0.1 s pulse.
                    this._scoreDisplayShaker
                        .Insert(0, this.CurrentScore.rectTransform.DOScale(new Vector2(1.1f, 1.15f), pulseDur).SetEase(Ease.InCirc));
                        
                    this._scoreDisplayShaker
                        .Append(this.CurrentScore.rectTransform.DOLocalRotate(Vector3.zero, pulseDur)
                        .SetEase(Ease.OutCirc));
                    this._scoreDisplayShaker
                        .Insert(pulseDur, this.CurrentScore.rectTransform.DOScale(Vector3.one, pulseDur).SetEase(Ease.OutCirc));
                }

                shakeAccum++;
                
                // The text is set on every update so it follows the tweened value and ends on the
                // final score.
                this.CurrentScore.text = score.ToString();
            });

            return this._scoreDisplayTweener;
        }
        
        private void ShowMissionsCompleted()
        {
            var missionCompleteListEntries = new List<MissionListEntry>();

            // With no completed missions, no entries are created and the heading stays invisible.
            if (this._missionsCompleted.Count == 0) return;
            
            for (var i = 0; i < this._missionsCompleted.Count; i++)
            {
                var mission = this._missionsCompleted[i];
                
                // Entries start unchecked and fully transparent so the sequence below can reveal
                // them.
                var instance = Instantiate(this.MissionCompleteListEntryPrefab, this.MissionCompleteListContent);
                instance.SetTitleText(mission.Description);
                instance.SetChecker(false);
                instance.Fader.alpha = 0;
                missionCompleteListEntries.Add(instance);
            }
            
            // The sequence waits 0.5 s, fades the heading over 1 s, then fades each entry in over
            // 0.1 s in list order. With three missions it finishes 1.8 s after the count-up ends.
            this._missionsCompletedSequence = DOTween.Sequence();
            this._missionsCompletedSequence.AppendInterval(0.5f);
            this._missionsCompletedSequence.Append(this.MissionsCompleteText.DOFade(1, 1));

            for (var i = 0; i < missionCompleteListEntries.Count; i++)
            {
                this._missionsCompletedSequence.Append(missionCompleteListEntries[i].Fader.DOFade(1, 0.1f));
            }
        }
    }
}
