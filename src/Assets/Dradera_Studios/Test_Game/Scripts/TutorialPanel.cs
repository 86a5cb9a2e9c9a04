/*
 * Shows a tutorial overlay that pauses the game while it is open, and only opens it when the
 * stored seen flag is 0. Setup wires the close button and either opens the panel or hides it at
 * once. Opening publishes a pause event, shows the root and button, starts a looping line sweep
 * and a text pulse, and fades in. Closing fades out first; only when the fade ends does it hide
 * everything, unpause and kill the loops.
 */
using System;
using DG.Tweening;
using Events;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Tutorial
{
    public class TutorialPanel : ImprovedMono
    {
        public Canvas Canvas;
        public Button CloseButton;
        public Image LineImage;
        public TextMeshProUGUI TutorialText;
        public CanvasGroup Fader;

        [Space]
        public GameObject PanelRoot;

        private bool _panelVisible;
        private Sequence _titlePulser;
        private Tween _lineTween;
        private Tween _faderTween;
        private IDisposable _buttonDisposable;

        protected override void OnStart()
        {
            
        }

        public void Setup(int hasSeen)
        {
            // The handle is kept so ClosePanel can drop it, which makes later clicks do nothing.
            // It is also added to Disposer, so it is released on destroy or on a scene switch.
            _buttonDisposable = CloseButton.OnClickAsObservable().Subscribe((_) =>
            {
                ClosePanel();
            }).AddTo(Disposer);

            // Only 0 opens the panel; any other value hides it without pausing the game.
            if (hasSeen == 0)
            {
                OpenPanel();
                // The flag is written as soon as the panel opens, so it counts as seen even if the
                // player never presses close.
                PlayerPrefs.SetInt(GameConstants.TutorialSeenKey, 1);
            }
            else
            {
                PanelRoot.SetActive(false);
                CloseButton.gameObject.SetActive(false);
            }
        }

        private void SetupTutorial()
        {
            // Killing the old tween first stops a second open from stacking two sweeps on the
            // line.
            if (_lineTween != null)
                _lineTween.Kill();

            Vector3 startScale = new Vector3(0, 1, 1);
            SetLineScale(startScale);
            // Sweeps the line's X scale from 0 to 1 over 2 seconds, repeating forever, and snaps
            // it back to 0 at each step.
            _lineTween = LineImage.rectTransform.DOScaleX(1, 2).SetLoops(-1).SetEase(Ease.Linear).OnStepComplete(() =>
            {
                SetLineScale(startScale);
            });

            // Pulse the tutorial text
            PulseTitle();
        }

        private Tween Fade(bool fadeIn)
        {
            if (_faderTween != null)
                _faderTween.Kill();

            float start = fadeIn ? 0 : 1;
            float end = fadeIn ? 1 : 0;

            // Alpha is snapped to the start value, so a fade begun halfway jumps rather than
            // continuing smoothly.
            Fader.alpha = start;
            
            _faderTween =Fader.DOFade(end, .5f).SetEase(Ease.Linear);
            return _faderTween;
        }

        private void PulseTitle()
        {
            _titlePulser = DOTween.Sequence();
            // One cycle scales the text to 1.025 by 1.015 in 0.5 s and back to 1 in 0.5 s, a 1 s
            // pulse.
            _titlePulser.Append(TutorialText.rectTransform.DOScale(new Vector2(1.025f, 1.015f), .5f).SetEase(Ease.InSine));
            _titlePulser.Append(TutorialText.rectTransform.DOScale(Vector2.one, .5f).SetEase(Ease.OutSine));
            _titlePulser.SetLoops(-1);
        }

        private void SetLineScale(Vector3 scale)
        {
            LineImage.rectTransform.localScale = scale;
        }

        private void OpenPanel()
        {
            Publish(new GamePauseEvent(true));
            PanelRoot.SetActive(true);
            CloseButton.gameObject.SetActive(true);
            SetupTutorial();
            Fade(true);
        }

        private void ClosePanel()
        {
            // Disposing first means a second click during the fade-out cannot start another fade.
            _buttonDisposable.Dispose();
            Fade(false).OnComplete(() =>
            {
                PanelRoot.SetActive(false);
                CloseButton.gameObject.SetActive(false);
                Publish(new GamePauseEvent(false));
                if (_lineTween != null)
                    _lineTween.Kill();
                if (_titlePulser != null)
                    _titlePulser.Kill();
            });
        }
    }
}
