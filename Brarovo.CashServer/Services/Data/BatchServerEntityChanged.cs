using System;
using System.Reactive;
using System.Reactive.Linq;

namespace Brarovo.CashServer.Services.Data
{
	public static class BatchServerEntityChanged
	{
        #region GetObservable
        
        /// <summary>
        /// Возвращает reliable бесконечный наблюдатель, уведомляющий о том, что <see cref="ServerEntityChanged"/> закончила идти в пакетном режиме для данного типа
		/// </summary>
        [Obsolete("Правильнее получать сервис из конструктора. Будет удален в https://tracker.example/browse/RMS-57676 или https://tracker.example/browse/RMS-59224.")]
        public static IObservable<Unit> GetObservable<T>()
			where T : class, IServerEntity
		{
		    // Each cycle waits for the first change of T, then emits once when the next
		    // update-finished signal arrives, and then starts over. Changes during a batch are
		    // collapsed into one notification. A change that arrives between the finish signal and
		    // resubscription starts the next cycle.
		    return ServerEntityChanged<T>.Observable
		        .Take(1)
		        .SelectMany(_ => ServerEntitiesUpdateFinished.Observable.Take(1))
		        .Repeat();
        }

        /// <summary>
        /// Возвращает reliable бесконечный наблюдатель, уведомляющий о том, что все объекты типов <typeparamref name="T1"/>, <typeparamref name="T2"/> закончили идти в пакетном режиме
		/// </summary>
        [Obsolete("Правильнее получать сервис из конструктора. Будет удален в https://tracker.example/browse/RMS-57676 или https://tracker.example/browse/RMS-59224.")]
        public static IObservable<Unit> GetObservable<T1, T2>()
			where T1 : class, IServerEntity
            where T2 : class, IServerEntity
		{
		    // The two change streams are merged, so the first change of either type starts the
		    // cycle. It does not wait for both types to change.
		    return ServerEntityChanged<T1>.Observable
		        .Select(_ => Unit.Default)
		        .Merge(ServerEntityChanged<T2>.Observable.Select(_ => Unit.Default))
		        .Take(1)
		        .SelectMany(_ => ServerEntitiesUpdateFinished.Observable.Take(1))
		        .Repeat();
        }

        /// <summary>
        /// Возвращает reliable бесконечный наблюдатель, уведомляющий о том, что все объекты типов <typeparamref name="T1"/>, <typeparamref name="T2"/> и <typeparamref name="T3"/>
		/// закончили идти в пакетном режиме
		/// </summary>
        /// <param name="filter1">Опциональный фильтр, который применяется для объектов типа <typeparamref name="T1"/></param>
        /// <param name="filter2">Опциональный фильтр, который применяется для объектов типа <typeparamref name="T2"/></param>
        /// <param name="filter3">Опциональный фильтр, который применяется для объектов типа <typeparamref name="T3"/></param>
        [Obsolete("Правильнее получать сервис из конструктора. Будет удален в https://tracker.example/browse/RMS-57676 или https://tracker.example/browse/RMS-59224.")]
        public static IObservable<Unit> GetObservable<T1, T2, T3>(Func<T1, bool> filter1 = null,
                                                                  Func<T2, bool> filter2 = null,
                                                                  Func<T3, bool> filter3 = null)
			where T1 : class, IServerEntity
			where T2 : class, IServerEntity
			where T3 : class, IServerEntity
		{
		    // A null filter lets every change of that type through. As with the other overloads,
		    // any single matching change of any of the three types is enough to start the cycle.
		    return GetFilteredObservable(filter1)
			    .Merge(GetFilteredObservable(filter2))
			    .Merge(GetFilteredObservable(filter3))
			    .Take(1)
			    .SelectMany(_ => ServerEntitiesUpdateFinished.Observable.Take(1))
			    .Repeat();
        }

        /// <summary>
        /// Возвращает reliable бесконечный наблюдатель, уведомляющий о том, что хотя бы один из объектов типов <typeparamref name="T1"/>, <typeparamref name="T2"/>,
        /// <typeparamref name="T3"/>, <typeparamref name="T4"/>, <typeparamref name="T5"/>, <typeparamref name="T6"/> закончили идти в пакетном режиме
        /// </summary>
        [Obsolete("Правильнее получать сервис из конструктора. Будет удален в https://tracker.example/browse/RMS-57676 или https://tracker.example/browse/RMS-59224.")]
        public static IObservable<Unit> GetObservable<T1, T2, T3, T4, T5, T6>()
            where T1 : class, IServerEntity
            where T2 : class, IServerEntity
            where T3 : class, IServerEntity
            where T4 : class, IServerEntity
            where T5 : class, IServerEntity
            where T6 : class, IServerEntity
        {
            // Six merged streams feed the same cycle: one change of any type, followed by one
            // update-finished signal, then a repeat.
            return ServerEntityChanged<T1>.Observable.Select(_ => Unit.Default)
                .Merge(ServerEntityChanged<T2>.Observable.Select(_ => Unit.Default))
                .Merge(ServerEntityChanged<T3>.Observable.Select(_ => Unit.Default))
                .Merge(ServerEntityChanged<T4>.Observable.Select(_ => Unit.Default))
                .Merge(ServerEntityChanged<T5>.Observable.Select(_ => Unit.Default))
                .Merge(ServerEntityChanged<T6>.Observable.Select(_ => Unit.Default))
                .Take(1)
                .SelectMany(_ => ServerEntitiesUpdateFinished.Observable.Take(1)).Repeat();
        }

        #endregion
        
        /// <summary>
        /// Возвращает наблюдатель для изменений полученных с сервера сущностей по <paramref name="filter"/> переданному.
        /// </summary>
        private static IObservable<Unit> GetFilteredObservable<T>(Func<T, bool> filter)
			where T : class, IServerEntity {
		    // A filter is applied to e.Entity; without one, all changes of the type are passed on.
		    if (filter == null) {
		        return ServerEntityChanged<T>.Observable.Select(_ => Unit.Default);
		    }
		    return ServerEntityChanged<T>.Observable.Where(e => filter(e.Entity)).Select(_ => Unit.Default);
		}
	}
}
