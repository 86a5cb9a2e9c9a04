/*
 * Shows a floating "+points" label at the screen position of each ScoreGainedEvent, fading it in
 * and out and wobbling it; each new event restarts both animations.
 */
using UnityEngine;
using Utils;
using UniRx;
using DG.Tweening;
using TMPro;
using Game.Targets;
using Game.Targets.SpawningSystem;

public class ScoreNoticeSystem : ImprovedMono {
    public Vector2 NoticeOffset;
    public TextMeshProUGUI ScoreText;

    public Camera Camera;

    private Tween _fadeTweener;
    private Sequence _sequence;
    private Sequence _scoreNoticeShaker;

    public void Setup() {
        // A zero-length fade hides the label until the first notice.
        _fadeTweener = ScoreText.DOFade(0, 0);

        this.OnEvent<Events.ScoreGainedEvent>()
            .Subscribe(ShowScoreNotice)
            .AddTo(Disposer);
    }

    private void ShowScoreNotice(Events.ScoreGainedEvent evt) {
        ScoreText.rectTransform.position = Camera.WorldToScreenPoint(evt.Position + NoticeOffset);
        ScoreText.text = "+" + GetScoreText(evt.Amount, evt.TotalAmount);
        _sequence?.Kill(false);
        // Fades to 0.75 alpha in 0.2 s, holds for 0.2 s and fades out in 0.2 s, 0.6 s in all.
        _sequence = DOTween.Sequence();
        _sequence.Append(ScoreText.DOFade(0.75f, 0.2f));
        _sequence.AppendInterval(0.2f);
        _sequence.Append(ScoreText.DOFade(0f, 0.2f));

        _scoreNoticeShaker?.Kill(false);
        _scoreNoticeShaker = DOTween.Sequence();
        float time = 0.05f;
        _scoreNoticeShaker.Append(ScoreText.rectTransform.DOLocalRotate(Vector3.forward * Random.Range(-5f, 5f), time)
            .SetEase(Ease.InCirc));
        _scoreNoticeShaker.Insert(0, ScoreText.rectTransform.DOScale(new Vector2(1.1f, 1.15f), time).SetEase(Ease.InCirc));
        _scoreNoticeShaker.Append(
            ScoreText.rectTransform.DOLocalRotate(Vector3.zero, time).SetEase(Ease.OutCirc)
        );
        _scoreNoticeShaker.Insert(time, ScoreText.rectTransform.DOScale(Vector3.one, time).SetEase(Ease.OutCirc));
        // Loops without end; only the next notice's Kill stops the wobble.
        _scoreNoticeShaker.SetLoops(-1);
    }

    /// <summary>
    /// Returns only the gained amount; totalAmount does not affect the text.
    /// </summary>
    private string GetScoreText(int amount, int totalAmount) {
        return amount.ToString();
    }
}
