/*
 * Holds a target's visual config and the base behaviour shared by all target kinds. After the
 * spawner places a target, Scale picks its lifecycle from the mode config: grow in, shrink out,
 * both in sequence, or a fixed scale. A target that shrinks out is either disabled or ends the
 * game as a miss, and the scale tween is frozen while the game is paused.
 */
using DG.Tweening;
using Events;
using Game.Targets.SpawningSystem;
using UniRx;
using Utils;
using UnityEngine;

namespace Game.Targets {
    [CreateAssetMenu(menuName = "LORVIVIO/TargetConfig", fileName = "TargetConfig")]
    public class TargetConfig : ScriptableObject {
        [SerializeField] private Sprite _sprite = null;
        [SerializeField] private int _score;

        public Sprite Sprite => _sprite;

        public int Score => _score;
    }

    public abstract class Target : ImprovedMono {
        public TargetConfig Config;
        public SpriteRenderer SpriteRenderer;
        public ParticleSystem Particles;
        public Collider2D Collider;

        [HideInInspector]
        public TargetSpawner Spawner;

        protected Tween _scaler;
        protected Tween _fader;

        private TargetSpawnerConfig _config;

        protected override void OnAwake() {
            SpriteRenderer.sprite = Config.Sprite;
            SpriteRenderer.transform.localScale = Vector3.one;

            if (Particles == null) {
                Particles = GetComponent<ParticleSystem>();
            }

            // Freeze tweens when game is paused
            OnEvent<GamePauseEvent>().Subscribe(evt => {
                if (_scaler != null) {
                    _scaler.timeScale = evt.Paused ? 0 : 1;
                }
            }).AddTo(Disposer);

            ResetTarget();
        }

        public virtual void ResetTarget() {
            
        }

        public void Scale(Vector3 targetScale) {
            _config = Spawner.Config;
            // ScaleIn wins when both flags are set and then chains into ScaleOut, e.g. a ScaleTime
            // of 1 grows for 1 s and then shrinks for 1 s.
            if (_config.ScaleIn) {
                ScaleIn(targetScale);
            } else if (_config.ScaleOut) {
                ScaleOut(targetScale);
            } else {
                transform.localScale = targetScale;
            }
        }

        private void ScaleIn(Vector3 targetScale) {
            transform.localScale = Vector3.zero;
            // Killing the previous tween keeps a reused pooled target from running an old scale
            // animation.
            _scaler?.Kill();
            if (!_config.ScaleOut) {
                _scaler = transform.DOScale(targetScale, _config.ScaleTime);
            } else {
                _scaler = transform.DOScale(targetScale, _config.ScaleTime)
                    .OnComplete(() => { ScaleOut(targetScale); });
            }
        }

        private void ScaleOut(Vector3 targetScale) {
            transform.localScale = targetScale;
            _scaler?.Kill();
            // A missed target is either disabled quietly or, when misses lose, ends the game
            // without being disabled.
            if (!_config.LoseIfTargetMissed) {
                _scaler = transform.DOScale(Vector3.zero, _config.ScaleTime)
                .OnComplete(Disable);
            } else {
                _scaler = transform.DOScale(Vector3.zero, _config.ScaleTime)
                .OnComplete(() => { Publish(new GameOverEvent("You missed a target!")); });
            }
        }

        protected virtual void Disable() {
            // Subclasses call this first, so the running scale tween stops before their own
            // disable animation starts.
            _scaler.Kill();
            Particles.Play();
        }
    }
}
