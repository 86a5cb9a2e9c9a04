// Stand-in for DOTween (DG.Tweening): tweens and sequences advanced by the Unity stand-in's player loop, the
// eases the scripts name, delays, loops, callbacks, Kill, and the DO* shortcuts the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening {
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    /// <summary>
    /// Only seven eases exist in this stub, where DOTween also offers others such as InOutSine and
    /// OutBack.
    /// </summary>
    public enum Ease {
        Linear,
        InSine,
        OutSine,
        InQuad,
        OutQuad,
        InCirc,
        OutCirc
    }

    public enum LoopType {
        Restart,
        Yoyo
    }

    public abstract class Tween {
        public float timeScale = 1;
        internal float Duration, Delay;
        internal int Loops = 1;
        internal LoopType LoopKind;
        internal Ease EaseKind = Ease.OutQuad;
        internal TweenCallback OnUpdateCall, OnStepCompleteCall, OnCompleteCall;
        internal bool Started, InSequence, Completed;
        private readonly Object _target;
        private bool _killed;
        private float _delayElapsed, _elapsed;
        private int _completedLoops;

        protected Tween(Object target) {
            _target = target;
            DOTween.Active.Add(this);
        }

        public void Kill(bool complete = false) {
            if (_killed) {
                return;
            }

            _killed = true;
            if (complete) {
                Start();
                Apply(Eased(1));
                OnCompleteCall?.Invoke();
            }
        }

        /// Advances the tween; true once it is over.
        internal bool Advance(float deltaTime) {
            if (_killed || !(_target is null) && _target == null) {
                return _killed = true;
            }

            deltaTime *= timeScale;
            if (_delayElapsed < Delay) {
                _delayElapsed += deltaTime;
                if (_delayElapsed < Delay) {
                    return false;
                }

                deltaTime = _delayElapsed - Delay;
            }

            Start();
            _elapsed += deltaTime;
            while (_elapsed >= Duration) {
                Apply(Eased(LoopKind == LoopType.Yoyo && _completedLoops % 2 == 1 ? 0 : 1));
                OnUpdateCall?.Invoke();
                _completedLoops++;
                OnStepCompleteCall?.Invoke();
                if (Loops != -1 && _completedLoops >= Loops) {
                    _killed = true;
                    OnCompleteCall?.Invoke();
                    return true;
                }

                _elapsed = Duration > 0 ? _elapsed - Duration : 0;
                Restart();
                if (Duration <= 0) {
                    return false;
                }
            }

            var position = _elapsed / Duration;
            Apply(Eased(LoopKind == LoopType.Yoyo && _completedLoops % 2 == 1 ? 1 - position : position));
            OnUpdateCall?.Invoke();
            return false;
        }

        /// Sets the tween to where it stands at the given time, inside a sequence.
        internal void Seek(float time) {
            Start();
            var position = Duration > 0 ? Mathf.Clamp(time / Duration, 0, 1) : 1;
            Apply(Eased(position));
            OnUpdateCall?.Invoke();
            if (position >= 1 && !Completed) {
                Completed = true;
                OnCompleteCall?.Invoke();
            }
        }

        internal float Eased(float t) {
            switch (EaseKind) {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                default: return t;
            }
        }

        private void Start() {
            if (!Started) {
                Started = true;
                Begin();
            }
        }

        protected virtual void Begin() { }
        protected virtual void Restart() { }
        protected abstract void Apply(float position);
    }

    public class Tweener : Tween {
        private readonly Func<Action<float>> _begin;
        private Action<float> _apply;

        internal Tweener(Object target, float duration, Func<Action<float>> begin) : base(target) {
            Duration = duration;
            _begin = begin;
        }

        protected override void Begin() => _apply = _begin();
        protected override void Apply(float position) => _apply(position);
    }

    public class Sequence : Tween {
        private readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();

        internal Sequence() : base(null) {
            EaseKind = Ease.Linear;
        }

        public Sequence Append(Tween tween) => Insert(Duration, tween);

        public Sequence Insert(float atPosition, Tween tween) {
            tween.InSequence = true;
            DOTween.Active.Remove(tween);
            _items.Add(new KeyValuePair<float, Tween>(atPosition, tween));
            Duration = Math.Max(Duration, atPosition + tween.Delay + tween.Duration);
            return this;
        }

        public Sequence AppendInterval(float interval) {
            Duration += interval;
            return this;
        }

        protected override void Restart() {
            foreach (var item in _items) {
                item.Value.Completed = false;
            }
        }

        protected override void Apply(float position) {
            var time = position * Duration;
            foreach (var item in _items) {
                var local = time - item.Key - item.Value.Delay;
                if (local >= 0 || item.Value.Started) {
                    item.Value.Seek(local);
                }
            }
        }
    }

    public static class DOTween {
        internal static readonly List<Tween> Active = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
            return Float(null, () => getter(), v => setter(v), endValue, duration);
        }

        internal static Tweener Float(Object target, Func<float> get, Action<float> set, float endValue, float duration) {
            return new Tweener(target, duration, () => {
                var from = get();
                return t => set(from + (endValue - from) * t);
            });
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) {
            return new Tweener(null, duration, () => {
                var from = getter();
                return t => setter((int)Math.Round(from + (endValue - from) * (double)t));
            });
        }

        internal static void Update(float deltaTime) {
            foreach (var tween in Active.ToArray()) {
                try {
                    if (tween.Advance(deltaTime)) {
                        Active.Remove(tween);
                    }
                } catch (Exception e) {
                    Active.Remove(tween);
                    Debug.LogException(e);
                }
            }
        }

        internal static void KillAll() => Active.Clear();
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween {
            tween.EaseKind = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween {
            tween.Delay = delay;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
            tween.Loops = loops;
            tween.LoopKind = loopType;
            return tween;
        }

        public static T OnUpdate<T>(this T tween, TweenCallback action) where T : Tween {
            tween.OnUpdateCall = action;
            return tween;
        }

        public static T OnStepComplete<T>(this T tween, TweenCallback action) where T : Tween {
            tween.OnStepCompleteCall = action;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween {
            tween.OnCompleteCall = action;
            return tween;
        }
    }

    public static class ShortcutExtensions {
        private static Tweener Vector(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration) {
            return new Tweener(target, duration, () => {
                var from = get();
                return t => set(from + (endValue - from) * t);
            });
        }

        private static Color WithAlpha(Color color, float alpha) {
            color.a = alpha;
            return color;
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            DOTween.Float(target, () => target.volume, v => target.volume = v, endValue, duration);

        public static Tweener DOPitch(this AudioSource target, float endValue, float duration) =>
            DOTween.Float(target, () => target.pitch, v => target.pitch = v, endValue, duration);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTween.Float(target, () => target.color.a, v => target.color = WithAlpha(target.color, v), endValue, duration);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.Float(target, () => target.color.a, v => target.color = WithAlpha(target.color, v), endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.Float(target, () => target.alpha, v => target.alpha = v, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            DOTween.Float(target, () => target.localScale.x, v => target.localScale = new Vector3(v, target.localScale.y, target.localScale.z), endValue, duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);

        /// <summary>
        /// Vibrato and randomness are ignored in this stub: each update adds a random z rotation of
        /// up to ±strength, shrinking linearly to zero at the end. DOTween uses both to shape the
        /// shake.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness) {
            return new Tweener(target, duration, () => {
                var from = target.localEulerAngles;
                return (Action<float>)(t => target.localEulerAngles = from + Vector3.forward * (t >= 1 ? 0 : UnityEngine.Random.Range(-strength, strength) * (1 - t)));
            });
        }

        public static Tweener DOColor(this LineRenderer target, Color2 startValue, Color2 endValue, float duration) {
            return new Tweener(target, duration, () => t => {
                target.startColor = Lerp(startValue.ca, endValue.ca, t);
                target.endColor = Lerp(startValue.cb, endValue.cb, t);
            });
        }

        private static Color Lerp(Color a, Color b, float t) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
}
