using System;
using System.Collections.Specialized;
using System.Reactive.Disposables;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Контроллер, следящий за удалением закрытого заказа
	/// </summary>
	internal sealed class ClosedOrderRemovingObserveController : Controller, IClosedOrderRemovingObserveController
	{
		private readonly Guid closedOrderId;
		private bool observing;
		private bool disposed;

		/// <summary>
		/// Контроллер начинает наблюдение за удалением заказа
		/// </summary>
		/// <param name="closedOrderId">ID заказа, который появился в списке закрытых заказов</param>
		public ClosedOrderRemovingObserveController(Guid closedOrderId)
		{
			this.closedOrderId = closedOrderId;

			// при создании всегда включаем слежение, нужно для корректной обработки правил переключения между вью
			EnableObserving();
		}

		#region observing; IClosedOrderRemovingObserveController members

		private void EnableObserving()
		{
			if (disposed || observing) return;

			observing = true;

			ModelFactory.AllOrders.CurrentClosedOrders.CollectionChanged += OnClosedOrdersCollectionChanged;

			// Checks at once, so a closed order that is already gone steps back without waiting
			// for a change event.
			UpdateState();
		}

		public IDisposable DisableObserving()
		{
			// Already paused: an empty handle keeps a nested pause from re-enabling observation
			// early.
			if (observing == false) return Disposable.Empty;

			observing = false;

			ModelFactory.AllOrders.CurrentClosedOrders.CollectionChanged -= OnClosedOrdersCollectionChanged;

			// The returned handle re-enables observing when disposed, so a caller can pause for a
			// scope; after Dispose it does nothing because EnableObserving checks the disposed
			// flag.
			return Disposable.Create(EnableObserving);
		}

		#endregion

		#region event handlers

		private void OnClosedOrdersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				// Adding orders cannot remove the watched one, so no check is needed.
				case NotifyCollectionChangedAction.Add:
					break;
				case NotifyCollectionChangedAction.Replace:
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Move:
				case NotifyCollectionChangedAction.Reset:
					UpdateState();
					break;
				default:
					throw new NotSupportedException();
			}
		}

		#endregion

		private void UpdateState()
		{
			// A handler may still run after a pause from the same event; it does nothing then.
			if (observing == false) return;
			if (disposed) return;

			// Заказ, за которым наблюдает контроллер, отсутствует в списке закрытых заказов
			if(ModelFactory.AllOrders.CurrentClosedOrdersContainsId(closedOrderId) == false)
				ViewManager.NavigateBackSafe();
		}

		protected override void DisposeCore()
		{
			// Set before unsubscribing so that the handle from DisableObserving cannot resubscribe
			// after disposal.
			disposed = true;
			DisableObserving();
			base.DisposeCore();
		}
	}
}
