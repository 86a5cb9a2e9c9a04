/*
 * Drives the ball. A steering force in FixedUpdate pulls the Rigidbody2D toward a target speed and
 * a direction bent toward vertical; hits on targets raise that speed, and other hits play a sound
 * and a squash tween. Pause and resume come from GamePauseEvent or the P key, share one Paused
 * flag and keep the velocity while frozen, and a game-over event plays the death tween. Setup must
 * run once after instantiation to scale speed by difficulty, place the orb and record the sprite's
 * base scale.
 */
using DG.Tweening;
using Events;
using Game;
using UnityEngine;
using Utils;
using Utils.Cameras;
using UniRx;

namespace GameOrb {
    [CreateAssetMenu(menuName = "LORVIVIO/OrbConfig", fileName = "OrbConfig")]
    public class OrbConfig : ScriptableObject {
        public float MinVelocity = 0.0f;
        public float MaxVelocity = 1;
    }

    public class Orb : ImprovedMono {
        public OrbConfig Config;
        public SpriteRenderer SpriteRenderer;
        public OrbTrail Trail;
        public Rigidbody2D Rigidbody;
        public ParticleSystem Particles;

        public bool Paused;

        [Range(0f, 1f)]
        public float CurveAmount;

        /// <summary>
        /// Scales the steering direction into the target velocity; each target hit adds
        /// _velocityIncreaseStep.
        /// </summary>
        private float _velocityMultiplier = 10;
        private float _velocityIncreaseStep = 0.1f;

        private Vector2 _pausedVelocity;

        private Tween _scaler;
        private Tween _fader;

        private Sequence _collisionSequence;

        private Vector2 _initialSpriteScale;

        protected override void OnAwake() {
            if (Config == null) {
                Log.Error("Orb config missing!", DebugLogType.Game);
            }

            OnEvent<GamePauseEvent>().Subscribe(evt => {
                if (evt.Paused) {
                    Pause();
                } else {
                    Resume();
                }
            }).AddTo(Disposer);
            OnEvent<GameOverEvent>().Subscribe(evt => { Kill(); }).AddTo(Disposer);
        }

        public void Setup(float velocityMultiplier) {
            // Both values are scaled once from their field defaults, e.g. difficulty 1.5 gives
            // speed 15 and step 0.15; a second Setup call would scale them again.
            _velocityMultiplier *= Mathf.Clamp(velocityMultiplier, 0.1f, 10);
            _velocityIncreaseStep *= Mathf.Clamp(velocityMultiplier, 0.1f, 10);
            

            // A z of 10 is the distance from the camera; the orb is placed centred horizontally
            // and 15% up the screen.
            transform.position = GameCamera.MainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.15f, 10));

            transform.localScale = new Vector3(0.75f, 0.75f, 1);

            _initialSpriteScale = SpriteRenderer.transform.localScale;
            
            Trail.Setup();
        }

        public void Kill() {
            _scaler?.Kill();
            _fader?.Kill();
            _collisionSequence?.Kill();

            _collisionSequence = DOTween.Sequence();

            _scaler = SpriteRenderer.transform.DOScale(2, 0.2f)
                .SetEase(Ease.OutQuad);
            _fader = SpriteRenderer.DOFade(0, 0.2f)
                .SetEase(Ease.OutQuad);
        }

        private void OnCollisionEnter2D(Collision2D other) {
            // Target hits speed the orb up and return before OnCollision, so they get no pulse or
            // particles; every other tag plays its own clip and then pulses.
            if (other.gameObject.tag.Equals("Target")) {
                _velocityMultiplier += _velocityIncreaseStep;
                SoundSystem.Instance.PlaySound(ClipIdentifier.BallHitBall);
                return;
            } else if (other.gameObject.tag.Equals("Health")) {
                SoundSystem.Instance.PlaySound(ClipIdentifier.BallHitPlayer);
            } else if (other.gameObject.tag.Equals("Shield")) {
                SoundSystem.Instance.PlaySound(ClipIdentifier.BallHitShield);
            } else {
                SoundSystem.Instance.PlaySound(ClipIdentifier.BallHitWall);
            }

            OnCollision();
        }

        private void OnCollision() {
            _collisionSequence?.Kill();
            _collisionSequence = DOTween.Sequence();

            _collisionSequence.Append(SpriteRenderer.transform.DOScale(1.25f, 0.1f).SetEase(Ease.OutQuad));
            _collisionSequence.Append(SpriteRenderer.transform.DOScale(_initialSpriteScale, 0.1f).SetEase(Ease.InQuad));

            Particles.Play();
        }

        private void OnTriggerEnter2D(Collider2D other) {
            if (other.gameObject.tag.Equals("Target")) {
                _velocityMultiplier += _velocityIncreaseStep;
                SoundSystem.Instance.PlaySound(ClipIdentifier.BallHitBall);
            }
        }

        private void Update() {
            if (Input.GetKeyDown(KeyCode.P)) {
                if (Paused) {
                    Resume();
                } else {
                    Pause();
                }
            }
        }

        public void Resume() {
            if (!Paused) {
                return;
            }

            Rigidbody.velocity = _pausedVelocity;
            Rigidbody.constraints = RigidbodyConstraints2D.None;
            Trail.SetPause(false);

            Paused = false;
        }

        public void Pause() {
            if (Paused) {
                return;
            }

            // Resume restores the stored velocity, and the Paused guards keep a second Pause, from
            // the key or the event, from overwriting it with zero.
            Rigidbody.constraints = RigidbodyConstraints2D.FreezePosition;
            _pausedVelocity = Rigidbody.velocity;
            Rigidbody.velocity = Vector2.zero;
            Trail.SetPause(true);

            Paused = true;
        }

        private void FixedUpdate() {
            if (Paused) {
                return;
            }
            
            // With CurveAmount 0 the current direction is kept and only speed is corrected; at 1
            // the orb heads straight up or down, depending on the sign of its vertical velocity.
            var targetDir = Vector2.Lerp(Rigidbody.velocity.normalized, Rigidbody.velocity.y >= 0 ? Vector2.up : Vector2.down,
                CurveAmount);
            var targetVel = targetDir * _velocityMultiplier;
            // The force is the gap between target and current velocity, so the correction shrinks
            // as the orb closes in; e.g. moving at 8 in the target direction with speed 10 gives a
            // push of 2.
            Rigidbody.AddForce(targetVel - Rigidbody.velocity);
        }
    }
}
