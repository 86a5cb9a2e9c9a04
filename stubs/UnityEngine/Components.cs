// Stand-in for Unity's built-in components and assets: camera, 2D physics bodies and colliders, renderers,
// particles, audio, canvas. Plain state holders; the camera does Unity's orthographic math.
using System;
using System.Linq;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float orthographicSize = 5;

        public static Camera main => Engine.Components<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        private Vector2 HalfSize => new Vector2(orthographicSize * Screen.width / Screen.height, orthographicSize);

        public Vector3 ViewportToWorldPoint(Vector3 v) {
            var p = transform.position;
            return new Vector3(p.x + (v.x * 2 - 1) * HalfSize.x, p.y + (v.y * 2 - 1) * HalfSize.y, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 w) {
            var p = transform.position;
            return new Vector3(((w.x - p.x) / HalfSize.x + 1) / 2 * Screen.width, ((w.y - p.y) / HalfSize.y + 1) / 2 * Screen.height, w.z - p.z);
        }
    }

    [Flags]
    public enum RigidbodyConstraints2D {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
        private Vector2 _force;

        public void AddForce(Vector2 force) {
            _force += force;
        }

        /// <summary>
        /// Only forces given to AddForce change the velocity, as if the mass were 1; there is no
        /// gravity, which Unity applies to a body by default.
        /// </summary>
        internal void Step(float deltaTime) {
            velocity += _force * deltaTime;
            _force = Vector2.zero;
        }
    }

    public class Collider2D : Behaviour {
        public bool isTrigger;
    }

    public class EdgeCollider2D : Collider2D {
        public Vector2[] points = new Vector2[0];
        public float edgeRadius;
    }

    public class Collision2D {
        public Collision2D(Collider2D other) {
            collider = other;
        }

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public bool enabled => true;
    }

    public class Renderer : Component {
        public bool enabled = true;
    }

    public class Sprite : Object {
        public Rect rect;
        public float pixelsPerUnit = 100;

        /// <summary>
        /// These bounds are centred on the origin whatever the pivot, while Unity's sprite bounds
        /// shift with the pivot.
        /// </summary>
        public Bounds bounds => new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0) };
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>
        /// Only the size is set, from the local scale; Unity's Renderer.bounds is a world-space box
        /// placed at the object's position and sized by its world scale.
        /// </summary>
        public Bounds bounds {
            get {
                var size = sprite != null ? sprite.bounds.size : Vector3.zero;
                var scale = transform.localScale;
                return new Bounds { size = new Vector3(size.x * scale.x, size.y * scale.y, 0) };
            }
        }
    }

    public class Gradient {
        public Color startColor = Color.white, endColor = Color.white;
    }

    public class LineRenderer : Renderer {
        private Vector3[] _positions = new Vector3[0];
        public float startWidth = 0.1f, endWidth = 0.1f;
        public Color startColor = Color.white, endColor = Color.white;

        public int positionCount {
            get => _positions.Length;
            set => Array.Resize(ref _positions, value);
        }

        public Gradient colorGradient {
            set {
                startColor = value.startColor;
                endColor = value.endColor;
            }
        }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];

        public int GetPositions(Vector3[] positions) {
            Array.Copy(_positions, positions, Math.Min(positions.Length, _positions.Length));
            return _positions.Length;
        }
    }

    public class TrailRenderer : Renderer {
        public float time = 1;
        public bool emitting = true;
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1, pitch = 1, time;
        private bool _paused;

        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
            _paused = false;
        }

        public void Pause() {
            _paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause() {
            isPlaying |= _paused;
            _paused = false;
        }

        public void Stop() {
            isPlaying = _paused = false;
        }

        /// <summary>
        /// Nothing plays here, only a line is printed, whereas Unity creates a temporary object
        /// that plays the clip at the position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) {
            if (clip != null) {
                Console.WriteLine($"Sound: {clip.name} at volume {volume:0.00}");
            }
        }
    }

    public class Canvas : Behaviour {
    }

    public class CanvasGroup : Component {
        public float alpha = 1;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute {
    }

    public class PropertyAttribute : Attribute {
    }

    public class SpaceAttribute : PropertyAttribute {
    }

    public class HideInInspector : Attribute {
    }

    public class HeaderAttribute : PropertyAttribute {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : PropertyAttribute {
        public TooltipAttribute(string tooltip) { }
    }

    public class RangeAttribute : PropertyAttribute {
        public RangeAttribute(float min, float max) { }
    }

    public class CreateAssetMenuAttribute : Attribute {
        public string menuName, fileName;
    }

    public class RequireComponent : Attribute {
        public RequireComponent(Type type) { }
    }

    public class DisallowMultipleComponent : Attribute {
    }

    public class AddComponentMenu : Attribute {
        public AddComponentMenu(string menuName) { }
    }
}
