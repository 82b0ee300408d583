/*
 * Exposes entity change streams moved onto the UI dispatcher scheduler, so subscribers run on the
 * UI thread. The two generic static classes each hold one pipeline per closed entity type, built
 * by the factory given to LazyObject and shared through Publish().RefCount(). All subscribers
 * share one source subscription, which connects with the first subscriber and is dropped when the
 * last one leaves. UiBatchServerEntityChanged builds a fresh ObserveOn pipeline on every call
 * instead.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.MvcFramework
{
    /// <summary>
    /// Поставщик предопределённых наблюдателей событий.
    /// </summary>
    public static class UiFrontEntityChanged<T> where T : class, IFrontEntity
    {
        /// <summary>
        /// As a static field of a generic class, it exists once per T, so two front entity types
        /// get two separate shared pipelines.
        /// </summary>
        private static readonly LazyObject<IObservable<EntityChangedEventArgs<T>>> LazyUiDispatcherObservable =
            new LazyObject<IObservable<EntityChangedEventArgs<T>>>(
                () => FrontEntityChanged<T>.Observable.ObserveOn(UiDispatcher.DispatcherScheduler)
                    .Publish()
                    .RefCount());

        /// <summary>
        ///     Наблюдатель событий изменения front объектов с Ui потоком.
        /// </summary>
        [NotNull]
        public static IObservable<EntityChangedEventArgs<T>> UiDispatcherObservable
        {
            get { return LazyUiDispatcherObservable.Value; }
        }
    }

    /// <summary>
    /// Поставщик предопределённых наблюдателей событий сервера.
    /// </summary>
    public static class UiServerEntityChanged<T> where T : class, IServerEntity
    {
        /// <summary>
        ///     Ленивая инициализация UiDispatcherObservable
        /// </summary>
        private static readonly LazyObject<IObservable<EntityChangedEventArgs<T>>> LazyUiDispatcherObservable =
            new LazyObject<IObservable<EntityChangedEventArgs<T>>>(() => ServerEntityChanged<T>.Observable
                .ObserveOn(UiDispatcher.DispatcherScheduler)
                .Publish()
                .RefCount());

        /// <summary>
        ///     Наблюдатель событий изменения server объектов с Ui потоком.
        /// </summary>
        public static IObservable<EntityChangedEventArgs<T>> UiDispatcherObservable
        {
            get { return LazyUiDispatcherObservable.Value; }
        }
    }

    public static class UiBatchServerEntityChanged {
		[NotNull]
		public static IObservable<Unit> GetUiDispatcherObservable<T>()
			where T : class, IServerEntity
		{
			// No Publish/RefCount here, so each caller that subscribes gets its own subscription
			// to the batch source.
			return BatchServerEntityChanged.GetObservable<T>().ObserveOn(UiDispatcher.DispatcherScheduler);
		}

		[NotNull]
		public static IObservable<Unit> GetUiDispatcherObservable<T1, T2>()
			where T1 : class, IServerEntity
			where T2 : class, IServerEntity
		{
			// Same as the single-type overload, but passes both entity types to
			// BatchServerEntityChanged.GetObservable.
			return BatchServerEntityChanged.GetObservable<T1, T2>().ObserveOn(UiDispatcher.DispatcherScheduler);
		}
	}
}
