/*
 * Exposes a set of order-editing and culture notifications to a plugin as lazily built, remotable
 * notification objects, and logs the plugin's subscription bookkeeping for a further group of
 * change notifications. Each explicit interface property builds its SerializableNotification on
 * first read, caches it in a field, and gives it a RemotableFunc around the matching public
 * SubscribeOn method. That method forwards the handler, together with the plugin field, to
 * provider and returns the IDisposable it gets back. The SubscribeTo_ helpers hand such a
 * subscription to plugin.AddResource and then log, while the UnsubscribeFrom_ helpers only log.
 */
extern alias IxteMexApiV7;
using System;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		/// <summary>
		/// One cache field per notification: each stays null until its interface property is first
		/// read, and afterwards holds the wrapper that property returns. This one carries an order,
		/// a user and a view manager, and its handlers return nothing.
		/// </summary>
		private global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)> beforeDeleteOrder;
		/// <summary>
		/// Two-type-argument form of SerializableNotification: its handlers are IRemotableFunc and
		/// produce a bool, unlike the action-shaped fields whose handlers produce nothing. The
		/// payload starts with a string ahead of the order.
		/// </summary>
		private global::IxteMex.Api.V7.Extensions.SerializableNotification<(string, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool> orderEditBarcodeScanned;
		/// <summary>
		/// Same bool-returning shape as the barcode field, with a CardInputDialogResult in place of
		/// the string.
		/// </summary>
		private global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.View.CardInputDialogResult, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool> orderEditCardSlided;
		/// <summary>
		/// Handlers return an IPointOfSale for an order plus a bool flag, so this is the only field
		/// here whose result is neither bool nor nothing.
		/// </summary>
		private global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, bool), IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale> billChequePosResolving;
		/// <summary>
		/// Action-shaped: order, operation service and view manager, no result.
		/// </summary>
		private global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager)> beforeDoCheque;
		/// <summary>
		/// The payload carries a Guid array next to the order and user; this class passes it
		/// through without reading it.
		/// </summary>
		private global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Guid[], IxteMexApiV7::IxteMex.Api.Data.Security.IUser)> orderSplittedByCashRegisters;
		/// <summary>
		/// The payload is a pair of CultureInfo values, and this is the only field here whose
		/// payload holds no order.
		/// </summary>
		private global::IxteMex.Api.V7.Extensions.SerializableNotification<(global::System.Globalization.CultureInfo, global::System.Globalization.CultureInfo)> currentCultureChanged;
		/// <summary>
		/// Differs from the non-printed variant below only by the IDeletionMethod element between
		/// the modifier items and the user.
		/// </summary>
		private global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Orders.IDeletionMethod, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)> beforeDeletePrintedItems;
		private global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)> beforeDeleteNonPrintedItems;
		/// <summary>
		/// Explicit implementation, so it is reachable only through an INotificationService
		/// reference. Every read after the first returns the same cached object, so all
		/// subscriptions made through this property go through one wrapper.
		/// </summary>
		INotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Guid[], IxteMexApiV7::IxteMex.Api.Data.Security.IUser)> INotificationService.OrderSplittedByCashRegisters
		{
			get
			{
				// The field is read into an object-typed local, which is why both the store and
				// the return below cast back to the concrete notification type.
				object notification = orderSplittedByCashRegisters;
				// Null means the wrapper has not been built yet; otherwise the cached one is
				// returned as is.
				if (notification == null)
				{
					// The RemotableFunc is built over the SubscribeOnOrderSplittedByCashRegisters
					// method group, so whenever the notification turns a handler into an
					// IDisposable subscription it calls back into this instance, which in turn
					// calls provider.
					notification = new global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Guid[], IxteMexApiV7::IxteMex.Api.Data.Security.IUser)>(new IxteMexApiV7::IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Guid[], IxteMexApiV7::IxteMex.Api.Data.Security.IUser)>, IDisposable>(SubscribeOnOrderSplittedByCashRegisters));
					// Storing the new wrapper makes later reads skip construction and return this
					// same object.
					orderSplittedByCashRegisters = (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Guid[], IxteMexApiV7::IxteMex.Api.Data.Security.IUser)>)notification;
				}
				// At this point the local and the field refer to the same instance, whether it was
				// just built or already cached.
				return (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Guid[], IxteMexApiV7::IxteMex.Api.Data.Security.IUser)>)notification;
			}
		}

		/// <summary>
		/// Passes this service's plugin alongside the handler as the second argument, and hands
		/// back whatever IDisposable provider returns without wrapping it.
		/// </summary>
		public IDisposable SubscribeOnOrderSplittedByCashRegisters(IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Guid[], IxteMexApiV7::IxteMex.Api.Data.Security.IUser)> handler)
		{
			return provider.SubscribeOnOrderSplittedByCashRegisters(handler, plugin);
		}

		/// <summary>
		/// Same lazy pattern as OrderSplittedByCashRegisters, for the six-element payload that
		/// includes the deletion method.
		/// </summary>
		INotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Orders.IDeletionMethod, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)> INotificationService.BeforeDeletePrintedItems
		{
			get
			{
				// Reads the cache; a non-null value skips construction entirely.
				object notification = beforeDeletePrintedItems;
				if (notification == null)
				{
					// Wraps SubscribeOnBeforeDeletePrintedItems; the handler type is
					// IRemotableAction, so handlers receive the payload and return nothing.
					notification = new global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Orders.IDeletionMethod, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>(new IxteMexApiV7::IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Orders.IDeletionMethod, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>, IDisposable>(SubscribeOnBeforeDeletePrintedItems));
					// Caches the wrapper so every later read returns it.
					beforeDeletePrintedItems = (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Orders.IDeletionMethod, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>)notification;
				}
				return (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Orders.IDeletionMethod, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>)notification;
			}
		}

		/// <summary>
		/// Forwards to provider's printed-items subscription with the plugin attached; the tuple
		/// must match the one in the property above exactly, or the method group would not convert
		/// to the RemotableFunc.
		/// </summary>
		public IDisposable SubscribeOnBeforeDeletePrintedItems(IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Orders.IDeletionMethod, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)> handler)
		{
			return provider.SubscribeOnBeforeDeletePrintedItems(handler, plugin);
		}

		/// <summary>
		/// Lazy wrapper for the five-element payload without a deletion method. It is built and
		/// cached independently of the printed-items wrapper, so reading one property never creates
		/// the other.
		/// </summary>
		INotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)> INotificationService.BeforeDeleteNonPrintedItems
		{
			get
			{
				object notification = beforeDeleteNonPrintedItems;
				if (notification == null)
				{
					// Wraps SubscribeOnBeforeDeleteNonPrintedItems; action-shaped like the printed
					// variant.
					notification = new global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>(new IxteMexApiV7::IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>, IDisposable>(SubscribeOnBeforeDeleteNonPrintedItems));
					beforeDeleteNonPrintedItems = (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>)notification;
				}
				return (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>)notification;
			}
		}

		/// <summary>
		/// Forwards the handler and plugin to provider and returns its subscription.
		/// </summary>
		public IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)> handler)
		{
			return provider.SubscribeOnBeforeDeleteNonPrintedItems(handler, plugin);
		}

		/// <summary>
		/// Lazy wrapper for whole-order deletion; the payload holds the order, the user and the
		/// view manager.
		/// </summary>
		INotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)> INotificationService.BeforeDeleteOrder
		{
			get
			{
				object notification = beforeDeleteOrder;
				if (notification == null)
				{
					// Wraps SubscribeOnBeforeDeleteOrder, so subscribing through the notification
					// reaches provider by way of this instance.
					notification = new global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>(new IxteMexApiV7::IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>, IDisposable>(SubscribeOnBeforeDeleteOrder));
					beforeDeleteOrder = (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>)notification;
				}
				return (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>)notification;
			}
		}

		/// <summary>
		/// Forwards to provider with the plugin; the return value is the subscription handle from
		/// provider.
		/// </summary>
		public IDisposable SubscribeOnBeforeDeleteOrder(IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV7::IxteMex.Api.Data.Security.IUser, IxteMexApiV7::IxteMex.Api.UI.IViewManager)> handler)
		{
			return provider.SubscribeOnBeforeDeleteOrder(handler, plugin);
		}

		/// <summary>
		/// First of three result-returning notifications: the wrapper uses the two-type-argument
		/// SerializableNotification, and the RemotableFunc wraps a subscriber of type
		/// IRemotableFunc rather than IRemotableAction.
		/// </summary>
		INotification<(string, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool> INotificationService.OrderEditBarcodeScanned
		{
			get
			{
				object notification = orderEditBarcodeScanned;
				if (notification == null)
				{
					// The handler type passed through is IRemotableFunc with a bool result, so
					// each subscriber gives back a bool for the scanned string and order; this
					// class only routes the handler and never reads those results.
					notification = new global::IxteMex.Api.V7.Extensions.SerializableNotification<(string, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool>(new IxteMexApiV7::IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableFunc<(string, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool>, IDisposable>(SubscribeOnOrderEditBarcodeScanned));
					orderEditBarcodeScanned = (global::IxteMex.Api.V7.Extensions.SerializableNotification<(string, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool>)notification;
				}
				return (global::IxteMex.Api.V7.Extensions.SerializableNotification<(string, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool>)notification;
			}
		}

		/// <summary>
		/// Forwards the bool-returning handler and the plugin to provider.
		/// </summary>
		public IDisposable SubscribeOnOrderEditBarcodeScanned(IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableFunc<(string, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool> handler)
		{
			return provider.SubscribeOnOrderEditBarcodeScanned(handler, plugin);
		}

		/// <summary>
		/// Lazy wrapper for card input during order editing, with the same bool-returning handler
		/// shape as the barcode notification.
		/// </summary>
		INotification<(IxteMexApiV7::IxteMex.Api.Data.View.CardInputDialogResult, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool> INotificationService.OrderEditCardSlided
		{
			get
			{
				object notification = orderEditCardSlided;
				if (notification == null)
				{
					// Wraps SubscribeOnOrderEditCardSlided; the CardInputDialogResult is the first
					// payload element.
					notification = new global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.View.CardInputDialogResult, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool>(new IxteMexApiV7::IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableFunc<(IxteMexApiV7::IxteMex.Api.Data.View.CardInputDialogResult, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool>, IDisposable>(SubscribeOnOrderEditCardSlided));
					orderEditCardSlided = (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.View.CardInputDialogResult, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool>)notification;
				}
				return (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.View.CardInputDialogResult, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool>)notification;
			}
		}

		/// <summary>
		/// Forwards the handler and plugin to provider and returns its subscription unchanged.
		/// </summary>
		public IDisposable SubscribeOnOrderEditCardSlided(IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableFunc<(IxteMexApiV7::IxteMex.Api.Data.View.CardInputDialogResult, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager), bool> handler)
		{
			return provider.SubscribeOnOrderEditCardSlided(handler, plugin);
		}

		/// <summary>
		/// Lazy wrapper whose handlers map an order and a bool to an IPointOfSale.
		/// </summary>
		INotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, bool), IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale> INotificationService.BillChequePosResolving
		{
			get
			{
				object notification = billChequePosResolving;
				if (notification == null)
				{
					// The RemotableFunc's handler type is IRemotableFunc returning IPointOfSale,
					// matching the second type argument of the notification.
					notification = new global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, bool), IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale>(new IxteMexApiV7::IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableFunc<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, bool), IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale>, IDisposable>(SubscribeOnBillChequePosResolving));
					billChequePosResolving = (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, bool), IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale>)notification;
				}
				return (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, bool), IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale>)notification;
			}
		}

		/// <summary>
		/// Forwards to provider with the plugin; this class does not inspect the point of sale that
		/// handlers return.
		/// </summary>
		public IDisposable SubscribeOnBillChequePosResolving(IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableFunc<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, bool), IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale> handler)
		{
			return provider.SubscribeOnBillChequePosResolving(handler, plugin);
		}

		/// <summary>
		/// Lazy wrapper for the action-shaped notification carrying an order, an operation service
		/// and a view manager.
		/// </summary>
		INotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager)> INotificationService.BeforeDoCheque
		{
			get
			{
				object notification = beforeDoCheque;
				if (notification == null)
				{
					// Wraps SubscribeOnBeforeDoCheque; handlers return nothing.
					notification = new global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>(new IxteMexApiV7::IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>, IDisposable>(SubscribeOnBeforeDoCheque));
					beforeDoCheque = (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>)notification;
				}
				return (global::IxteMex.Api.V7.Extensions.SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager)>)notification;
			}
		}

		/// <summary>
		/// Forwards the handler and plugin to provider.
		/// </summary>
		public IDisposable SubscribeOnBeforeDoCheque(IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV7::IxteMex.Api.UI.IViewManager)> handler)
		{
			return provider.SubscribeOnBeforeDoCheque(handler, plugin);
		}

		/// <summary>
		/// Lazy wrapper for a change between two CultureInfo values; unlike every other property
		/// here, it carries no order.
		/// </summary>
		INotification<(global::System.Globalization.CultureInfo, global::System.Globalization.CultureInfo)> INotificationService.CurrentCultureChanged
		{
			get
			{
				object notification = currentCultureChanged;
				if (notification == null)
				{
					// Wraps SubscribeOnCurrentCultureChanged, with the CultureInfo pair as the
					// handler's payload.
					notification = new global::IxteMex.Api.V7.Extensions.SerializableNotification<(global::System.Globalization.CultureInfo, global::System.Globalization.CultureInfo)>(new IxteMexApiV7::IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableAction<(global::System.Globalization.CultureInfo, global::System.Globalization.CultureInfo)>, IDisposable>(SubscribeOnCurrentCultureChanged));
					currentCultureChanged = (global::IxteMex.Api.V7.Extensions.SerializableNotification<(global::System.Globalization.CultureInfo, global::System.Globalization.CultureInfo)>)notification;
				}
				return (global::IxteMex.Api.V7.Extensions.SerializableNotification<(global::System.Globalization.CultureInfo, global::System.Globalization.CultureInfo)>)notification;
			}
		}

		/// <summary>
		/// Forwards the handler and plugin to provider and returns the resulting subscription.
		/// </summary>
		public IDisposable SubscribeOnCurrentCultureChanged(IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableAction<(global::System.Globalization.CultureInfo, global::System.Globalization.CultureInfo)> handler)
		{
			return provider.SubscribeOnCurrentCultureChanged(handler, plugin);
		}

		/// <summary>
		/// Runs once for the type before first use, so Log is set before any instance method below
		/// writes to it; Log is shared by all instances.
		/// </summary>
		static NotificationService()
		{
			// The logger is obtained for the NotificationService type, so every message below is
			// attributed to this class.
			Log = global::Brarovo.Framework.Common.LogFactory.Instance.GetLogger(typeof(NotificationService));
		}

		/// <summary>
		/// Only writes a debug line: it takes no subscription and disposes nothing.
		/// </summary>
		private void UnsubscribeFrom_RoleChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “RoleChanged”");
		}

		/// <summary>
		/// Hands the subscription to plugin.AddResource before logging, so the plugin holds it; if
		/// AddResource throws, the "subscribed" line is never written.
		/// </summary>
		private void SubscribeTo_RoleChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			// A null plugin.Name concatenates as an empty string, so the message is still built; a
			// null plugin would throw here instead.
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “RoleChanged”");
		}

		/// <summary>
		/// Log-only counterpart for TableChanged; no state changes.
		/// </summary>
		private void UnsubscribeFrom_TableChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “TableChanged”");
		}

		/// <summary>
		/// Registers the TableChanged subscription with the plugin, then logs.
		/// </summary>
		private void SubscribeTo_TableChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “TableChanged”");
		}

		/// <summary>
		/// Log-only; the TerminalChanged subscription is not touched here.
		/// </summary>
		private void UnsubscribeFrom_TerminalChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “TerminalChanged”");
		}

		/// <summary>
		/// Same register-then-log order as the other SubscribeTo_ helpers.
		/// </summary>
		private void SubscribeTo_TerminalChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “TerminalChanged”");
		}

		/// <summary>
		/// Writes the unsubscribe line for OrderTypeChanged and nothing else.
		/// </summary>
		private void UnsubscribeFrom_OrderTypeChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “OrderTypeChanged”");
		}

		/// <summary>
		/// The plugin takes the subscription via AddResource before the debug line is written.
		/// </summary>
		private void SubscribeTo_OrderTypeChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “OrderTypeChanged”");
		}

		/// <summary>
		/// Log-only for ProductGroupChanged.
		/// </summary>
		private void UnsubscribeFrom_ProductGroupChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ProductGroupChanged”");
		}

		/// <summary>
		/// Registers the ProductGroupChanged subscription with the plugin, then logs.
		/// </summary>
		private void SubscribeTo_ProductGroupChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ProductGroupChanged”");
		}

		/// <summary>
		/// Log-only for ProductCategoryChanged.
		/// </summary>
		private void UnsubscribeFrom_ProductCategoryChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ProductCategoryChanged”");
		}

		/// <summary>
		/// Adds the subscription to the plugin's resources first, then logs.
		/// </summary>
		private void SubscribeTo_ProductCategoryChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ProductCategoryChanged”");
		}

		/// <summary>
		/// Log-only for ProductScaleChanged.
		/// </summary>
		private void UnsubscribeFrom_ProductScaleChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ProductScaleChanged”");
		}

		/// <summary>
		/// Registers, then logs; the subscription object itself is not inspected.
		/// </summary>
		private void SubscribeTo_ProductScaleChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ProductScaleChanged”");
		}

		/// <summary>
		/// Log-only for ProductSizeChanged.
		/// </summary>
		private void UnsubscribeFrom_ProductSizeChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ProductSizeChanged”");
		}

		/// <summary>
		/// Same AddResource-then-log sequence for ProductSizeChanged.
		/// </summary>
		private void SubscribeTo_ProductSizeChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ProductSizeChanged”");
		}

		/// <summary>
		/// Log-only for CompoundItemTemplateChanged.
		/// </summary>
		private void UnsubscribeFrom_CompoundItemTemplateChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “CompoundItemTemplateChanged”");
		}

		/// <summary>
		/// Registers the template-change subscription with the plugin, then logs.
		/// </summary>
		private void SubscribeTo_CompoundItemTemplateChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “CompoundItemTemplateChanged”");
		}

		/// <summary>
		/// Log-only for RemovalTypeChanged.
		/// </summary>
		private void UnsubscribeFrom_RemovalTypeChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “RemovalTypeChanged”");
		}

		/// <summary>
		/// AddResource first, so the log line confirms registration succeeded.
		/// </summary>
		private void SubscribeTo_RemovalTypeChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “RemovalTypeChanged”");
		}

		/// <summary>
		/// Log-only for OrderChanged.
		/// </summary>
		private void UnsubscribeFrom_OrderChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “OrderChanged”");
		}

		/// <summary>
		/// Registers the OrderChanged subscription with the plugin, then logs.
		/// </summary>
		private void SubscribeTo_OrderChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “OrderChanged”");
		}

		/// <summary>
		/// Log-only for DeliveryOrderChanged.
		/// </summary>
		private void UnsubscribeFrom_DeliveryOrderChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “DeliveryOrderChanged”");
		}

		/// <summary>
		/// Same register-then-log order for delivery order changes.
		/// </summary>
		private void SubscribeTo_DeliveryOrderChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “DeliveryOrderChanged”");
		}

		/// <summary>
		/// Log-only for PriceCategoryChanged.
		/// </summary>
		private void UnsubscribeFrom_PriceCategoryChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “PriceCategoryChanged”");
		}

		/// <summary>
		/// Registers the price-category subscription with the plugin, then logs.
		/// </summary>
		private void SubscribeTo_PriceCategoryChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “PriceCategoryChanged”");
		}

		/// <summary>
		/// Log-only for DiscountTypeChanged.
		/// </summary>
		private void UnsubscribeFrom_DiscountTypeChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “DiscountTypeChanged”");
		}

		/// <summary>
		/// AddResource before the debug line, as in every SubscribeTo_ helper here.
		/// </summary>
		private void SubscribeTo_DiscountTypeChanged(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “DiscountTypeChanged”");
		}

		/// <summary>
		/// Log-only for DiscountCardChanged; like the other UnsubscribeFrom_ helpers, it takes no
		/// parameter.
		/// </summary>
		private void UnsubscribeFrom_DiscountCardChanged()
		{
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “DiscountCardChanged”");
		}
	}
}
