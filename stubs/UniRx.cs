// Stand-in for UniRx (not served; other Rx packages have another API): reactive properties, subjects,
// timers on the engine's frame loop, the few operators the scripts call, and its Unity triggers.
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UniRx
{
    public struct Unit
    {
        public static Unit Default => default;
    }

    public enum FrameCountType { Update }

    sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
    }

    sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        readonly Action onCompleted;
        public AnonymousObserver(Action<T> onNext, Action onCompleted = null) { this.onNext = onNext; this.onCompleted = onCompleted; }
        public void OnNext(T value) => onNext(value);
        public void OnCompleted() => onCompleted?.Invoke();
        public void OnError(Exception error) => throw error;
    }

    sealed class ActionDisposable : IDisposable
    {
        Action action;
        public ActionDisposable(Action action) { this.action = action; }
        public void Dispose()
        {
            var a = action;
            action = null;
            a?.Invoke();
        }
    }

    public static class Disposable
    {
        public static IDisposable Create(Action dispose) => new ActionDisposable(dispose);
    }

    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public void OnNext(T value)
        {
            foreach (var o in observers.ToArray())
                o.OnNext(value);
        }
        public void OnCompleted()
        {
            foreach (var o in observers.ToArray())
                o.OnCompleted();
            observers.Clear();
        }
        /// <summary>
        /// OnError throws instead of passing the error on, whereas a UniRx Subject sends it to its
        /// observers and stops.
        /// </summary>
        public void OnError(Exception error) => throw error;
        /// <summary>
        /// After OnCompleted, a new observer is simply added, and later OnNext calls still reach
        /// it. A UniRx Subject completes such an observer at once and ignores OnNext after
        /// completion.
        /// </summary>
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            return new ActionDisposable(() => observers.Remove(observer));
        }
    }

    /// <summary>Sends its current value on Subscribe, then each change; an equal value sends nothing.</summary>
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField] T value;
        [NonSerialized] Subject<T> publisher;

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get => value;
            set
            {
                if (!EqualityComparer<T>.Default.Equals(this.value, value))
                    SetValueAndForceNotify(value);
            }
        }

        public void SetValueAndForceNotify(T value)
        {
            this.value = value;
            publisher?.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            publisher ??= new Subject<T>();
            var subscription = publisher.Subscribe(observer);
            observer.OnNext(value);
            return subscription;
        }
    }

    [Serializable] public class BoolReactiveProperty : ReactiveProperty<bool> { public BoolReactiveProperty() { } public BoolReactiveProperty(bool v) : base(v) { } }
    [Serializable] public class IntReactiveProperty : ReactiveProperty<int> { }
    [Serializable] public class FloatReactiveProperty : ReactiveProperty<float> { }
    [Serializable] public class Vector3ReactiveProperty : ReactiveProperty<Vector3> { }

    /// <summary>Clear disposes all it holds and stays usable; after Dispose, what is added is disposed at once.</summary>
    public sealed class CompositeDisposable : IDisposable
    {
        readonly List<IDisposable> disposables = new List<IDisposable>();
        bool disposed;

        public void Add(IDisposable item)
        {
            if (disposed)
                item.Dispose();
            else
                disposables.Add(item);
        }
        public void Clear()
        {
            var all = disposables.ToArray();
            disposables.Clear();
            foreach (var d in all)
                d.Dispose();
        }
        public void Dispose()
        {
            disposed = true;
            Clear();
        }
    }

    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime) => new AnonymousObservable<long>(o =>
            Engine.Schedule(dueTime, 0, () => { o.OnNext(0); o.OnCompleted(); }));

        public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update) =>
            new AnonymousObservable<long>(o => Engine.Schedule(TimeSpan.Zero, dueTimeFrameCount, () => { o.OnNext(0); o.OnCompleted(); }));

        public static IObservable<long> Interval(TimeSpan period) => new AnonymousObservable<long>(o =>
        {
            long count = 0;
            IDisposable next = null;
            void Schedule() => next = Engine.Schedule(period, 0, () =>
            {
                Schedule();
                o.OnNext(count++);
            });
            Schedule();
            return new ActionDisposable(() => next.Dispose());
        });
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(new AnonymousObserver<T>(onNext));

        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) =>
            new AnonymousObservable<R>(o => source.Subscribe(new AnonymousObserver<T>(x => o.OnNext(selector(x)), o.OnCompleted)));

        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) => new AnonymousObservable<T>(o =>
        {
            o.OnNext(value);
            return source.Subscribe(o);
        });

        public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe) => new AnonymousObservable<T>(o =>
        {
            onSubscribe();
            return source.Subscribe(o);
        });

        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component target) => source.TakeUntilDisable(target.gameObject);

        /// <summary>Ends the stream when target is disabled.</summary>
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, GameObject target) => new AnonymousObservable<T>(o =>
        {
            var trigger = ObservableTriggerExtensions.GetOrAdd<ObservableEnableTrigger>(target);
            IDisposable subscription = null, end = null;
            end = trigger.OnDisableAsObservable().Subscribe(_ =>
            {
                subscription?.Dispose();
                end?.Dispose();
                o.OnCompleted();
            });
            subscription = source.Subscribe(o);
            return new ActionDisposable(() =>
            {
                subscription.Dispose();
                end.Dispose();
            });
        });
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable => disposable.AddTo(component.gameObject);

        /// <summary>Disposes when the object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (!gameObject)
                disposable.Dispose();
            else
                ObservableTriggerExtensions.GetOrAdd<ObservableDestroyTrigger>(gameObject).disposables.Add(disposable);
            return disposable;
        }
    }

    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button) => new AnonymousObservable<Unit>(o =>
        {
            UnityEngine.Events.UnityAction listener = () => o.OnNext(Unit.Default);
            button.onClick.AddListener(listener);
            return new ActionDisposable(() => button.onClick.RemoveListener(listener));
        });
    }
}

namespace UniRx.Triggers
{
    /// <summary>
    /// These triggers never send OnCompleted, whereas the UniRx triggers complete their streams
    /// when the object is destroyed.
    /// </summary>
    public class ObservablePointerDownTrigger : MonoBehaviour, IPointerDownHandler
    {
        Subject<PointerEventData> onPointerDown;
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) => onPointerDown?.OnNext(eventData);
        public IObservable<PointerEventData> OnPointerDownAsObservable() => onPointerDown ??= new Subject<PointerEventData>();
    }

    public class ObservablePointerUpTrigger : MonoBehaviour, IPointerUpHandler
    {
        Subject<PointerEventData> onPointerUp;
        void IPointerUpHandler.OnPointerUp(PointerEventData eventData) => onPointerUp?.OnNext(eventData);
        public IObservable<PointerEventData> OnPointerUpAsObservable() => onPointerUp ??= new Subject<PointerEventData>();
    }

    public class ObservableDragTrigger : MonoBehaviour, IDragHandler
    {
        Subject<PointerEventData> onDrag;
        void IDragHandler.OnDrag(PointerEventData eventData) => onDrag?.OnNext(eventData);
        public IObservable<PointerEventData> OnDragAsObservable() => onDrag ??= new Subject<PointerEventData>();
    }

    public class ObservableEnableTrigger : MonoBehaviour
    {
        Subject<Unit> onDisable;
        void OnDisable() => onDisable?.OnNext(Unit.Default);
        public IObservable<Unit> OnDisableAsObservable() => onDisable ??= new Subject<Unit>();
    }

    public class ObservableDestroyTrigger : MonoBehaviour
    {
        internal readonly CompositeDisposable disposables = new CompositeDisposable();
        void OnDestroy() => disposables.Dispose();
    }

    public static class ObservableTriggerExtensions
    {
        internal static T GetOrAdd<T>(GameObject gameObject) where T : Component => gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();

        public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component component) =>
            GetOrAdd<ObservablePointerDownTrigger>(component.gameObject).OnPointerDownAsObservable();
        public static IObservable<PointerEventData> OnPointerUpAsObservable(this Component component) =>
            GetOrAdd<ObservablePointerUpTrigger>(component.gameObject).OnPointerUpAsObservable();
        public static IObservable<PointerEventData> OnDragAsObservable(this Component component) =>
            GetOrAdd<ObservableDragTrigger>(component.gameObject).OnDragAsObservable();
    }
}
