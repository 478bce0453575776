// Stand-in of the UniRx plug-in, on the System.Reactive package: not the real plug-in.
// Its main-thread work runs on the engine stand-in's frames.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	/// <summary>
	/// Unlike UniRx's class, this one is not disposable and cannot force a notification, so setting
	/// a value equal to the current one is always dropped.
	/// </summary>
	public class ReactiveProperty<T> : IObservable<T>
	{
		T current;
		readonly Subject<T> changes = new Subject<T>();

		public ReactiveProperty() { }
		public ReactiveProperty(T initialValue) { current = initialValue; }

		public T Value
		{
			get => current;
			set
			{
				if (EqualityComparer<T>.Default.Equals(current, value)) return;
				current = value;
				changes.OnNext(value);
			}
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			observer.OnNext(current);
			return changes.Subscribe(observer);
		}
	}

	[Serializable]
	public class IntReactiveProperty : ReactiveProperty<int>
	{
		public IntReactiveProperty() { }
		public IntReactiveProperty(int initialValue) : base(initialValue) { }
	}

	[Serializable]
	public class FloatReactiveProperty : ReactiveProperty<float>
	{
		public FloatReactiveProperty() { }
		public FloatReactiveProperty(float initialValue) : base(initialValue) { }
	}

	/// <summary>Runs its work on the engine's frames, timed by unscaled time.</summary>
	public class MainThreadScheduler : IScheduler
	{
		public DateTimeOffset Now => DateTimeOffset.Now;

		public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) =>
			Schedule(state, TimeSpan.Zero, action);

		public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) =>
			Schedule(state, dueTime - Now, action);

		public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
		{
			var inner = new SerialDisposable();
			var cancel = new BooleanDisposable();
			Engine.Schedule((float)Math.Max(0, dueTime.TotalSeconds), () => { if (!cancel.IsDisposed) inner.Disposable = action(this, state); });
			return new CompositeDisposable(cancel, inner);
		}
	}

	public static class Scheduler
	{
		public static readonly IScheduler MainThreadIgnoreTimeScale = new MainThreadScheduler();
	}

	public static class Observable
	{
		public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period, IScheduler scheduler) =>
			Ticks(dueTime, period, scheduler);

		public static IObservable<long> Timer(DateTimeOffset dueTime, TimeSpan period, IScheduler scheduler) =>
			Ticks(dueTime - scheduler.Now, period, scheduler);

		static IObservable<long> Ticks(TimeSpan first, TimeSpan period, IScheduler scheduler) =>
			Rx.Create<long>(observer =>
			{
				long count = 0;
				return scheduler.Schedule(first, next =>
				{
					observer.OnNext(count++);
					next(period);
				});
			});

		/// <summary>Checks the value once a frame: the first value, then each change.</summary>
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
			where TSource : class =>
			Rx.Create<TProperty>(observer =>
			{
				var stop = new BooleanDisposable();
				bool first = true;
				TProperty last = default;
				// Never completes: the selector is read every frame until the subscription is
				// disposed, where UniRx completes the sequence once a UnityEngine.Object source is
				// destroyed.
				Engine.EveryFrame(() =>
				{
					if (stop.IsDisposed) return false;
					TProperty value = propertySelector(source);
					if (first || !EqualityComparer<TProperty>.Default.Equals(last, value))
					{
						first = false;
						last = value;
						observer.OnNext(value);
					}
					return true;
				});
				return stop;
			});

		public static IObservable<T> OnErrorRetry<T, TException>(this IObservable<T> source, Action<TException> onError, int retryCount, TimeSpan delay)
			where TException : Exception
		{
			IObservable<T> Attempt(int tried) => Rx.Catch(source, (TException e) =>
			{
				onError(e);
				return tried + 1 < retryCount
					? Rx.SelectMany(Rx.Timer(delay, Scheduler.MainThreadIgnoreTimeScale), _ => Attempt(tried + 1))
					: Rx.Throw<T>(e);
			});
			return Rx.Defer(() => Attempt(0));
		}

		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
		{
			DisposeOnDestroy trigger = component.GetComponent<DisposeOnDestroy>() ?? component.gameObject.AddComponent<DisposeOnDestroy>();
			trigger.disposables.Add(disposable);
			return disposable;
		}

		public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text) =>
			source.Subscribe(x => text.text = x.ToString());
	}

	/// <summary>Disposes what AddTo gave it when its GameObject is destroyed.</summary>
	public class DisposeOnDestroy : MonoBehaviour
	{
		internal readonly CompositeDisposable disposables = new CompositeDisposable();
		void OnDestroy() => disposables.Dispose();
	}

	public static class ObservableWWW
	{
		/// <summary>A GET through the engine's WWW: its text on success, an error otherwise.</summary>
		public static IObservable<string> Get(string url) =>
			Rx.Create<string>(observer =>
			{
				// Only the URL is taken; UniRx's optional headers and progress arguments are
				// absent.
				var www = new WWW(url);
				var stop = new BooleanDisposable();
				Engine.EveryFrame(() =>
				{
					if (stop.IsDisposed) return false;
					if (!www.isDone) return true;
					// The error arrives as a plain Exception carrying the WWW error text, where
					// UniRx raises its WWWErrorException.
					if (www.error != null) observer.OnError(new Exception(www.error));
					else
					{
						observer.OnNext(www.text);
						observer.OnCompleted();
					}
					return false;
				});
				return stop;
			});
	}
}
