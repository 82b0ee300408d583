/*
 * Exposes plugin-facing notifications about orders, payments, cheques and culture, all wired the
 * same way. A private field caches an INotification. An explicit INotificationService property
 * creates that notification on first read as a SerializableNotification built around the matching
 * SubscribeOn method. That public method passes the handler and the plugin field to the same-named
 * method on provider. Because the class derives from MarshalByRefObject, callers in another
 * application domain work through a proxy and these calls run where the instance lives.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JetBrains.Annotations;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Delivery;
using IxteMex.Api.Data.License;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.Data.Modularscreens;
using IxteMex.Api.Data.Modularscreens.Event;
using IxteMex.Api.Data.Olap;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Fiscalization;
using IxteMex.Api.Printing;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V9.Extensions;
using IxteMex.Api.V9Preview6.Common;
using IxteMex.Api.V9Preview6.Extensions;
using TableReservationData = IxteMex.Api.Data.Organization.TableReservationData;

#pragma warning disable 1591

namespace IxteMex.Api.V9Preview6 {
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService {
		/// <summary>
		/// No cached notification field or property sits beside this method below. The handler and
		/// plugin go straight to provider, and the IDisposable it returns is passed back unchanged.
		/// </summary>
		public IDisposable SubscribeOnOrderSplittedByCashRegisters(RemotableAction<(IOrder oldOrder, Guid[] newOrderIds, IUser user)> handler) {
			// The handler receives a tuple of the order named oldOrder, the newOrderIds array and
			// the acting user.
			return provider.SubscribeOnOrderSplittedByCashRegisters(handler, plugin);
		}

		/// <summary>
		/// Stays null until the BeforeAddOrderItems property is first read. Every private
		/// notification field below follows the same lazy pattern.
		/// </summary>
		private INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderCompoundItemComponent> components, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, UI.IViewManager viewManager)> beforeAddOrderItems;
		/// <summary>
		/// The ?? assignment builds the wrapper once and returns the cached instance on every later
		/// read, so all readers share one notification object. Its constructor is given
		/// SubscribeOnBeforeAddOrderItems as a delegate. The tuple element names must match the
		/// INotificationService member, because an explicit implementation whose tuple names differ
		/// does not compile, although names never change the runtime type.
		/// </summary>
		INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderCompoundItemComponent> components, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, UI.IViewManager viewManager)> INotificationService.BeforeAddOrderItems => beforeAddOrderItems ?? (beforeAddOrderItems = new SerializableNotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderCompoundItemComponent> components, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, UI.IViewManager viewManager)>(SubscribeOnBeforeAddOrderItems));
		public IDisposable SubscribeOnBeforeAddOrderItems(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderCompoundItemComponent> components, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, UI.IViewManager viewManager)> handler) {
			// plugin is added to each forwarded call, so the provider receives both the handler
			// and this instance's plugin value.
			return provider.SubscribeOnBeforeAddOrderItems(handler, plugin);
		}
	
		/// <summary>
		/// Besides the items and modifiers, this tuple carries an IDeletionMethod. The non-printed
		/// variant below has no such element, so handlers of the two cannot be swapped.
		/// </summary>
		private INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, UI.IViewManager viewManager)> beforeDeletePrintedItems;
		INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, UI.IViewManager viewManager)> INotificationService.BeforeDeletePrintedItems => beforeDeletePrintedItems ?? (beforeDeletePrintedItems = new SerializableNotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, UI.IViewManager viewManager)>(SubscribeOnBeforeDeletePrintedItems));
		public IDisposable SubscribeOnBeforeDeletePrintedItems(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, UI.IViewManager viewManager)> handler) {
			// Forwards in the same way as the other subscribe methods, with the tuple type
			// unchanged.
			return provider.SubscribeOnBeforeDeletePrintedItems(handler, plugin);
		}
	
		/// <summary>
		/// Same shape as the printed-items notification minus the deletion method.
		/// </summary>
		private INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, UI.IViewManager viewManager)> beforeDeleteNonPrintedItems;
		INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, UI.IViewManager viewManager)> INotificationService.BeforeDeleteNonPrintedItems => beforeDeleteNonPrintedItems ?? (beforeDeleteNonPrintedItems = new SerializableNotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, UI.IViewManager viewManager)>(SubscribeOnBeforeDeleteNonPrintedItems));
		public IDisposable SubscribeOnBeforeDeleteNonPrintedItems(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, UI.IViewManager viewManager)> handler) {
			return provider.SubscribeOnBeforeDeleteNonPrintedItems(handler, plugin);
		}
	
		/// <summary>
		/// Order-level counterpart: only the order, the user and the view manager are passed.
		/// </summary>
		private INotification<(IOrder order, IUser user, UI.IViewManager viewManager)> beforeDeleteOrder;
		INotification<(IOrder order, IUser user, UI.IViewManager viewManager)> INotificationService.BeforeDeleteOrder => beforeDeleteOrder ?? (beforeDeleteOrder = new SerializableNotification<(IOrder order, IUser user, UI.IViewManager viewManager)>(SubscribeOnBeforeDeleteOrder));
		public IDisposable SubscribeOnBeforeDeleteOrder(RemotableAction<(IOrder order, IUser user, UI.IViewManager viewManager)> handler) {
			return provider.SubscribeOnBeforeDeleteOrder(handler, plugin);
		}

		/// <summary>
		/// The second type argument, bool, is the result type each RemotableFunc handler must
		/// produce for the scanned code string.
		/// </summary>
		private INotification<(string code, IOrder order, IOperationService operationService, UI.IViewManager viewManager), bool> orderEditBarcodeScanned;
		INotification<(string code, IOrder order, IOperationService operationService, UI.IViewManager viewManager), bool> INotificationService.OrderEditBarcodeScanned => orderEditBarcodeScanned ?? (orderEditBarcodeScanned = new SerializableNotification<(string code, IOrder order, IOperationService operationService, UI.IViewManager viewManager), bool>(SubscribeOnOrderEditBarcodeScanned));
		/// <summary>
		/// Because the handler is a RemotableFunc rather than a RemotableAction, it returns a
		/// value. How results from several subscribers are combined is decided by the provider, not
		/// here.
		/// </summary>
		public IDisposable SubscribeOnOrderEditBarcodeScanned(RemotableFunc<(string code, IOrder order, IOperationService operationService, UI.IViewManager viewManager), bool> handler) {
			return provider.SubscribeOnOrderEditBarcodeScanned(handler, plugin);
		}

		/// <summary>
		/// Same shape as the barcode notification, but the first element is a CardInputDialogResult
		/// instead of a raw code string.
		/// </summary>
		private INotification<(CardInputDialogResult cardResult, IOrder order, IOperationService operationService, UI.IViewManager viewManager), bool> orderEditCardSlided;
		INotification<(CardInputDialogResult cardResult, IOrder order, IOperationService operationService, UI.IViewManager viewManager), bool> INotificationService.OrderEditCardSlided => orderEditCardSlided ?? (orderEditCardSlided = new SerializableNotification<(CardInputDialogResult cardResult, IOrder order, IOperationService operationService, UI.IViewManager viewManager), bool>(SubscribeOnOrderEditCardSlided));
		public IDisposable SubscribeOnOrderEditCardSlided(RemotableFunc<(CardInputDialogResult cardResult, IOrder order, IOperationService operationService, UI.IViewManager viewManager), bool> handler) {
			return provider.SubscribeOnOrderEditCardSlided(handler, plugin);
		}

		/// <summary>
		/// The result type is IPointOfSale, so handlers return a point of sale for the given order
		/// and isGiftCard flag.
		/// </summary>
		private INotification<(IOrder order, bool isGiftCard), IPointOfSale> billChequePosResolving;
		INotification<(IOrder order, bool isGiftCard), IPointOfSale> INotificationService.BillChequePosResolving => billChequePosResolving ?? (billChequePosResolving = new SerializableNotification<(IOrder order, bool isGiftCard), IPointOfSale>(SubscribeOnBillChequePosResolving));
		/// <summary>
		/// Forwards a RemotableFunc whose return type must stay IPointOfSale to match the
		/// notification above.
		/// </summary>
		public IDisposable SubscribeOnBillChequePosResolving(RemotableFunc<(IOrder order, bool isGiftCard), IPointOfSale> handler) {
			return provider.SubscribeOnBillChequePosResolving(handler, plugin);
		}
	
		/// <summary>
		/// Carries the payments collection with the order, so handlers see the payment items in the
		/// same call as the order.
		/// </summary>
		private INotification<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, UI.IViewManager viewManager)> beforeDoCheque;
		INotification<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, UI.IViewManager viewManager)> INotificationService.BeforeDoCheque => beforeDoCheque ?? (beforeDoCheque = new SerializableNotification<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, UI.IViewManager viewManager)>(SubscribeOnBeforeDoCheque));
		public IDisposable SubscribeOnBeforeDoCheque(RemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, UI.IViewManager viewManager)> handler) {
			return provider.SubscribeOnBeforeDoCheque(handler, plugin);
		}

		/// <summary>
		/// Smallest tuple in this group: just the order and the view manager.
		/// </summary>
		private INotification<(IOrder order, UI.IViewManager viewManager)> beforeOrganizationDetailsEdited;
		INotification<(IOrder order, UI.IViewManager viewManager)> INotificationService.BeforeOrganizationDetailsEdited => beforeOrganizationDetailsEdited ?? (beforeOrganizationDetailsEdited = new SerializableNotification<(IOrder order, UI.IViewManager viewManager)>(SubscribeOnBeforeOrganizationDetailsEdited));
		public IDisposable SubscribeOnBeforeOrganizationDetailsEdited(RemotableAction<(IOrder order, UI.IViewManager viewManager)> handler) {
			return provider.SubscribeOnBeforeOrganizationDetailsEdited(handler, plugin);
		}

		/// <summary>
		/// The new culture comes first, then the old one. Both elements are CultureInfo, so
		/// swapping them would still compile, and the element names are the only guard on the
		/// order.
		/// </summary>
		private INotification<(CultureInfo currentCulture, CultureInfo oldCulture)> currentCultureChanged;
		INotification<(CultureInfo currentCulture, CultureInfo oldCulture)> INotificationService.CurrentCultureChanged => currentCultureChanged ?? (currentCultureChanged = new SerializableNotification<(CultureInfo currentCulture, CultureInfo oldCulture)>(SubscribeOnCurrentCultureChanged));
		/// <summary>
		/// Forwards like the others; no culture values are read or checked here.
		/// </summary>
		public IDisposable SubscribeOnCurrentCultureChanged(RemotableAction<(CultureInfo currentCulture, CultureInfo oldCulture)> handler) {
			return provider.SubscribeOnCurrentCultureChanged(handler, plugin);
		}

		/// <summary>
		/// The payment item comes first in this tuple, ahead of the order, unlike the other order
		/// notifications that lead with the order.
		/// </summary>
		private INotification<(IPaymentItem payment, IOrder order, UI.IViewManager viewManager)> beforePaymentAdded;
		INotification<(IPaymentItem payment, IOrder order, UI.IViewManager viewManager)> INotificationService.BeforePaymentAdded => beforePaymentAdded ?? (beforePaymentAdded = new SerializableNotification<(IPaymentItem payment, IOrder order, UI.IViewManager viewManager)>(SubscribeOnBeforePaymentAdded));
		public IDisposable SubscribeOnBeforePaymentAdded(RemotableAction<(IPaymentItem payment, IOrder order, UI.IViewManager viewManager)> handler) {
			return provider.SubscribeOnBeforePaymentAdded(handler, plugin);
		}

		/// <summary>
		/// The child order comes first and the parent second. Both are IOrder, so a reversed order
		/// would compile without complaint.
		/// </summary>
		private INotification<(IOrder childOrder, IOrder parentOrder, IOperationService operationService, UI.IViewManager viewManager)> childOrderCreated;
		INotification<(IOrder childOrder, IOrder parentOrder, IOperationService operationService, UI.IViewManager viewManager)> INotificationService.ChildOrderCreated => childOrderCreated ?? (childOrderCreated = new SerializableNotification<(IOrder childOrder, IOrder parentOrder, IOperationService operationService, UI.IViewManager viewManager)>(SubscribeOnChildOrderCreated));
		/// <summary>
		/// Passes the handler and plugin through; the four-element tuple matches the notification
		/// property above.
		/// </summary>
		public IDisposable SubscribeOnChildOrderCreated(RemotableAction<(IOrder childOrder, IOrder parentOrder, IOperationService operationService, UI.IViewManager viewManager)> handler) {
			return provider.SubscribeOnChildOrderCreated(handler, plugin);
		}
	
		/// <summary>
		/// Unlike the tuple-based notifications, the argument is a bare IDictionary of strings, and
		/// handlers return an IReadOnlyCollection of strings.
		/// </summary>
		private INotification<IDictionary<string, string>, IReadOnlyCollection<string>> beforeCustomDataClear;
		INotification<IDictionary<string, string>, IReadOnlyCollection<string>> INotificationService.BeforeCustomDataClear => beforeCustomDataClear ?? (beforeCustomDataClear = new SerializableNotification<IDictionary<string, string>, IReadOnlyCollection<string>>(SubscribeOnBeforeCustomDataClear));
		/// <summary>
		/// The handler is a RemotableFunc, so each subscriber must return a string collection for
		/// the dictionary it is given.
		/// </summary>
		public IDisposable SubscribeOnBeforeCustomDataClear(RemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler) {
			return provider.SubscribeOnBeforeCustomDataClear(handler, plugin);
		}
	}
}
