/*
 * Static observable, created lazily, that emits Unit each time the update service raises
 * UpdateFinished. Its handler is attached to the service event when the first observer subscribes
 * and detached when the last one leaves. BatchServerEntityChanged waits on it after an entity
 * change.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;

using Brarovo.Framework.Common;
using Brarovo.Framework.Data;


namespace Brarovo.CashServer.Services.Data
{
	public static class ServerEntitiesUpdateFinished
	{		
        private static readonly LazyObject<IObservable<Unit>> LazyObservable =
            new LazyObject<IObservable<Unit>>(() => new UpdateFinishedObservable());

        [Obsolete("Правильнее получать сервис из конструктора. Будет удален в https://tracker.example/browse/RMS-57676 или https://tracker.example/browse/RMS-59224.")]
        public static IObservable<Unit> Observable => LazyObservable.Value;

        [Obsolete("Правильнее получать сервис из конструктора. Будет удален в https://tracker.example/browse/RMS-57676 или https://tracker.example/browse/RMS-59224.")]
        private static IRmsUpdateService RmsUpdateService
        {
            get { return rmsUpdateService ?? (rmsUpdateService = ServiceFactory.Instance.RmsUpdate); }
        }

        private static IRmsUpdateService rmsUpdateService;

        private sealed class UpdateFinishedObservable : IObservable<Unit>
		{
			private readonly List<IObserver<Unit>> observers = new List<IObserver<Unit>>();
			private readonly object lockObj = new object();
			
			public IDisposable Subscribe(IObserver<Unit> observer)
			{
				lock (lockObj) {
					observers.Add(observer);

					if (observers.Count == 1) {
						RmsUpdateService.UpdateFinished += UpdateFinishedHandler;
					}
				}

				// Disposing the returned handle removes this observer. The same observer
				// subscribed twice is kept twice, and each disposal removes one entry.
				return Disposable.Create(() => Unsubscribe(observer));
			}
			
			private void Unsubscribe(IObserver<Unit> observer)
			{
				lock (lockObj) {
					observers.Remove(observer);

					if (observers.Count == 0) {
						RmsUpdateService.UpdateFinished -= UpdateFinishedHandler;
					}
				}
			}

			private void UpdateFinishedHandler()
			{
				IObserver<Unit>[] notifyObservers;
				lock (lockObj) {
					// Observers are copied under the lock and notified outside it. This lets an
					// observer subscribe or unsubscribe from inside OnNext without changing the
					// list being iterated.
					notifyObservers = observers.ToArray();
				}

				Array.ForEach(notifyObservers, observer => observer.OnNext(Unit.Default));
			}
		}
	}
}
