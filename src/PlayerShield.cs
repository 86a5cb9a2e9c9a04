/*
 * Draws a shield as a line from pointer positions and turns it into an orb-blocking edge collider.
 * BeginDrawing, UpdateDrawing and EndDrawing run in that order. While drawing, the line shows the
 * inactive gradient, the collider is off and the shield loop sound plays. Ending either discards a
 * tap or activates the shield and registers it in the player's ActiveShields. The line renderer's
 * points feed both the length check and the collider, and an enabled orb collision publishes
 * ShieldDestroyedEvent and runs Destroy.
 */
using Game.Player.Shield;
using Game.ScoreSystem;
using UnityEngine;
using Utils;
using Utils.Cameras;
using DG.Tweening;

namespace Game.Player {
    public class PlayerShield : ImprovedMono {
        public PlayerShieldConfig Config;

        [SerializeField] private LineRenderer _lineRenderer;
        [SerializeField] private EdgeCollider2D _lineCollider;

        [SerializeField] private ParticleSystem _castEffect;

        private PlayerManager _player;
        private Sequence _scaleSequence;
        private Tween _fader;

        /// <summary>
        /// Sums the segment lengths between drawn points and returns 0 with fewer than two points;
        /// for (0,0),(3,0),(3,4) it gives 3 + 4 = 7.
        /// </summary>
        public float TotalDistance {
            get {
                var accumDistance = 0f;

                if (_lineRenderer.positionCount <= 1) {
                    return accumDistance;
                }

                for (var i = 0; i < _lineRenderer.positionCount - 1; i++) {
                    accumDistance += PointDistance(i, i + 1);
                }

                return accumDistance;
            }
        }

        private float PointDistance(int pointA, int pointB) {
            return Vector2.Distance(_lineRenderer.GetPosition(pointA), _lineRenderer.GetPosition(pointB));
        }

        public void Setup(PlayerManager player) {
            _player = player;

            transform.position = new Vector3(0, 0, 0);
            _lineCollider.enabled = false;
            _lineRenderer.colorGradient = Config.InactiveGradient;
        }

        private void OnCollisionEnter2D(Collision2D other) {
            if (!other.gameObject.tag.Equals("Orb")) {
                return;
            }

            // Collision2D.enabled is false when the contact's collision response is disabled; such
            // contacts leave the shield intact.
            OnCollision(!other.enabled);
        }

        private void OnCollision(bool isOneWay) {
            if (!isOneWay) {
                this.Publish(new Events.ShieldDestroyedEvent());
                Destroy();
            }
        }

        public void Destroy() {
            // Unregistering and turning off the collider first keeps a fading shield from counting
            // as active or blocking more orbs.
            _player.ActiveShields.Remove(this);

            _lineCollider.enabled = false;

            _scaleSequence?.Kill(false);
            _scaleSequence = DOTween.Sequence();

            var startWidth = _lineRenderer.startWidth;
            var endWidth = _lineRenderer.endWidth;

            // Widths are tweened through local copies and written back on each update. Start width
            // doubles over 0.1 s, then end width doubles over the next 0.1 s, and the GameObject
            // is destroyed when both finish.
            _scaleSequence.Append(DOTween.To(() => startWidth, x => startWidth = x, startWidth * 2, 0.1f)
                .SetEase(Ease.OutQuad).OnUpdate(() => { _lineRenderer.startWidth = startWidth; }));
            _scaleSequence.Append(DOTween.To(() => endWidth, x => endWidth = x, endWidth * 2, 0.1f).SetEase(Ease.OutQuad)
                .OnUpdate(() => { _lineRenderer.endWidth = endWidth; }));

            _scaleSequence.OnComplete(() => Destroy(gameObject));

            // Both end colors fade to alpha 0 over 0.2 s, alongside the width sequence.
            var colorGradient = new Color2(_lineRenderer.startColor, _lineRenderer.endColor);
            var colorGradientFade = colorGradient;
            colorGradientFade.ca.a = 0;
            colorGradientFade.cb.a = 0;

            _fader = _lineRenderer.DOColor(colorGradient, colorGradientFade, 0.2f).SetEase(Ease.OutQuad);
        }

        public void BeginDrawing(Vector2 pos) {
            // Restarts the line at a single point; EndDrawing treats a line still at one point as
            // a tap.
            _lineRenderer.positionCount = 1;
            _lineRenderer.SetPosition(0, pos);
            _lineCollider.points = new Vector2[] { };
            SoundSystem.Instance.StartShield();
        }

        public void UpdateDrawing(Vector2 pos) {
            var previousPoint = _lineRenderer.GetPosition(_lineRenderer.positionCount - 1);
            // Moves of 0.1 units or less add no point, so a resting pointer does not pile up
            // points.
            if (Vector2.Distance(previousPoint, pos) <= 0.1f) {
                return;
            }

            AddPoint(pos);
            CheckLength();
            _castEffect.transform.position = pos;
            if (!_castEffect.isPlaying) {
                _castEffect.Play();
            }
        }

        public void EndDrawing(Vector2 pos) {
            SoundSystem.Instance.StopShield();
            // If there was no movement (just a tap), destroy the shield
            if (_lineRenderer.positionCount == 1) {
                Destroy(gameObject);
                return;
            }
            else {
                _lineRenderer.colorGradient = Config.Gradient;

                UpdateCollider();
                _lineCollider.enabled = true;
                _player.ActiveShields.Add(this);
                if (_castEffect.isPlaying) {
                    _castEffect.Stop();
                }
                // ShieldDrawnEvent is published only when CheckForExcessShields returns false.
                if (!_player.CheckForExcessShields()) {
                    this.Publish(new Events.ShieldDrawnEvent());
                }
            }
        }

        /// <summary>
        /// Clamps total length to Config.MaxLength by pulling the newest point back toward the
        /// previous one by the overshoot. With MaxLength 10 and points (0,0),(6,0),(12,0), the
        /// total is 12, the direction is (-1,0) and the overshoot is 2, so the last point becomes
        /// (10,0). Once at the limit, each new segment is all overshoot, so the new point lands on
        /// the previous endpoint.
        /// </summary>
        private void CheckLength() {
            var distance = TotalDistance;
            if (distance < Config.MaxLength) {
                return;
            }

            var lastMovedPointDistance = PointDistance(_lineRenderer.positionCount - 1, _lineRenderer.positionCount - 2);
            var minusLastDistance = distance - lastMovedPointDistance;
            if (minusLastDistance > distance) {
                _lineRenderer.positionCount -= 1;
            }

            var direction = _lineRenderer.GetPosition(_lineRenderer.positionCount - 2) - _lineRenderer.GetPosition(_lineRenderer.positionCount - 1);
            var overshootDistance = TotalDistance - Config.MaxLength;
            var newPosition = _lineRenderer.GetPosition(_lineRenderer.positionCount - 1) + direction.normalized * overshootDistance;
            _lineRenderer.SetPosition(_lineRenderer.positionCount - 1, newPosition);
        }

        private void AddPoint(Vector2 pos) {
            _lineRenderer.positionCount++;
            _lineRenderer.SetPosition(_lineRenderer.positionCount - 1, pos);
        }

        private void UpdateCollider() {
            var points = new Vector3[_lineRenderer.positionCount];
            _lineRenderer.GetPositions(points);

            _lineCollider.points = V3ArrayToV2Array(points);
            // Edge radius is 5% of the line's start width, so a 0.4 width gives 0.02.
            _lineCollider.edgeRadius = _lineRenderer.startWidth * 0.05f;
        }

        /// <summary>
        /// Each Vector3 converts implicitly to Vector2, dropping z.
        /// </summary>
        private static Vector2[] V3ArrayToV2Array(Vector3[] array) {
            var newArray = new Vector2[array.Length];
            for (var i = 0; i < array.Length; i++) {
                newArray[i] = array[i];
            }

            return newArray;
        }

        private static Vector2 ScreenToWorld(Vector2 pos) {
            return GameCamera.MainCamera.ScreenToWorldPoint(pos);
        }
    }
}
