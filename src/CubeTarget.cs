/*
 * Orb-hit target that takes two hits. The first hit plays a short scale pulse. The second
 * publishes the score and combo events and starts the disable animation, after which the spawner
 * removes it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CubeTarget : Game.Targets.Target
{
    private Sequence _visualScaler;
    private int _health = 2;

    public override void ResetTarget() {
        base.ResetTarget();
        // Restores the two-hit count after the base reset.
        _health = 2;
    }

    private void OnCollisionEnter2D(Collision2D other) {
        if (!other.gameObject.tag.Equals("Orb")) {
            return;
        }

        Damage();
    }

    private void Damage() {
        _health--;
        if(_health > 0) {
            _visualScaler = DOTween.Sequence();
            _visualScaler.Append(SpriteRenderer.transform.DOScale(1.15f, 0.1f).SetEase(Ease.OutCirc));
            _visualScaler.Append(SpriteRenderer.transform.DOScale(1f, 0.1f).SetEase(Ease.OutCirc));
        } else {
            this.Publish(new Events.TargetDestroyedEvent(transform.position, Config.Score));
            this.Publish(new Events.ComboChangeEvent(1));
            
            Disable();
        }
    }

    protected override void Disable() {
        base.Disable();
        // Completing the hit pulse at once stops it from still tweening scale against the
        // grow-to-2 tween below.
        _visualScaler?.Kill(true);
        Collider.enabled = false;
        _scaler = transform.DOScale(2, 0.2f).SetEase(Ease.OutQuad).OnComplete(() => {
            Spawner.Remove(this);
        });
        _fader = SpriteRenderer.DOFade(0, 0.2f).SetEase(Ease.OutQuad);
    }
}
