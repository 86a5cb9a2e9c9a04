/*
 * Orb-hit target that breaks on the first hit. It publishes score and combo events, then disables
 * its collider and grows to scale 2 while fading out over 0.2 s, after which the spawner removes
 * it.
 */
using Game.ScoreSystem;
using UnityEngine;
using DG.Tweening;

namespace Game.Targets {
    public class RoundTarget : Target {
        private void OnCollisionEnter2D(Collision2D other) {
            if (!other.gameObject.tag.Equals("Orb")) {
                return;
            }

            this.Publish(new Events.TargetDestroyedEvent(transform.position, Config.Score));
            this.Publish(new Events.ComboChangeEvent(1));

            Disable();
        }

        protected override void Disable() {
            base.Disable();
            Collider.enabled = false;
            _scaler = transform.DOScale(2, 0.2f).SetEase(Ease.OutQuad).OnComplete(() => {
                Spawner.Remove(this);
            });
            _fader = SpriteRenderer.DOFade(0, 0.2f).SetEase(Ease.OutQuad);
        }
    }
}
