using System;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Common.MVCFramework
{
	/// <summary>
	/// Предоставляет Reactive-коллекции для изменений сущностей.
	/// Необходимо использовать эти коллекции вместо подписки через ServiceFactory, чтобы можно было корректно диспозится от
	/// подписки на события.
	/// </summary>
	public static class ServerEntityChanged<T> where T: class, IServerEntity
	{
		/// <summary>
		/// The source is resolved on first use from ServiceFactory.Instance.ServerEntities. It is
		/// cached for each T for the rest of the process.
		/// </summary>
		private static readonly LazyObject<IObservable<EntityChangedEventArgs<T>>> LazyObservable =
			new LazyObject<IObservable<EntityChangedEventArgs<T>>>(() => ServiceFactory.Instance.ServerEntities.GetObserverableFor<T>());

		public static IObservable<EntityChangedEventArgs<T>> Observable
		{
			get
			{
				return LazyObservable.Value;
			}
		}

		/// <summary>
		/// All UI subscribers share one dispatcher-marshalled subscription. It is connected while
		/// at least one subscriber exists.
		/// </summary>
		private static readonly LazyObject<IObservable<EntityChangedEventArgs<T>>> LazyUiDispatcherObservable =
			new LazyObject<IObservable<EntityChangedEventArgs<T>>>(() => Observable
				.ObserveOn(UiDispatcher.DispatcherScheduler)
				.Publish()
				.RefCount());

		public static IObservable<EntityChangedEventArgs<T>> UiDispatcherObservable
		{
			get
			{
				return LazyUiDispatcherObservable.Value;
			}
		}
	}
}
