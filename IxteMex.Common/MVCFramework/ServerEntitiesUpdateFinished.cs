/*
 * Provides one shared, lazily created observable that turns the update-finished event into OnNext
 * calls for every subscriber. The event handler stays attached only while at least one observer is
 * subscribed.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Array = System.Array;

namespace IxteMex.Common.MVCFramework
{
	public static class ServerEntitiesUpdateFinished
	{
		private static readonly LazyObject<IObservable<Unit>> LazyObservable =
			new LazyObject<IObservable<Unit>>(() => new UpdateFinishedObservable());

		public static IObservable<Unit> Observable
		{
			get
			{
				return LazyObservable.Value;
			}
		}

		private sealed class UpdateFinishedObservable : IObservable<Unit>
		{
			private readonly List<IObserver<Unit>> observers = new List<IObserver<Unit>>();
			private readonly object lockObj = new object();

			public IDisposable Subscribe(IObserver<Unit> observer)
			{
				lock (lockObj)
				{
					observers.Add(observer);
					// The handler is attached for the first observer only, so it is never attached
					// twice.
					if (observers.Count == 1)
						ServiceFactory.Instance.RmsUpdate.UpdateFinished += UpdateFinishedHandler;
				}

				return Disposable.Create(() => Unsubscribe(observer));
			}

			private void Unsubscribe(IObserver<Unit> observer)
			{
				lock (lockObj)
				{
					observers.Remove(observer);
					// When the last observer leaves, the handler is detached.
					if (observers.Count == 0)
						ServiceFactory.Instance.RmsUpdate.UpdateFinished -= UpdateFinishedHandler;
				}
			}

			private void UpdateFinishedHandler()
			{
				IObserver<Unit>[] observersCopy;
				lock (lockObj)
				{
					// A snapshot of the observers is taken under the lock so that OnNext runs
					// outside it. An observer can then unsubscribe during notification without
					// changing the list being iterated.
					observersCopy = observers.ToArray();
				}
				Array.ForEach(observersCopy, observer => observer.OnNext(Unit.Default));
			}
		}
	}
}
