/*
 * Nested closure classes for NotificationsProvider that hold the data of one event so it can be
 * passed to each plugin subscription's handler. Most InvokeHandler methods combine the captured
 * fields with their call arguments into a ValueTuple and pass it to the subscription's Handler.
 * The cancellable variants catch OperationCanceledException and log it at debug level. They return
 * the exception message as the cancellation reason, or null when the handler completes.
 * CustomDataClosure filters plugins by module id, loads their custom data newer than a threshold,
 * and returns the module id paired with the handler's strings. The remaining generic closures have
 * no methods and only hold order ids, lock tokens, extension points and progress callbacks.
 */
using Brarovo.CashServer.Services.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;

namespace IxteMex.Api.V10
{
	internal sealed partial class NotificationsProvider : INotificationsProvider
	{
		private sealed partial class ReturnOrderItemsClosure
		{
			/// <summary>
			/// Each tuple pairs an item id with an amount, and the same collection instance is
			/// handed to every subscriber's handler.
			/// </summary>
			public IReadOnlyCollection<ValueTuple<Guid, decimal>> returnOrderItemIdsWithAmounts;

			public Guid removalTypeId;

			/// <summary>
			/// The order id comes from the caller and the other two tuple members come from the
			/// fields, so both fields must be assigned before this runs.
			/// </summary>
			internal void InvokeHandler(NotificationsProvider.Subscription<IxteMex.Api.RemotingHelpers.IRemotableAction<ValueTuple<Guid, IReadOnlyCollection<ValueTuple<Guid, decimal>>, Guid>>> s, Guid orderGuid)
			{
				s.Handler.Invoke(new ValueTuple<Guid, IReadOnlyCollection<ValueTuple<Guid, decimal>>, Guid>(orderGuid, this.returnOrderItemIdsWithAmounts, this.removalTypeId));
			}
		}

		private sealed class OrderRemovalClosure
		{
			public Guid removalTypeId;

			public OrderRemovalClosure()
			{
			}

			internal void InvokeHandler(NotificationsProvider.Subscription<IxteMex.Api.RemotingHelpers.IRemotableAction<ValueTuple<Guid, Guid>>> s, Guid orderGuid)
			{
				// No exception handling here, so any exception a handler throws reaches the
				// caller.
				s.Handler.Invoke(new ValueTuple<Guid, Guid>(orderGuid, this.removalTypeId));
			}
		}

		private sealed partial class BeforeDeliverySendClosure
		{
			public IxteMex.Api.Data.Orders.IDeliveryOrder apiOrder;

			public IxteMex.Api.UI.IViewManager viewManager;

			public BeforeDeliverySendClosure()
			{
			}

			/// <summary>
			/// A null return means the plugin let the send proceed, and a string is its
			/// cancellation reason. Only OperationCanceledException is caught, so other exceptions
			/// propagate.
			/// </summary>
			internal string InvokeHandler(NotificationsProvider.Subscription<IxteMex.Api.RemotingHelpers.IRemotableAction<ValueTuple<IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMex.Api.UI.IViewManager>>> subscription)
			{
				try
				{
					subscription.Handler.Invoke(new ValueTuple<IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMex.Api.UI.IViewManager>(this.apiOrder, this.viewManager));
					return null;
				}
				catch (OperationCanceledException ex)
				{
					NotificationsProvider.Log.DebugFormat("Plugin \"{0}\" has cancelled BeforeDeliverySend: {1}", subscription.Plugin.Name, ex.Message);
					return ex.Message;
				}
			}
		}

		private sealed partial class OrderSplitClosure
		{
			public IxteMex.Api.UI.IViewManager viewManager;

			public OrderSplitClosure()
			{
			}

			/// <summary>
			/// Only the view manager is captured, while the parent order, child order and operation
			/// service arrive with each call.
			/// </summary>
			internal void InvokeHandler(NotificationsProvider.Subscription<IxteMex.Api.RemotingHelpers.IRemotableAction<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMex.Api.UI.IViewManager>>> s, IxteMex.Api.Data.Orders.IOrder apiParentOrder, IxteMex.Api.Data.Orders.IOrder apiChildOrder, IOperationService operationService)
			{
				s.Handler.Invoke(new ValueTuple<IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMex.Api.UI.IViewManager>(apiParentOrder, apiChildOrder, operationService, this.viewManager));
			}
		}

		private sealed class CustomDataClosure
		{
			public IReadOnlyCollection<int> moduleIds;

			public DateTime threshold;

			public CustomDataClosure()
			{
			}

			/// <summary>
			/// Returns null when the plugin has nothing to report. That happens when its module is
			/// filtered out, the data lookup throws, the data is null or empty, or the handler
			/// returns null or an empty collection. For example, with moduleIds {3, 5} a plugin
			/// with module 4 gets null, while a null or empty moduleIds lets every plugin through.
			/// </summary>
			internal Tuple<int, IReadOnlyCollection<string>> ProcessCustomData(NotificationsProvider.Subscription<IxteMex.Api.RemotingHelpers.IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>> s)
			{
				if (this.moduleIds != null && this.moduleIds.Count > 0 && !this.moduleIds.Contains(s.Plugin.ModuleId))
				{
					return null;
				}
				IDictionary<string, string> dictionary = null;
				try
				{
					// The threshold is always passed as a non-null DateTime?, so the lookup is
					// always limited by it.
					dictionary = ServiceFactory.Instance.CustomData.GetAll(s.Plugin.ModuleId, new DateTime?(this.threshold));
				}
				catch (Exception ex)
				{
					// The exception is logged and does not escape this method, and because
					// dictionary stays null the next check returns null.
					NotificationsProvider.Log.Error(string.Format("Could not get all custom data for plugin “{0}”, module id {1}.", s.Plugin.Name, s.Plugin.ModuleId), ex);
				}
				if (dictionary == null || dictionary.Count == 0)
				{
					return null;
				}
				// Unlike the lookup above, the handler call is not guarded, so its exceptions
				// propagate.
				IReadOnlyCollection<string> readOnlyCollection = s.Handler.Invoke(dictionary);
				if (readOnlyCollection == null || readOnlyCollection.Count == 0)
				{
					return null;
				}
				// The module id is paired with the strings so each result can be traced back to
				// the plugin that produced it.
				return new Tuple<int, IReadOnlyCollection<string>>(s.Plugin.ModuleId, readOnlyCollection);
			}
		}

		private sealed partial class GetEInvoiceNumberClosure
		{
			public IxteMex.Api.UI.IViewManager viewManager;

			public Guid orderId;

			public GetEInvoiceNumberClosure()
			{
			}

			internal IxteMex.Api.Data.DataTransferObjects.GetEInvoiceNumberResult InvokeHandler(NotificationsProvider.Subscription<IxteMex.Api.RemotingHelpers.IRemotableFunc<ValueTuple<Guid, IxteMex.Api.UI.IViewManager>, IxteMex.Api.Data.DataTransferObjects.GetEInvoiceNumberResult>> subscription)
			{
				// The handler's result is returned unchanged.
				return subscription.Handler.Invoke(new ValueTuple<Guid, IxteMex.Api.UI.IViewManager>(this.orderId, this.viewManager));
			}
		}

		private sealed class EInvoiceNumberProcessedClosure
		{
			public Guid orderId;

			public bool isEInvoiceNumberSuccessfullyProcessed;

			public EInvoiceNumberProcessedClosure()
			{
			}

			internal bool InvokeHandler(NotificationsProvider.Subscription<IxteMex.Api.RemotingHelpers.IRemotableFunc<ValueTuple<Guid, bool>, bool>> s)
			{
				// The handler's bool is returned directly to the caller.
				return s.Handler.Invoke(new ValueTuple<Guid, bool>(this.orderId, this.isEInvoiceNumberSuccessfullyProcessed));
			}
		}

		/// <summary>
		/// Holds state only, with an order, point of sale, extension points, lock token and event
		/// name for one notification.
		/// </summary>
		private sealed class PointOfSaleOrderClosure<THandler>
		where THandler : class
		{
			public Guid orderId;

			public IPointOfSale pointOfSale;

			public ExtensionPoints extensionPoints;

			public ILockedObjectsToken token;

			public string eventName;

			public PointOfSaleOrderClosure()
			{
			}
		}

		/// <summary>
		/// Holds state only, like PointOfSaleOrderClosure but with a projector instead of a point
		/// of sale.
		/// </summary>
		private sealed class ProjectorOrderClosure<THandler>
		where THandler : class
		{
			public Guid orderId;

			public IxteMex.Api.V10.Data.Projector projector;

			public ExtensionPoints extensionPoints;

			public ILockedObjectsToken token;

			public string eventName;

			public ProjectorOrderClosure()
			{
			}
		}

		/// <summary>
		/// Holds state for an event that involves a parent and a child order.
		/// </summary>
		private sealed class ParentChildOrderClosure<THandler>
		where THandler : class
		{
			public IxteMex.Api.V10.Data.Projector projector;

			public Guid parentOrderId;

			public Guid childOrderId;

			public ExtensionPoints extensionPoints;

			public ILockedObjectsToken token;

			public string eventName;

			public ParentChildOrderClosure()
			{
			}
		}

		private sealed partial class CancellableOrderClosure<THandler>
		where THandler : class
		{
			/// <summary>
			/// The creator supplies this delegate, which decides how the order is passed to the
			/// THandler.
			/// </summary>
			public Action<NotificationsProvider.Subscription<THandler>, IxteMex.Api.Data.Orders.IOrder> invoke;

			public IxteMex.Api.Data.Orders.IOrder order;

			public string eventName;

			public CancellableOrderClosure()
			{
			}

			/// <summary>
			/// A null return means the handler completed, and a string is the cancellation message.
			/// The event name is used only in the log line.
			/// </summary>
			internal string InvokeHandler(NotificationsProvider.Subscription<THandler> subscription)
			{
				try
				{
					this.invoke.Invoke(subscription, this.order);
					return null;
				}
				catch (OperationCanceledException ex)
				{
					NotificationsProvider.Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, this.eventName, ex.Message);
					return ex.Message;
				}
			}
		}

		private sealed class CancellableOrderIdClosure<THandler>
		where THandler : class
		{
			public Action<NotificationsProvider.Subscription<THandler>, Guid> invoke;

			public Guid orderId;

			public string eventName;

			public CancellableOrderIdClosure()
			{
			}

			internal string InvokeHandler(NotificationsProvider.Subscription<THandler> subscription)
			{
				try
				{
					// Same contract as CancellableOrderClosure.InvokeHandler, but the order is
					// identified by its Guid.
					this.invoke.Invoke(subscription, this.orderId);
					return null;
				}
				catch (OperationCanceledException ex)
				{
					NotificationsProvider.Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, this.eventName, ex.Message);
					return ex.Message;
				}
			}
		}

		private sealed class ProgressOrderClosure<THandler>
		where THandler : class
		{
			public Guid orderId;

			/// <summary>
			/// A callback that receives progress text as a string.
			/// </summary>
			public Action<string> changeProgressBarMessage;

			public ExtensionPoints extensionPoints;

			public ILockedObjectsToken token;

			public ProgressOrderClosure()
			{
			}
		}

		private sealed class ProgressTwoOrdersClosure<THandler>
		where THandler : class
		{
			/// <summary>
			/// Holds two order ids together with a progress callback, extension points and a lock
			/// token.
			/// </summary>
			public Guid firstOrderId;

			public Guid secondOrderId;

			public Action<string> changeProgressBarMessage;

			public ExtensionPoints extensionPoints;

			public ILockedObjectsToken token;

			public ProgressTwoOrdersClosure()
			{
			}
		}
	}
}
