using System;

using Brarovo.Framework.Common;


namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Маркер необходимости обновления данных локального кэша объектного репозитория
	/// </summary>
	public static class ServerEntityChanged<T>
		where T : class,  IServerEntity
	{
        /// <summary>
        /// The observable is requested on the first access for each entity type T and is then
        /// cached in that generic static, so later reads return the same instance.
        /// </summary>
        private static readonly LazyObject<IObservable<EntityChangedEventArgs<T>>> LazyObservable =
            new LazyObject<IObservable<EntityChangedEventArgs<T>>>(() => ServiceFactory.Instance.ServerEntities.GetObserverableFor<T>());

        /// <summary>
        /// Наблюдатель сигнала необходимости обновления локального кэша
        /// </summary>
        [Obsolete("Правильнее получать сервис из конструктора. Будет удален в https://tracker.example/browse/RMS-57676 или https://tracker.example/browse/RMS-59224.")]
        public static IObservable<EntityChangedEventArgs<T>> Observable => LazyObservable.Value;
    }
}
