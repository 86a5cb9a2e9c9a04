// Stand-in for UniRx: observables, subjects, the message broker, disposables, ReactiveProperty, coroutines and
// frame delays run on the Unity stand-in's player loop, and button clicks as observables.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UniRx {
    public interface IObserver<in T> {
        void OnNext(T value);
        /// <summary>
        /// Observers here have no OnError, unlike UniRx, whose IObserver also receives errors.
        /// </summary>
        void OnCompleted();
    }

    public interface IObservable<out T> {
        IDisposable Subscribe(IObserver<T> observer);
    }

    public struct Unit {
        public static readonly Unit Default = new Unit();
    }

    public class Tuple<T1, T2> {
        public Tuple(T1 item1, T2 item2) {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; }
        public T2 Item2 { get; }
    }

    public enum FrameCountType {
        Update,
        FixedUpdate,
        EndOfFrame
    }

    internal class Disposable : IDisposable {
        private Action _dispose;

        public Disposable(Action dispose) {
            _dispose = dispose;
        }

        public bool IsDisposed => _dispose == null;

        public void Dispose() {
            var dispose = _dispose;
            _dispose = null;
            dispose?.Invoke();
        }
    }

    internal class Observer<T> : IObserver<T> {
        private readonly Action<T> _onNext;
        private readonly Action _onCompleted;

        public Observer(Action<T> onNext, Action onCompleted = null) {
            _onNext = onNext;
            _onCompleted = onCompleted;
        }

        public void OnNext(T value) => _onNext(value);
        public void OnCompleted() => _onCompleted?.Invoke();
    }

    internal class AnonymousObservable<T> : IObservable<T> {
        private readonly Func<IObserver<T>, IDisposable> _subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) {
            _subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer) => _subscribe(observer);
    }

    public class Subject<T> : IObservable<T>, IObserver<T> {
        private readonly List<KeyValuePair<IObserver<T>, Disposable>> _observers = new List<KeyValuePair<IObserver<T>, Disposable>>();

        public IDisposable Subscribe(IObserver<T> observer) {
            KeyValuePair<IObserver<T>, Disposable> entry = default;
            entry = new KeyValuePair<IObserver<T>, Disposable>(observer, new Disposable(() => _observers.Remove(entry)));
            _observers.Add(entry);
            return entry.Value;
        }

        public void OnNext(T value) {
            foreach (var entry in _observers.ToArray()) {
                if (!entry.Value.IsDisposed) {
                    entry.Key.OnNext(value);
                }
            }
        }

        /// <summary>
        /// Completing does not end the subject in this stub: later OnNext calls still reach
        /// observers and new subscribers are still added, whereas a completed UniRx subject ignores
        /// further values and completes new subscribers at once.
        /// </summary>
        public void OnCompleted() {
            foreach (var entry in _observers.ToArray()) {
                entry.Key.OnCompleted();
            }
        }
    }

    public class MessageBroker {
        private readonly Dictionary<Type, object> _subjects = new Dictionary<Type, object>();

        public static MessageBroker Default { get; } = new MessageBroker();

        public void Publish<T>(T message) {
            if (_subjects.TryGetValue(typeof(T), out var subject)) {
                ((Subject<T>)subject).OnNext(message);
            }
        }

        public IObservable<T> Receive<T>() {
            if (!_subjects.TryGetValue(typeof(T), out var subject)) {
                _subjects[typeof(T)] = subject = new Subject<T>();
            }

            return (Subject<T>)subject;
        }
    }

    public class ReactiveProperty<T> : IObservable<T> {
        private readonly Subject<T> _changes = new Subject<T>();
        private T _value;

        public ReactiveProperty(T initialValue) {
            _value = initialValue;
        }

        public T Value {
            get => _value;
            set {
                if (!EqualityComparer<T>.Default.Equals(_value, value)) {
                    SetValueAndForceNotify(value);
                }
            }
        }

        public void SetValueAndForceNotify(T value) {
            _value = value;
            _changes.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer) {
            observer.OnNext(_value);
            return _changes.Subscribe(observer);
        }
    }

    public class CompositeDisposable : ICollection<IDisposable>, IDisposable {
        private readonly List<IDisposable> _items = new List<IDisposable>();
        private bool _disposed;

        public int Count => _items.Count;
        public bool IsReadOnly => false;

        public void Add(IDisposable item) {
            if (_disposed) {
                item.Dispose();
            } else {
                _items.Add(item);
            }
        }

        public void Dispose() {
            _disposed = true;
            var items = _items.ToArray();
            _items.Clear();
            foreach (var item in items) {
                item.Dispose();
            }
        }

        /// <summary>
        /// Remove and Clear here only drop items from the list without disposing them, whereas
        /// UniRx's CompositeDisposable disposes what they remove.
        /// </summary>
        public bool Remove(IDisposable item) => _items.Remove(item);
        public void Clear() => _items.Clear();
        public bool Contains(IDisposable item) => _items.Contains(item);
        public void CopyTo(IDisposable[] array, int index) => _items.CopyTo(array, index);
        public IEnumerator<IDisposable> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class Observable {
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) {
            return new AnonymousObservable<Unit>(observer => MainThread.Start(coroutine(), () => {
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            }));
        }

        /// <summary>
        /// frameCountType is ignored, so the wait is one frame stepped with Update whatever kind is
        /// asked for, while UniRx waits for the kind of frame given.
        /// </summary>
        public static IObservable<Unit> NextFrame(FrameCountType frameCountType = FrameCountType.Update) {
            return new AnonymousObservable<Unit>(observer => MainThread.Start(Frames(1), () => {
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            }));
        }

        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount) {
            return new AnonymousObservable<T>(observer => {
                var delays = new CompositeDisposable();
                // Only values are delayed; the source's completion is not passed on to the
                // observer, unlike UniRx's DelayFrame, which forwards it.
                source.Subscribe(value => MainThread.Start(Frames(frameCount), () => observer.OnNext(value)).AddTo(delays)).AddTo(delays);
                return delays;
            });
        }

        private static IEnumerator Frames(int count) {
            for (var i = 0; i < count; i++) {
                yield return null;
            }
        }
    }

    public static class UnityUIComponentExtensions {
        public static IObservable<Unit> OnClickAsObservable(this Button button) {
            return new AnonymousObservable<Unit>(observer => {
                Action call = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(call);
                return new Disposable(() => button.onClick.RemoveListener(call));
            });
        }
    }

    /// Runs coroutines on the player loop: a step after Update for those that wait a frame, one at the end of
    /// the frame for those that wait for it.
    internal static class MainThread {
        private class Routine {
            public IEnumerator Steps;
            public Action Done;
            public bool EndOfFrame;
            public int Frame;
            public Disposable Stop;
        }

        private static readonly List<Routine> Routines = new List<Routine>();

        public static IDisposable Start(IEnumerator steps, Action done) {
            var routine = new Routine { Steps = steps, Done = done };
            routine.Stop = new Disposable(() => Routines.Remove(routine));
            if (Advance(routine)) {
                Routines.Add(routine);
            }

            return routine.Stop;
        }

        public static void Step(bool endOfFrame) {
            foreach (var routine in Routines.ToArray()) {
                if (routine.EndOfFrame == endOfFrame && (endOfFrame || routine.Frame < Time.frameCount) &&
                    !routine.Stop.IsDisposed && !Advance(routine)) {
                    Routines.Remove(routine);
                }
            }
        }

        public static void Clear() => Routines.Clear();

        private static bool Advance(Routine routine) {
            try {
                if (!routine.Steps.MoveNext()) {
                    routine.Done();
                    return false;
                }
            } catch (Exception e) {
                Debug.LogException(e);
                return false;
            }

            routine.EndOfFrame = routine.Steps.Current is WaitForEndOfFrame;
            routine.Frame = Time.frameCount;
            return true;
        }
    }

    public static class DisposableExtensions {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable {
            container.Add(disposable);
            return disposable;
        }
    }

    public static class ObservableExtensions {
        public static IDisposable Subscribe<T>(this IObservable<T> source) => source.Subscribe(new Observer<T>(_ => { }));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new Observer<T>(onNext));
    }
}
