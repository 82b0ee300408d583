using System;

using Brarovo.Framework.Common;


namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Маркер необходимости обновления данных локального кэша объектного репозитория
	/// </summary>
	public static class FrontEntityChanged<T>
		where T : class, IFrontEntity
	{
        /// <summary>
        /// The observable is requested from ServiceFactory on the first read of Observable, once
        /// per closed generic type T. That means ServiceFactory.Instance must already be
        /// initialised by then.
        /// </summary>
        private static readonly LazyObject<IObservable<EntityChangedEventArgs<T>>> LazyObservable =
		    new LazyObject<IObservable<EntityChangedEventArgs<T>>>(() => ServiceFactory.Instance.FrontEntities.GetObserverableFor<T>());

        /// <summary>
        /// Наблюдатель сигнала необходимости обновления локального кэша
        /// </summary>
        [Obsolete("Правильнее получать сервис из конструктора. Будет удален в https://tracker.example/browse/RMS-57676 или https://tracker.example/browse/RMS-59224.")]
		public static IObservable<EntityChangedEventArgs<T>> Observable => LazyObservable.Value;
    }
}
