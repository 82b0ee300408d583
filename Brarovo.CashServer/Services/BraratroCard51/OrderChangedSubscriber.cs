/*
 * Watches front order entities and forwards closures and deletions to the card POS facade on
 * background tasks. The constructor notes the ids of orders already closed or deleted, so only new
 * transitions fire. Each stream adds an id once it passes, so repeats for the same order are
 * ignored. Removed unsaved delivery orders go straight to the deletion path. Every POS call is
 * wrapped so that failures are logged and shown on the front as warnings rather than thrown.
 * Disposing ends all three subscriptions.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Quarimex.Pos.Contracts.Data;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.BraratroCard51.Exceptions;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.BraratroCard51
{
	internal sealed class OrderChangedSubscriber : IDisposable
	{
		private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(OrderChangedSubscriber));

		private readonly BraratroCard51ServiceFacade braratroCard51ServiceFacade;
		private readonly System.Reactive.Disposables.CompositeDisposable subscriptions = new System.Reactive.Disposables.CompositeDisposable();

		public OrderChangedSubscriber(BraratroCard51ServiceFacade braratroCard51ServiceFacade)
		{
			if (braratroCard51ServiceFacade == null)
				throw new ArgumentNullException(nameof(braratroCard51ServiceFacade));
			
			this.braratroCard51ServiceFacade = braratroCard51ServiceFacade;
			
			// The snapshot stops orders that were closed or deleted before startup from being sent
			// again when their entities change later.
			var closedOrderIds = ServiceFactory.Instance.FrontEntities.GetAll<IBaseOrderEntity>()
				.Where(o => o.Status == OrderStatus.CLOSED).Select(o => o.Id).ToHashSetImplicit();
			var stornedOrderIds = ServiceFactory.Instance.FrontEntities.GetAll<IBaseOrderEntity>()
				.Where(o => o.Status == OrderStatus.DELETED).Select(o => o.Id).ToHashSetImplicit();
			
			// Filter, then record: if order A is reported CLOSED twice, the first report passes
			// and adds A, and the second is dropped by Contains.
			subscriptions.Add(ServiceFactory.Instance.FrontEntities.GetObserverableFor<IBaseOrderEntity>().Select(e => e.Entity)
				.Where(o => o.Status == OrderStatus.CLOSED && !closedOrderIds.Contains(o.Id))
				.Do(o => closedOrderIds.Add(o.Id))
				.Subscribe(OnOrderClosed));
			
			subscriptions.Add(ServiceFactory.Instance.FrontEntities.GetObserverableFor<IBaseOrderEntity>().Select(e => e.Entity)
				.Where(o => o.Status == OrderStatus.DELETED && !stornedOrderIds.Contains(o.Id))
				.Do(o => stornedOrderIds.Add(o.Id))
				.Subscribe(OnOrderDeleted));
			
			// This stream has no id set, so each removal notice goes to OnOrderDeleted.
			subscriptions.Add(ServiceFactory.Instance.Deliveries.NonSavedDeliveryOrderRemoved.Subscribe(OnOrderDeleted));
		}

		private void OnOrderClosed(IBaseOrder order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			
			Log.InfoFormat("Order {0} ({1}) closed on front.", order.Number, order.Id);
			
			// While the service is unavailable the event is only logged. Nothing is queued or
			// retried later.
			if (!ServiceFactory.Instance.BraratroCard51.IsAvailable)
				return;
			
			Task.Run(() =>
			{
				// An order with no items is never closed on the POS; a reset is sent instead.
				if (order.Items.Count == 0)
				{
					Log.InfoFormat("Order {0} ({1}) is empty. Skip close on POS, reset instead.", order.Number, order.Id);
					Reset(order);
					return;
				}
				
				Log.InfoFormat("Order {0} ({1}) closing...", order.Number, order.Id);
				var closeRequest = BraratroCard51RequestGenerator.CreateCloseRequest(order);
				ExecuteAndCatch(() => 
				{
					braratroCard51ServiceFacade.Close(closeRequest);
					Log.InfoFormat("Order {0} ({1}) closed.", order.Number, order.Id);
				}, BrarovoCard5LocalResources.CloseOperationFailed);
			});
		}

		private void OnOrderDeleted(IBaseOrder order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			
			Log.InfoFormat("Order {0} ({1}) deleted on front.", order.Number, order.Id);
			
			if (!ServiceFactory.Instance.BraratroCard51.IsAvailable)
				return;
			
			Task.Run(() =>
			{
				if (order.Items.Count == 0)
				{
					Log.InfoFormat("Order {0} ({1}) is empty. Skip refund on POS, reset instead.", order.Number, order.Id);
					Reset(order);
					return;
				}
				
				// If a card payment on the order is already Refused, its money was returned with
				// the payment, so no separate refund is sent.
				if (order.Payments.Any(pi => pi.Status == Brarovo.Data.PaymentItemStatus.Refused && pi.BaseType is IBraratroCard51PaymentType))
				{
					Log.InfoFormat("Order {0} ({1}) was refunded with payments return.", order.Number, order.Id);
				}
				else
				{
					Log.InfoFormat("Order {0} ({1}) refunding...", order.Number, order.Id);
					// Each refund gets a new Guid as its second argument, so two deletions of the
					// same order build two distinct requests.
					var refundRequest = BraratroCard51RequestGenerator.CreateRefundRequest(order.Id, Guid.NewGuid());
					ExecuteAndCatch(() => 
					{
						braratroCard51ServiceFacade.Refund(refundRequest);
						Log.InfoFormat("Order {0} ({1}) refunded.", order.Number, order.Id);
					}, BrarovoCard5LocalResources.RefundOperationFailed);
				}
				
				// Abort runs whether or not the refund succeeded, because ExecuteAndCatch swallows
				// the refund's failure.
				Log.InfoFormat("Order {0} ({1}) aborting...", order.Number, order.Id);
				var abortRequest = BraratroCard51RequestGenerator.CreateAbortRequest(order.Id);
				ExecuteAndCatch(() =>
				{
					braratroCard51ServiceFacade.Abort(abortRequest);
					Log.InfoFormat("Order {0} ({1}) aborted.", order.Number, order.Id);
				}, BrarovoCard5LocalResources.AbortOperationFailed);
			});
		}

		private void Reset(IBaseOrder order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			
			var resetRequest = BraratroCard51RequestGenerator.CreateResetRequest(order.Id);
			ExecuteAndCatch(() =>
			{
				braratroCard51ServiceFacade.Reset(resetRequest);
				Log.InfoFormat("Order {0} ({1}) reset.", order.Number, order.Id);
			}, BrarovoCard5LocalResources.ResetOperationFailed);
		}

		/// <summary>
		/// A caller exception is logged as a warning and its own message goes to the front. Any
		/// other exception is logged as an error and the front gets the given localized message.
		/// Nothing propagates to the task.
		/// </summary>
		private static void ExecuteAndCatch(Action action, string defaultErrorMessage)
		{
			try
			{
				action();
			}
			catch (BraratroCard51CallerException exc)
			{
				Log.Warn(exc.Message, exc);
				OperationsHelper.SendWarningToFront(exc.Message);
			}
			catch (Exception exc)
			{
				Log.Error(exc.Message, exc);
				OperationsHelper.SendWarningToFront(defaultErrorMessage);
			}
		}

		public void Dispose()
		{
			subscriptions.Dispose();
		}
	}
}
