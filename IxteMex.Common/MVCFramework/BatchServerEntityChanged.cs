/*
 * Builds observables that emit one Unit per batch of server entity updates. The first change of
 * any watched type arms the pipeline, which then waits for the next update-finished signal from
 * ServerEntitiesUpdateFinished, emits once, and resubscribes through Repeat. The UI variants
 * deliver the result on the UI dispatcher scheduler.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Common.MVCFramework
{
	public static class BatchServerEntityChanged
	{
		public static IObservable<Unit> GetUiDispatcherObservable<T>() where T : class, IServerEntity
		{
			return GetObservable<T>().ObserveOn(UiDispatcher.DispatcherScheduler);
		}

		public static IObservable<Unit> GetUiDispatcherObservable<T1, T2>()
			where T1 : class, IServerEntity
			where T2 : class, IServerEntity
		{
			return GetObservable<T1, T2>().ObserveOn(UiDispatcher.DispatcherScheduler);
		}

		public static IObservable<Unit> GetObservable<T>() where T : class, IServerEntity
		{
			// Example: three changes of T followed by one finish signal give one emission. Take(1)
			// catches the first change and unsubscribes, so later changes in the same batch are
			// not seen. SelectMany waits for one finish signal, after which the whole sequence
			// completes. Repeat then subscribes again for the next batch.
			return
				ServerEntityChanged<T>.Observable.Take(1)
					.SelectMany(_ => ServerEntitiesUpdateFinished.Observable.Take(1))
					.Repeat();
		}

		public static IObservable<Unit> GetObservable<T1, T2>()
			where T1 : class, IServerEntity
			where T2 : class, IServerEntity
		{
			// Each change is mapped to Unit so that the streams for the different entity types can
			// be merged into one. A change of either type arms the batch.
			return
				ServerEntityChanged<T1>.Observable.Select(_ => Unit.Default)
					.Merge(ServerEntityChanged<T2>.Observable.Select(_ => Unit.Default))
					.Take(1)
					.SelectMany(_ => ServerEntitiesUpdateFinished.Observable.Take(1))
					.Repeat();
		}

		public static IObservable<Unit> GetObservable<T1, T2, T3>(
			Func<T1, bool> filter1 = null,
			Func<T2, bool> filter2 = null,
			Func<T3, bool> filter3 = null
		)
			where T1 : class, IServerEntity
			where T2 : class, IServerEntity
			where T3 : class, IServerEntity
		{
			// A null filter means every change of that type counts toward the batch.
			return
				GetFilteredObservable(filter1)
					.Merge(GetFilteredObservable(filter2))
					.Merge(GetFilteredObservable(filter3))
					.Take(1)
					.SelectMany(_ => ServerEntitiesUpdateFinished.Observable.Take(1))
					.Repeat();
		}

		public static IObservable<Unit> GetObservable<T1, T2, T3, T4, T5, T6>()
			where T1 : class, IServerEntity
			where T2 : class, IServerEntity
			where T3 : class, IServerEntity
			where T4 : class, IServerEntity
			where T5 : class, IServerEntity
			where T6 : class, IServerEntity
		{
			return
				ServerEntityChanged<T1>.Observable.Select(_ => Unit.Default)
					.Merge(ServerEntityChanged<T2>.Observable.Select(_ => Unit.Default))
					.Merge(ServerEntityChanged<T3>.Observable.Select(_ => Unit.Default))
					.Merge(ServerEntityChanged<T4>.Observable.Select(_ => Unit.Default))
					.Merge(ServerEntityChanged<T5>.Observable.Select(_ => Unit.Default))
					.Merge(ServerEntityChanged<T6>.Observable.Select(_ => Unit.Default))
					.Take(1)
					.SelectMany(_ => ServerEntitiesUpdateFinished.Observable.Take(1))
					.Repeat();
		}

		private static IObservable<Unit> GetFilteredObservable<T>(Func<T, bool> filter) where T : class, IServerEntity
		{
			// The filter is applied to the changed entity, so only matching changes arm the batch.
			return filter == null
				? ServerEntityChanged<T>.Observable.Select(_ => Unit.Default)
				: ServerEntityChanged<T>.Observable.Where(e => filter(e.Entity)).Select(_ => Unit.Default);
		}

	}
}
