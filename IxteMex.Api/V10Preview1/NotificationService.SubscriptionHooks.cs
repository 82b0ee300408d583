/*
 * Lets a plugin subscribe, across a remoting boundary, to order, payment, delivery, custom-data,
 * removal-type and e-invoice events, and logs subscription changes for many change notifications.
 * Each explicit INotificationService property lazily builds one
 * Extensions.SerializableNotification, caches it in a private field and binds it through a
 * RemotableFunc to the public SubscribeOn method of the same name. That method forwards the
 * handler and the class's plugin to provider and returns the provider's IDisposable unchanged. The
 * paired Subscribed and Unsubscribed callbacks share the static Log; each Subscribed callback
 * passes the subscription to plugin.AddResource before logging, while each Unsubscribed callback
 * only logs.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		/// <summary>
		/// Cached notification wrappers, one per explicit property below; each stays null until its
		/// property is first read and then keeps the instance built there, so repeated reads return
		/// the same object.
		/// </summary>
		private INotification<IDictionary<String, String>, IReadOnlyCollection<String>> beforeCustomDataClear;
		private INotification<ValueTuple<IDeliveryOrder, IViewManager>> beforeDeliverySend;
		private INotification<ValueTuple<IOrder, IViewManager, IOperationService>> beforeProceedOrderPayment;
		private INotification<ValueTuple<IOrder, IOrder, IOperationService, IViewManager>> childOrderCreated;
		private INotification<ValueTuple<Guid, Boolean>, Boolean> confirmEInvoiceNumberProcessed;
		private INotification<ValueTuple<Guid, IViewManager>, GetEInvoiceNumberResult> getEInvoiceNumber;
		private INotification<ValueTuple<Guid, IReadOnlyCollection<ValueTuple<Guid, Decimal>>, Guid>> partialOrderItemsRemovalTypeSelected;
		private INotification<ValueTuple<Guid, Guid>> removalTypeSelected;

		/// <summary>
		/// Explicit interface implementation, so the notification is reachable only through an
		/// INotificationService reference, while SubscribeOnChildOrderCreated stays public on the
		/// class.
		/// </summary>
		INotification<ValueTuple<IOrder, IOrder, IOperationService, IViewManager>> INotificationService.ChildOrderCreated
		{
			// On first read the ?? finds null, builds the wrapper and the assignment stores it in
			// childOrderCreated; the wrapper is given SubscribeOnChildOrderCreated as a
			// RemotableFunc from an IRemotableAction handler to IDisposable.
			get { return childOrderCreated ?? (childOrderCreated = new Extensions.SerializableNotification<ValueTuple<IOrder, IOrder, IOperationService, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IOrder, IOperationService, IViewManager>>, IDisposable>(SubscribeOnChildOrderCreated))); }
		}
		
		/// <summary>
		/// The handler receives a four-part tuple holding two IOrder values, an IOperationService
		/// and an IViewManager; it is an action, so it returns nothing.
		/// </summary>
		public IDisposable SubscribeOnChildOrderCreated(IRemotableAction<ValueTuple<IOrder, IOrder, IOperationService, IViewManager>> handler)
		{
			// Passes the plugin along with the handler and returns the provider's IDisposable as
			// is; no state is kept here, so each call is a fresh call to the provider.
			return provider.SubscribeOnChildOrderCreated(handler, plugin);
		}
		
		INotification<IDictionary<String, String>, IReadOnlyCollection<String>> INotificationService.BeforeCustomDataClear
		{
			// Unlike the action-based notifications, this wrapper takes a function handler: it
			// receives the custom data as a string-to-string dictionary and returns a read-only
			// collection of strings.
			get { return beforeCustomDataClear ?? (beforeCustomDataClear = new Extensions.SerializableNotification<IDictionary<String, String>, IReadOnlyCollection<String>>(new RemotableFunc<IRemotableFunc<IDictionary<String, String>, IReadOnlyCollection<String>>, IDisposable>(SubscribeOnBeforeCustomDataClear))); }
		}
		
		/// <summary>
		/// Forwards the function handler unchanged; the result the handler produces is never seen
		/// by this method.
		/// </summary>
		public IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<IDictionary<String, String>, IReadOnlyCollection<String>> handler)
		{
			return provider.SubscribeOnBeforeCustomDataClear(handler, plugin);
		}
		
		INotification<ValueTuple<IOrder, IViewManager, IOperationService>> INotificationService.BeforeProceedOrderPayment
		{
			// Action notification carrying an IOrder, an IViewManager and an IOperationService,
			// built and cached on first read like the others.
			get { return beforeProceedOrderPayment ?? (beforeProceedOrderPayment = new Extensions.SerializableNotification<ValueTuple<IOrder, IViewManager, IOperationService>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IViewManager, IOperationService>>, IDisposable>(SubscribeOnBeforeProceedOrderPayment))); }
		}
		
		public IDisposable SubscribeOnBeforeProceedOrderPayment(IRemotableAction<ValueTuple<IOrder, IViewManager, IOperationService>> handler)
		{
			return provider.SubscribeOnBeforeProceedOrderPayment(handler, plugin);
		}
		
		INotification<ValueTuple<Guid, IViewManager>, GetEInvoiceNumberResult> INotificationService.GetEInvoiceNumber
		{
			// Function notification: the handler gets a Guid with an IViewManager and must return
			// a GetEInvoiceNumberResult, so whoever raises it receives a value back from the
			// plugin rather than only notifying it.
			get { return getEInvoiceNumber ?? (getEInvoiceNumber = new Extensions.SerializableNotification<ValueTuple<Guid, IViewManager>, GetEInvoiceNumberResult>(new RemotableFunc<IRemotableFunc<ValueTuple<Guid, IViewManager>, GetEInvoiceNumberResult>, IDisposable>(SubscribeOnGetEInvoiceNumber))); }
		}
		
		public IDisposable SubscribeOnGetEInvoiceNumber(IRemotableFunc<ValueTuple<Guid, IViewManager>, GetEInvoiceNumberResult> handler)
		{
			return provider.SubscribeOnGetEInvoiceNumber(handler, plugin);
		}
		
		INotification<ValueTuple<Guid, Boolean>, Boolean> INotificationService.ConfirmEInvoiceNumberProcessed
		{
			// Function notification mapping a (Guid, Boolean) tuple to a Boolean result; its
			// handler type differs from GetEInvoiceNumber's, so the two handlers are not
			// interchangeable.
			get { return confirmEInvoiceNumberProcessed ?? (confirmEInvoiceNumberProcessed = new Extensions.SerializableNotification<ValueTuple<Guid, Boolean>, Boolean>(new RemotableFunc<IRemotableFunc<ValueTuple<Guid, Boolean>, Boolean>, IDisposable>(SubscribeOnConfirmEInvoiceNumberProcessed))); }
		}
		
		public IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(IRemotableFunc<ValueTuple<Guid, Boolean>, Boolean> handler)
		{
			return provider.SubscribeOnConfirmEInvoiceNumberProcessed(handler, plugin);
		}
		
		INotification<ValueTuple<Guid, IReadOnlyCollection<ValueTuple<Guid, Decimal>>, Guid>> INotificationService.PartialOrderItemsRemovalTypeSelected
		{
			// Action notification whose tuple is a Guid, a read-only collection of (Guid, Decimal)
			// pairs and a second Guid; this class does not inspect the payload.
			get { return partialOrderItemsRemovalTypeSelected ?? (partialOrderItemsRemovalTypeSelected = new Extensions.SerializableNotification<ValueTuple<Guid, IReadOnlyCollection<ValueTuple<Guid, Decimal>>, Guid>>(new RemotableFunc<IRemotableAction<ValueTuple<Guid, IReadOnlyCollection<ValueTuple<Guid, Decimal>>, Guid>>, IDisposable>(SubscribeOnPartialOrderItemsRemovalTypeSelected))); }
		}
		
		/// <summary>
		/// Подписка на выбор причины удаления части заказа.
	/// </summary>
		public IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(IRemotableAction<ValueTuple<Guid, IReadOnlyCollection<ValueTuple<Guid, Decimal>>, Guid>> handler)
		{
			// Only forwarding; the collection in the payload is not read or validated on this
			// path.
			return provider.SubscribeOnPartialOrderItemsRemovalTypeSelected(handler, plugin);
		}
		
		INotification<ValueTuple<Guid, Guid>> INotificationService.RemovalTypeSelected
		{
			// Action notification carrying two Guids, cached in removalTypeSelected on first read.
			get { return removalTypeSelected ?? (removalTypeSelected = new Extensions.SerializableNotification<ValueTuple<Guid, Guid>>(new RemotableFunc<IRemotableAction<ValueTuple<Guid, Guid>>, IDisposable>(SubscribeOnRemovalTypeSelected))); }
		}
		
		/// <summary>
		/// Подписка на выбор причины удаления заказов.
	/// </summary>
		public IDisposable SubscribeOnRemovalTypeSelected(IRemotableAction<ValueTuple<Guid, Guid>> handler)
		{
			return provider.SubscribeOnRemovalTypeSelected(handler, plugin);
		}
		
		INotification<ValueTuple<IDeliveryOrder, IViewManager>> INotificationService.BeforeDeliverySend
		{
			// Action notification carrying an IDeliveryOrder and an IViewManager, the last of the
			// lazily cached wrappers in this part of the class.
			get { return beforeDeliverySend ?? (beforeDeliverySend = new Extensions.SerializableNotification<ValueTuple<IDeliveryOrder, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IDeliveryOrder, IViewManager>>, IDisposable>(SubscribeOnBeforeDeliverySend))); }
		}
		
		/// <summary>
		/// Подписка на уведомление перед отправкой заказа доставки.
	/// </summary>
		public IDisposable SubscribeOnBeforeDeliverySend(IRemotableAction<ValueTuple<IDeliveryOrder, IViewManager>> handler)
		{
			return provider.SubscribeOnBeforeDeliverySend(handler, plugin);
		}
		
		/// <summary>
		/// Shared by all instances; assigned once in the static constructor and used by every
		/// Subscribed and Unsubscribed callback below.
		/// </summary>
		private static readonly log4net.ILog Log;

		/// <summary>
		/// The runtime runs this once, before the first instance is created or any static member is
		/// used, so Log is set before any callback can run.
		/// </summary>
		static NotificationService()
		{
			// The logger is requested from LogFactory.Instance for the NotificationService type.
			Log = LogFactory.Instance.GetLogger(typeof(NotificationService));
		}
		
		/// <summary>
		/// Predicate on CustomDataChangedEventArgs that is true only when the event's
		/// PluginModuleId equals plugin.ModuleId; with plugin.ModuleId A, an event carrying A gives
		/// true and one carrying B gives false, which separates this plugin's custom data from
		/// other modules'.
		/// </summary>
		Boolean IsOwnCustomData(Brarovo.CashServer.Services.CustomDataChangedEventArgs x)
		{
			return ((x.PluginModuleId) == (plugin.ModuleId));
		}
		
		/// <summary>
		/// Unsubscribe callback for GetKitchenOrderChanged; it only writes a debug line and touches
		/// no subscription or plugin resource.
		/// </summary>
		void OnGetKitchenOrderChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “GetKitchenOrderChanged”"));
		}
		
		/// <summary>
		/// Subscribe callback: the IDisposable subscription is handed to plugin.AddResource first,
		/// then a debug line is written; the same two steps repeat in each Subscribed callback
		/// below, differing only in the notification name in the message.
		/// </summary>
		void OnGetKitchenOrderChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			// With plugin.Name X the message reads Plugin “X” subscribed to notification
			// “GetKitchenOrderChanged”; a null Name concatenates as empty text.
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “GetKitchenOrderChanged”"));
		}
		
		void OnRoleChangedUnsubscribed()
		{
			// The notification names in these messages are string literals, so renaming a
			// notification means changing both the Subscribed and Unsubscribed texts by hand.
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “RoleChanged”"));
		}
		
		void OnRoleChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “RoleChanged”"));
		}
		
		void OnTableChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “TableChanged”"));
		}
		
		void OnTableChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “TableChanged”"));
		}
		
		void OnTerminalChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “TerminalChanged”"));
		}
		
		void OnTerminalChangedSubscribed(System.IDisposable subscription)
		{
			// AddResource receives the TerminalChanged subscription before the log line, so an
			// exception from AddResource skips the log line for this subscription.
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “TerminalChanged”"));
		}
		
		void OnOrderTypeChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “OrderTypeChanged”"));
		}
		
		void OnOrderTypeChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “OrderTypeChanged”"));
		}
		
		void OnProductGroupChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “ProductGroupChanged”"));
		}
		
		void OnProductGroupChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “ProductGroupChanged”"));
		}
		
		void OnProductCategoryChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “ProductCategoryChanged”"));
		}
		
		void OnProductCategoryChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “ProductCategoryChanged”"));
		}
		
		void OnProductItemCategoryChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “ProductItemCategoryChanged”"));
		}
		
		void OnProductItemCategoryChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “ProductItemCategoryChanged”"));
		}
		
		void OnProductScaleChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “ProductScaleChanged”"));
		}
		
		void OnProductScaleChangedSubscribed(System.IDisposable subscription)
		{
			// Each pair is independent: the ProductScaleChanged callbacks share no state beyond
			// plugin and Log.
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “ProductScaleChanged”"));
		}
		
		void OnMeasuringUnitChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “MeasuringUnitChanged”"));
		}
		
		void OnMeasuringUnitChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “MeasuringUnitChanged”"));
		}
		
		void OnProductSizeChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “ProductSizeChanged”"));
		}
		
		void OnProductSizeChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “ProductSizeChanged”"));
		}
		
		void OnProductTagChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “ProductTagChanged”"));
		}
		
		void OnProductTagChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “ProductTagChanged”"));
		}
		
		void OnProductTagGroupChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “ProductTagGroupChanged”"));
		}
		
		void OnProductTagGroupChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “ProductTagGroupChanged”"));
		}
		
		void OnCompoundItemTemplateChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “CompoundItemTemplateChanged”"));
		}
		
		void OnCompoundItemTemplateChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “CompoundItemTemplateChanged”"));
		}
		
		void OnRemovalTypeChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “RemovalTypeChanged”"));
		}
		
		void OnRemovalTypeChangedSubscribed(System.IDisposable subscription)
		{
			// RemovalTypeChanged here is a change notification with its own callbacks, separate
			// from the RemovalTypeSelected subscription exposed above through provider.
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “RemovalTypeChanged”"));
		}
		
		void OnDeliveryOrderChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “DeliveryOrderChanged”"));
		}
		
		void OnDeliveryOrderChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “DeliveryOrderChanged”"));
		}
		
		void OnPriceCategoryChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “PriceCategoryChanged”"));
		}
		
		void OnPriceCategoryChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “PriceCategoryChanged”"));
		}
		
		void OnDiscountTypeChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “DiscountTypeChanged”"));
		}
		
		void OnDiscountTypeChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “DiscountTypeChanged”"));
		}
		
		void OnDiscountCardChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “DiscountCardChanged”"));
		}
		
		void OnDiscountCardChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “DiscountCardChanged”"));
		}
		
		void OnPreliminaryOrderChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “PreliminaryOrderChanged”"));
		}
		
		void OnPreliminaryOrderChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “PreliminaryOrderChanged”"));
		}
		
		void OnProductStocksListChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “ProductStocksListChanged”"));
		}
		
		void OnProductStocksListChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “ProductStocksListChanged”"));
		}
		
		void OnDeliveryCancelCauseChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “DeliveryCancelCauseChanged”"));
		}
		
		void OnDeliveryCancelCauseChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “DeliveryCancelCauseChanged”"));
		}
		
		void OnReserveChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “ReserveChanged”"));
		}
		
		void OnReserveChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “ReserveChanged”"));
		}
		
		void OnRegionChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “RegionChanged”"));
		}
		
		void OnRegionChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “RegionChanged”"));
		}
		
		void OnCityChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “CityChanged”"));
		}
		
		void OnCityChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “CityChanged”"));
		}
		
		void OnStreetChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “StreetChanged”"));
		}
		
		void OnStreetChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “StreetChanged”"));
		}
		
		void OnClientChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “ClientChanged”"));
		}
		
		void OnClientChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “ClientChanged”"));
		}
		
		void OnMarketingSourceChangedUnsubscribed()
		{
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “MarketingSourceChanged”"));
		}
		
		void OnMarketingSourceChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “MarketingSourceChanged”"));
		}
		
		void OnPaymentTypeChangedUnsubscribed()
		{
			// Last pair, PaymentTypeChanged; like the others it uses Log.Debug, so the line
			// appears only when debug logging is enabled for this logger.
			Log.Debug((("Plugin “" + plugin.Name) + "” unsubscribed from notification “PaymentTypeChanged”"));
		}
		
		void OnPaymentTypeChangedSubscribed(System.IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug((("Plugin “" + plugin.Name) + "” subscribed to notification “PaymentTypeChanged”"));
		}
	}
}
