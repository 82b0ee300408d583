// ReSharper disable All
using System;
using System.Collections.Generic;
using IxteMex.Api;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IO = IxteMex.Api.Data.Orders.IOrder;
using System.Globalization;
using System.Runtime.Remoting;
using IxteMex.Api.V10.Extensions;

namespace IxteMex.Api.V10
{
	/// <remarks>
	/// Notification service proxy-class.
	///
	/// Provides panel for subscribes on events.
	/// </remarks>
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		#region INotification<...>
		/// <summary>
		/// Callers that reach the service through INotificationService get a
		/// SerializableNotification whose subscribe callback is the public
		/// SubscribeOnBeforeDeleteNonPrintedItems method below. A notification with one type
		/// argument pairs with an IRemotableAction, so its handlers take the five-element tuple and
		/// return nothing.
		/// </summary>
		INotification<ValueTuple<IO, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, UI.IViewManager>> INotificationService.BeforeDeleteNonPrintedItems
		{
			get
			{
				// The local alias only names the instance whose cached field is read and written,
				// and it does not change the result.
				NotificationService invokeTarget = this;
				// The ?? with assignment builds the notification on the first read and stores it,
				// so every later read on this instance returns that same object. The RemotableFunc
				// wraps a method group bound to this instance, so subscribing through the
				// notification calls back into SubscribeOnBeforeDeleteNonPrintedItems.
				return invokeTarget.beforeDeleteNonPrintedItems ?? (invokeTarget.beforeDeleteNonPrintedItems = new SerializableNotification<ValueTuple<IO, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, UI.IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IO, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, UI.IViewManager>>, IDisposable>(SubscribeOnBeforeDeleteNonPrintedItems)));
			}
		}
		/// <summary>
		/// This method is public, so it can also be called directly without the notification
		/// wrapper, and both paths end in the same provider call.
		/// </summary>
		public IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IRemotableAction<ValueTuple<IO, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, UI.IViewManager>> handler)
		{
			// The handler is forwarded together with this instance's plugin field, and the
			// IDisposable that the provider returns is passed back unchanged.
			return provider.SubscribeOnBeforeDeleteNonPrintedItems(handler, plugin);
		}
		/// <summary>
		/// This property follows the same lazy pattern and caches into its own field. If two
		/// properties shared one field, one of them would return a notification built around the
		/// other's subscribe method.
		/// </summary>
		INotification<ValueTuple<IO, IUser, UI.IViewManager>> INotificationService.BeforeDeleteOrder
		{
			get
			{
				NotificationService invokeTarget = this;
				return invokeTarget.beforeDeleteOrder ?? (invokeTarget.beforeDeleteOrder = new SerializableNotification<ValueTuple<IO, IUser, UI.IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IO, IUser, UI.IViewManager>>, IDisposable>(SubscribeOnBeforeDeleteOrder)));
			}
		}
		/// <summary>
		/// This is a pure pass-through, so any checks on the handler or the plugin happen in the
		/// provider rather than here.
		/// </summary>
		public IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<ValueTuple<IO, IUser, UI.IViewManager>> handler)
		{
			return provider.SubscribeOnBeforeDeleteOrder(handler, plugin);
		}
		/// <summary>
		/// The payload type here is VoidValue instead of a tuple. Otherwise the caching and
		/// forwarding work exactly as they do for the order events.
		/// </summary>
		INotification<VoidValue> INotificationService.CardScanning
		{
			get
			{
				NotificationService invokeTarget = this;
				return invokeTarget.cardScanning ?? (invokeTarget.cardScanning = new SerializableNotification<VoidValue>(new RemotableFunc<IRemotableAction<VoidValue>, IDisposable>(SubscribeOnCardScanning)));
			}
		}
		public IDisposable SubscribeOnCardScanning(IRemotableAction<VoidValue> handler)
		{
			return provider.SubscribeOnCardScanning(handler, plugin);
		}
		/// <summary>
		/// This property caches into its own field rather than sharing the CardScanning field, even
		/// though both have identical notification types.
		/// </summary>
		INotification<VoidValue> INotificationService.CardScanningFailed
		{
			get
			{
				NotificationService invokeTarget = this;
				return invokeTarget.cardScanningFailed ?? (invokeTarget.cardScanningFailed = new SerializableNotification<VoidValue>(new RemotableFunc<IRemotableAction<VoidValue>, IDisposable>(SubscribeOnCardScanningFailed)));
			}
		}
		public IDisposable SubscribeOnCardScanningFailed(IRemotableAction<VoidValue> handler)
		{
			return provider.SubscribeOnCardScanningFailed(handler, plugin);
		}
		/// <summary>
		/// With two type arguments the handler is an IRemotableFunc that takes CardScannedEventArgs
		/// and returns a bool, so each subscriber gives back a result instead of only observing the
		/// event.
		/// </summary>
		INotification<CardScannedEventArgs, bool> INotificationService.CardScanned
		{
			get
			{
				NotificationService invokeTarget = this;
				return invokeTarget.cardScanned ?? (invokeTarget.cardScanned = new SerializableNotification<CardScannedEventArgs, bool>(new RemotableFunc<IRemotableFunc<CardScannedEventArgs, bool>, IDisposable>(SubscribeOnCardScanned)));
			}
		}
		public IDisposable SubscribeOnCardScanned(IRemotableFunc<CardScannedEventArgs, bool> handler)
		{
			return provider.SubscribeOnCardScanned(handler, plugin);
		}
		/// <summary>
		/// The tuple carries a string first, then the order, an IOperationService and the view
		/// manager. The handler returns a bool, so its delegate type is IRemotableFunc rather than
		/// IRemotableAction.
		/// </summary>
		INotification<ValueTuple<string, IO, IOperationService, UI.IViewManager>, bool> INotificationService.OrderEditBarcodeScanned
		{
			get
			{
				NotificationService invokeTarget = this;
				return invokeTarget.orderEditBarcodeScanned ?? (invokeTarget.orderEditBarcodeScanned = new SerializableNotification<ValueTuple<string, IO, IOperationService, UI.IViewManager>, bool>(new RemotableFunc<IRemotableFunc<ValueTuple<string, IO, IOperationService, UI.IViewManager>, bool>, IDisposable>(SubscribeOnOrderEditBarcodeScanned)));
			}
		}
		public IDisposable SubscribeOnOrderEditBarcodeScanned(IRemotableFunc<ValueTuple<string, IO, IOperationService, UI.IViewManager>, bool> handler)
		{
			return provider.SubscribeOnOrderEditBarcodeScanned(handler, plugin);
		}
		/// <summary>
		/// This follows the same shape as the barcode event above, except that the first tuple
		/// element is a CardInputDialogResult instead of a string.
		/// </summary>
		INotification<ValueTuple<CardInputDialogResult, IO, IOperationService, UI.IViewManager>, bool> INotificationService.OrderEditCardSlided
		{
			get
			{
				NotificationService invokeTarget = this;
				return invokeTarget.orderEditCardSlided ?? (invokeTarget.orderEditCardSlided = new SerializableNotification<ValueTuple<CardInputDialogResult, IO, IOperationService, UI.IViewManager>, bool>(new RemotableFunc<IRemotableFunc<ValueTuple<CardInputDialogResult, IO, IOperationService, UI.IViewManager>, bool>, IDisposable>(SubscribeOnOrderEditCardSlided)));
			}
		}
		public IDisposable SubscribeOnOrderEditCardSlided(IRemotableFunc<ValueTuple<CardInputDialogResult, IO, IOperationService, UI.IViewManager>, bool> handler)
		{
			return provider.SubscribeOnOrderEditCardSlided(handler, plugin);
		}
		/// <summary>
		/// Each handler here returns an IPointOfSale instead of a bool, and the tuple pairs the
		/// order with a bool value.
		/// </summary>
		INotification<ValueTuple<IO, bool>, IPointOfSale> INotificationService.BillChequePosResolving
		{
			get
			{
				NotificationService invokeTarget = this;
				return invokeTarget.billChequePosResolving ?? (invokeTarget.billChequePosResolving = new SerializableNotification<ValueTuple<IO, bool>, IPointOfSale>(new RemotableFunc<IRemotableFunc<ValueTuple<IO, bool>, IPointOfSale>, IDisposable>(SubscribeOnBillChequePosResolving)));
			}
		}
		public IDisposable SubscribeOnBillChequePosResolving(IRemotableFunc<ValueTuple<IO, bool>, IPointOfSale> handler)
		{
			return provider.SubscribeOnBillChequePosResolving(handler, plugin);
		}
		/// <summary>
		/// The payload includes a read-only collection of payment items next to the order, so
		/// handlers see the payments as a collection they cannot modify through this type.
		/// </summary>
		INotification<ValueTuple<IO, IReadOnlyCollection<IPaymentItem>, IOperationService, UI.IViewManager>> INotificationService.BeforeDoCheque
		{
			get
			{
				NotificationService invokeTarget = this;
				return invokeTarget.beforeDoCheque ?? (invokeTarget.beforeDoCheque = new SerializableNotification<ValueTuple<IO, IReadOnlyCollection<IPaymentItem>, IOperationService, UI.IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IO, IReadOnlyCollection<IPaymentItem>, IOperationService, UI.IViewManager>>, IDisposable>(SubscribeOnBeforeDoCheque)));
			}
		}
		public IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<ValueTuple<IO, IReadOnlyCollection<IPaymentItem>, IOperationService, UI.IViewManager>> handler)
		{
			return provider.SubscribeOnBeforeDoCheque(handler, plugin);
		}
		/// <summary>
		/// The payload here is only the order and the view manager, with no IOperationService
		/// element, so handlers of this event get no operation service from the payload.
		/// </summary>
		INotification<ValueTuple<IO, UI.IViewManager>> INotificationService.BeforeOrganizationDetailsEdited
		{
			get
			{
				NotificationService invokeTarget = this;
				return invokeTarget.beforeOrganizationDetailsEdited ?? (invokeTarget.beforeOrganizationDetailsEdited = new SerializableNotification<ValueTuple<IO, UI.IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IO, UI.IViewManager>>, IDisposable>(SubscribeOnBeforeOrganizationDetailsEdited)));
			}
		}
		public IDisposable SubscribeOnBeforeOrganizationDetailsEdited(IRemotableAction<ValueTuple<IO, UI.IViewManager>> handler)
		{
			return provider.SubscribeOnBeforeOrganizationDetailsEdited(handler, plugin);
		}
		/// <summary>
		/// The payload is a pair of CultureInfo values, with no order or view manager attached,
		/// unlike the order events in this region.
		/// </summary>
		INotification<ValueTuple<CultureInfo, CultureInfo>> INotificationService.CurrentCultureChanged
		{
			get
			{
				NotificationService invokeTarget = this;
				return invokeTarget.currentCultureChanged ?? (invokeTarget.currentCultureChanged = new SerializableNotification<ValueTuple<CultureInfo, CultureInfo>>(new RemotableFunc<IRemotableAction<ValueTuple<CultureInfo, CultureInfo>>, IDisposable>(SubscribeOnCurrentCultureChanged)));
			}
		}
		/// <summary>
		/// The same forwarding rule applies: the handler and the plugin field go to the provider in
		/// that argument order.
		/// </summary>
		public IDisposable SubscribeOnCurrentCultureChanged(IRemotableAction<ValueTuple<CultureInfo, CultureInfo>> handler)
		{
			return provider.SubscribeOnCurrentCultureChanged(handler, plugin);
		}
		/// <summary>
		/// The first tuple element is the payment item and the order comes second, the reverse of
		/// most tuples here, so handlers must not read Item1 as the order.
		/// </summary>
		INotification<ValueTuple<IPaymentItem, IO, UI.IViewManager>> INotificationService.BeforePaymentAdded
		{
			get
			{
				NotificationService invokeTarget = this;
				return invokeTarget.beforePaymentAdded ?? (invokeTarget.beforePaymentAdded = new SerializableNotification<ValueTuple<IPaymentItem, IO, UI.IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IPaymentItem, IO, UI.IViewManager>>, IDisposable>(SubscribeOnBeforePaymentAdded)));
			}
		}
		public IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<ValueTuple<IPaymentItem, IO, UI.IViewManager>> handler)
		{
			return provider.SubscribeOnBeforePaymentAdded(handler, plugin);
		}
		/// <summary>
		/// Both Item1 and Item2 are IO, so handlers can tell the two orders apart only by their
		/// position, because the types are identical.
		/// </summary>
		INotification<ValueTuple<IO, IO, IOperationService, UI.IViewManager>> INotificationService.ChildOrderCreated
		{
			get
			{
				NotificationService invokeTarget = this;
				return invokeTarget.childOrderCreated ?? (invokeTarget.childOrderCreated = new SerializableNotification<ValueTuple<IO, IO, IOperationService, UI.IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IO, IO, IOperationService, UI.IViewManager>>, IDisposable>(SubscribeOnChildOrderCreated)));
			}
		}
		public IDisposable SubscribeOnChildOrderCreated(IRemotableAction<ValueTuple<IO, IO, IOperationService, UI.IViewManager>> handler)
		{
			return provider.SubscribeOnChildOrderCreated(handler, plugin);
		}
		/// <summary>
		/// The payload here is not a tuple but the string dictionary itself, and each handler
		/// returns a read-only collection of strings.
		/// </summary>
		INotification<IDictionary<string, string>, IReadOnlyCollection<string>> INotificationService.BeforeCustomDataClear
		{
			get
			{
				NotificationService invokeTarget = this;
				return invokeTarget.beforeCustomDataClear ?? (invokeTarget.beforeCustomDataClear = new SerializableNotification<IDictionary<string, string>, IReadOnlyCollection<string>>(new RemotableFunc<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>, IDisposable>(SubscribeOnBeforeCustomDataClear)));
			}
		}
		/// <summary>
		/// This is the last subscribe method in the region and, like the others, it forwards the
		/// handler with the plugin field and returns the provider's IDisposable.
		/// </summary>
		public IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler)
		{
			return provider.SubscribeOnBeforeCustomDataClear(handler, plugin);
		}
		#endregion
	} // class
} // namespace
