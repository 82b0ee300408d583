/*
 * Exposes the host's payment, cheque, order, culture, e-invoice, removal-type and custom-data
 * notifications to a plugin. Each explicit interface property builds a SerializableNotification
 * around the matching Subscribe method on its first read, stores it in a field, and returns that
 * same wrapper on later reads. Each Subscribe method passes the plugin's handler and the current
 * plugin field to the shared provider, and returns the provider's IDisposable as the subscription
 * handle. Because every call reads plugin and provider, both fields must be set before a plugin
 * subscribes.
 */
extern alias IxteMexApiV9;
#pragma warning disable 618
namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Brarovo.CashServer.Services;
    using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
    using IxteMexApiV9::IxteMex.Api.Data.Orders;
    using IxteMexApiV9::IxteMex.Api.Data.Payments;
    using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
    using IxteMexApiV9::IxteMex.Api.UI;
    using IxteMex.Api.V9.Extensions;
    using Brarovo.Framework.Diagnostics;


    /// <summary>
    /// Serves notifications for plugins.
    /// </summary>
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        // The notifications' cached wrappers (V10's fields).
        private INotification<IDictionary<string, string>, IReadOnlyCollection<string>> beforeCustomDataClear;
        private INotification<ValueTuple<IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager>> beforeDoCheque;
        private INotification<(IOrder, IViewManager)> beforeOrganizationDetailsEdited;
        private INotification<ValueTuple<IPaymentItem, IOrder, IViewManager>> beforePaymentAdded;
        private INotification<ValueTuple<IOrder, IViewManager, IOperationService>> beforeProceedOrderPayment;
        private INotification<ValueTuple<IOrder, IOrder, IOperationService, IViewManager>> childOrderCreated;
        /// <summary>
        /// One of the three notifications here whose handlers return a value (bool) rather than
        /// only reacting; the second type argument is the handler's result type.
        /// </summary>
        private INotification<(Guid orderGuid, bool success), bool> confirmEInvoiceNumberProcessed;
        private INotification<(CultureInfo oldCulture, CultureInfo currentCulture)> currentCultureChanged;
        private INotification<(Guid orderGuid, IViewManager viewManager), GetEInvoiceNumberResult> getEInvoiceNumber;
        /// <summary>
        /// Each inner tuple pairs a Guid with a decimal. The wrapper created below names these
        /// elements menuItemPortionItemId and amount. Tuple element names exist only at compile
        /// time, so the two declared types are the same.
        /// </summary>
        private INotification<(Guid orderId, IReadOnlyCollection<(Guid, decimal)> submittedOrderItems, Guid removalTypeId)> partialOrderItemsRemovalTypeSelected;
        private INotification<(Guid orderGuid, Guid removalTypeGuid)> removalTypeSelected;
        /// <summary>
        /// Passed as the second argument to every provider call, so each subscription made here is
        /// tied to this plugin.
        /// </summary>
        private IxteMex.Api.Ipc.IPluginHost plugin;

        /// <summary>The host's provider the subscriptions go to (set by the constructor, as V8's).</summary>
        private readonly NotificationsProvider provider;

        /// <summary>
        /// Logger keyed to this class's type.
        /// </summary>
        private static readonly log4net.ILog Log = Brarovo.Framework.Common.LogFactory.Instance.GetLogger(typeof(NotificationService));

        /// <summary>
        /// Lazy creation via `??`: the first read stores the new wrapper, and later reads return
        /// that stored instance. The interface declares ValueTuple&lt;...&gt; while the wrapper
        /// uses tuple syntax; both spell the same type.
        /// </summary>
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager>> INotificationService.BeforeDoCheque => beforeDoCheque
            ?? (beforeDoCheque = new SerializableNotification<(IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager)>(SubscribeOnBeforeDoCheque));

        /// <summary>
        /// Public so it can serve as the wrapper's subscribe delegate. The returned IDisposable is
        /// whatever the provider issues for this handler and plugin.
        /// </summary>
        public IDisposable SubscribeOnBeforeDoCheque(RemotableAction<(IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager)> handler)
        {
            return provider.SubscribeOnBeforeDoCheque(handler, plugin);
        }

        /// <summary>
        /// Uses the same cache-on-first-read pattern as the other properties, wrapping
        /// SubscribeOnBeforeOrganizationDetailsEdited.
        /// </summary>
        INotification<(IOrder, IViewManager)> INotificationService.BeforeOrganizationDetailsEdited => beforeOrganizationDetailsEdited
            ?? (beforeOrganizationDetailsEdited = new SerializableNotification<(IOrder, IViewManager)>(SubscribeOnBeforeOrganizationDetailsEdited));

        public IDisposable SubscribeOnBeforeOrganizationDetailsEdited(RemotableAction<(IOrder, IViewManager)> handler)
        {
            return provider.SubscribeOnBeforeOrganizationDetailsEdited(handler, plugin);
        }

        /// <summary>
        /// The tuple carries the previous culture first and the new one second, as named in the
        /// interface type.
        /// </summary>
        INotification<(CultureInfo oldCulture, CultureInfo currentCulture)> INotificationService.CurrentCultureChanged => currentCultureChanged
            ?? (currentCultureChanged = new SerializableNotification<(CultureInfo, CultureInfo)>(SubscribeOnCurrentCultureChanged));

        public IDisposable SubscribeOnCurrentCultureChanged(RemotableAction<(CultureInfo oldCulture, CultureInfo currentCulture)> handler)
        {
            return provider.SubscribeOnCurrentCultureChanged(handler, plugin);
        }

        /// <summary>
        /// The wrapper's tuple order (payment item, order, view manager) must match the provider's
        /// handler signature exactly, because the handler is passed through unchanged.
        /// </summary>
        INotification<ValueTuple<IPaymentItem, IOrder, IViewManager>> INotificationService.BeforePaymentAdded => beforePaymentAdded
            ?? (beforePaymentAdded = new SerializableNotification<(IPaymentItem, IOrder, IViewManager)>(SubscribeOnBeforePaymentAdded));

        public IDisposable SubscribeOnBeforePaymentAdded(RemotableAction<(IPaymentItem, IOrder, IViewManager)> handler)
        {
            return provider.SubscribeOnBeforePaymentAdded(handler, plugin);
        }

        /// <summary>
        /// The element names on the handler's tuple (order, newOrder, viewManager) differ from the
        /// unnamed interface type. They only affect readability, not type identity.
        /// </summary>
        INotification<ValueTuple<IOrder, IOrder, IOperationService, IViewManager>> INotificationService.ChildOrderCreated => childOrderCreated
            ?? (childOrderCreated = new SerializableNotification<(IOrder, IOrder, IOperationService, IViewManager)>(SubscribeOnChildOrderCreated));

        public IDisposable SubscribeOnChildOrderCreated(RemotableAction<(IOrder order, IOrder newOrder, IOperationService, IViewManager viewManager)> handler)
        {
            return provider.SubscribeOnChildOrderCreated(handler, plugin);
        }

        /// <summary>
        /// This notification has a two-argument form: the handler receives a string dictionary and
        /// returns a collection of strings, so it is built from the two-type-argument
        /// SerializableNotification.
        /// </summary>
        INotification<IDictionary<string, string>, IReadOnlyCollection<string>> INotificationService.BeforeCustomDataClear => beforeCustomDataClear
            ?? (beforeCustomDataClear = new SerializableNotification<IDictionary<string, string>, IReadOnlyCollection<string>>(SubscribeOnBeforeCustomDataClear));

        /// <summary>
        /// Takes a RemotableFunc rather than a RemotableAction, so the handler's returned
        /// collection can flow back through the provider.
        /// </summary>
        public IDisposable SubscribeOnBeforeCustomDataClear(RemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler)
        {
            return provider.SubscribeOnBeforeCustomDataClear(handler, plugin);
        }

        /// <summary>
        /// Unlike the cheque notification, this tuple places the view manager before the operation
        /// service. The order has to match the provider's overload.
        /// </summary>
        INotification<ValueTuple<IOrder, IViewManager, IOperationService>> INotificationService.BeforeProceedOrderPayment => beforeProceedOrderPayment
            ?? (beforeProceedOrderPayment = new SerializableNotification<(IOrder, IViewManager, IOperationService)>(SubscribeOnBeforeProceedOrderPayment));

        public IDisposable SubscribeOnBeforeProceedOrderPayment(RemotableAction<(IOrder, IViewManager, IOperationService)> handler)
        {
            return provider.SubscribeOnBeforeProceedOrderPayment(handler, plugin);
        }

        /// <summary>
        /// A request-style notification: the handler gets an order Guid and a view manager and
        /// returns a GetEInvoiceNumberResult.
        /// </summary>
        INotification<(Guid orderGuid, IViewManager viewManager), GetEInvoiceNumberResult> INotificationService.GetEInvoiceNumber => getEInvoiceNumber
            ?? (getEInvoiceNumber = new SerializableNotification<(Guid, IViewManager), GetEInvoiceNumberResult>(SubscribeOnGetEInvoiceNumber));

        /// <summary>
        /// Forwards the value-returning handler unchanged. How multiple subscribers' results are
        /// combined is decided by the provider.
        /// </summary>
        public IDisposable SubscribeOnGetEInvoiceNumber(RemotableFunc<(Guid orderGuid, IViewManager viewManager), GetEInvoiceNumberResult> handler)
        {
            return provider.SubscribeOnGetEInvoiceNumber(handler, plugin);
        }

        /// <summary>
        /// Cached the same way as the others. The handler receives an order Guid and a success flag
        /// and answers with a bool.
        /// </summary>
        INotification<(Guid orderGuid, bool success), bool> INotificationService.ConfirmEInvoiceNumberProcessed => confirmEInvoiceNumberProcessed
            ?? (confirmEInvoiceNumberProcessed = new SerializableNotification<(Guid, bool), bool>(SubscribeOnConfirmEInvoiceNumberProcessed));

        public IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(RemotableFunc<(Guid orderGuid, bool success), bool> handler)
        {
            return provider.SubscribeOnConfirmEInvoiceNumberProcessed(handler, plugin);
        }

        /// <summary>
        /// The wrapper is declared with named elements, including inner names for each item pair.
        /// It is assigned to a field whose type lacks those names, which is allowed because the
        /// types are identical.
        /// </summary>
        INotification<(Guid orderId, IReadOnlyCollection<(Guid, decimal)> submittedOrderItems, Guid removalTypeId)> INotificationService.PartialOrderItemsRemovalTypeSelected => partialOrderItemsRemovalTypeSelected
            ?? (partialOrderItemsRemovalTypeSelected = new SerializableNotification<(Guid orderId, IReadOnlyCollection<(Guid menuItemPortionItemId, decimal amount)> submittedOrderItems, Guid removalTypeId)>(SubscribeOnPartialOrderItemsRemovalTypeSelected));

        /// <summary>
        /// The handler receives the order id, the submitted items as (id, amount) pairs, and the
        /// selected removal type id.
        /// </summary>
        public IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(
            RemotableAction<(
                Guid orderId,
                IReadOnlyCollection<(Guid menuItemPortionItemId, decimal amount)> submittedOrderItems,
                Guid removalTypeId)> handler)
        {
            return provider.SubscribeOnPartialOrderItemsRemovalTypeSelected(handler, plugin);
        }

        /// <summary>
        /// Carries only two Guids, one for the order and one for the selected removal type.
        /// </summary>
        INotification<(Guid orderGuid, Guid removalTypeGuid)> INotificationService.RemovalTypeSelected => removalTypeSelected
            ?? (removalTypeSelected = new SerializableNotification<(Guid orderGuid, Guid removalTypeGuid)>(SubscribeOnRemovalTypeSelected));

        public IDisposable SubscribeOnRemovalTypeSelected(RemotableAction<(Guid orderGuid, Guid removalTypeGuid)> handler)
        {
            return provider.SubscribeOnRemovalTypeSelected(handler, plugin);
        }

        /// <summary>
        /// Returns true only when the event's PluginModuleId equals the plugin's ModuleId, so it
        /// can filter custom-data changes down to this plugin's own module.
        /// </summary>
        private bool DoesApply(CustomDataChangedEventArgs x)
        {
            return x.PluginModuleId == plugin.ModuleId;
        }
    }
}
