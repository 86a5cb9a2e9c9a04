/*
 * A target the orb passes through: on an Orb trigger it turns the orb's velocity by a small random
 * angle, publishes score and combo events, and plays a grow-and-fade tween before handing itself
 * back to its spawner.
 */
using DG.Tweening;
using Events;
using Game.Targets.SpawningSystem;
using Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.Targets {
    public class RoundTargetSoft : Target {
        private void OnTriggerEnter2D(Collider2D other) {
            if (!other.gameObject.tag.Equals("Orb")) {
                return;
            }

            Rigidbody2D orbRigidbody = other.GetComponent<Rigidbody2D>();
            if (orbRigidbody != null) {
                // The int overload of Random.Range gives whole degrees from -20 to 19; the
                // original magnitude is reapplied, so only the direction changes.
                Vector3 orbFinalDir = Quaternion.AngleAxis(Random.Range(-20, 20), Vector3.forward) * orbRigidbody.velocity;
                orbRigidbody.velocity = orbFinalDir.normalized * orbRigidbody.velocity.magnitude;
            }

            Publish(new TargetDestroyedEvent(transform.position, Config.Score));
            Publish(new ComboChangeEvent(1));

            Disable();
        }

        protected override void Disable() {
            base.Disable();

            // Turning the collider off first stops a second trigger from scoring during the 0.2 s
            // animation.
            Collider.enabled = false;

            _scaler = transform.DOScale(2, 0.2f)
                .SetEase(Ease.OutQuad)
                .OnComplete(() => {
                    Spawner.Remove(this);
                });
            _fader = SpriteRenderer.DOFade(0, 0.2f)
                .SetEase(Ease.OutQuad);
        }
    }
}
