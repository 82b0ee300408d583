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
	public static class FrontEntityChanged<T> where T: class, IFrontEntity
	{
		/// <summary>
		/// The source observable is created on first use, so ServiceFactory.Instance must be ready
		/// before this property is first read.
		/// </summary>
		private static readonly LazyObject<IObservable<EntityChangedEventArgs<T>>> LazyObservable =
			new LazyObject<IObservable<EntityChangedEventArgs<T>>>(
				() => ServiceFactory.Instance.FrontEntities.GetObserverableFor<T>());

		public static IObservable<EntityChangedEventArgs<T>> Observable
		{
			get
			{
				return LazyObservable.Value;
			}
		}

		/// <summary>
		/// Publish with RefCount lets all UI subscribers share one underlying subscription and one
		/// ObserveOn hop. The source is subscribed when the first subscriber arrives and released
		/// after the last one leaves.
		/// </summary>
		private static readonly LazyObject<IObservable<EntityChangedEventArgs<T>>> LazyUiDispatcherObservable = new LazyObject<IObservable<EntityChangedEventArgs<T>>>(() =>
			Observable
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
