/*
 * Fans every call of the notifications-provider interface out to a fixed collection of inner
 * providers and folds their answers into one result, so a caller can treat many providers as one.
 * Void notifications are forwarded with unchanged arguments to each provider; methods returning
 * collections concatenate what each provider yields into a new list; boolean methods combine
 * answers with All, Any or an any-true check, and that choice decides whether later providers are
 * called at all. Each Has… property is true when at least one provider reports true. Bill-cheque
 * point-of-sale resolving also runs delegates registered on the wrapper itself, kept in a
 * concurrent dictionary. The exactly-one e-invoice checks read a private field of each provider
 * through reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;

namespace IxteMex.Api.Common
{
    internal sealed class NotificationsWrapper : INotificationsProvider
    {
        /// <summary>
        /// Inner providers, enumerated in their collection order for fan-out and concatenation. The
        /// reference is stored as given and not copied. It may be empty: then every Has… property
        /// is false, list results are empty, the Any-based methods return false and
        /// OnNavigatingToPaymentScreen returns true.
        /// </summary>
        private readonly IReadOnlyCollection<INotificationsProvider> providers;

        public NotificationsWrapper(IReadOnlyCollection<INotificationsProvider> providers)
        {
            // Rejects null here so none of the forwarding members has to check it.
            if (providers == null)
            {
                throw new ArgumentNullException(nameof(providers));
            }

            this.providers = providers;
        }

        public void NotifyOnUnknownScreenChanged()
        {
            // ForEach is an extension helper on the collection, not List.ForEach. Every void
            // member below forwards its arguments to the providers through it in the same way.
            providers.ForEach(p => p.NotifyOnUnknownScreenChanged());
        }

        public void NotifyOnAdditionalOperationsScreenChanged()
        {
            providers.ForEach(p => p.NotifyOnAdditionalOperationsScreenChanged());
        }

        public void NotifyOnOrderEditScreenChanged(ICommonOrderEntity order)
        {
            providers.ForEach(p => p.NotifyOnOrderEditScreenChanged(order));
        }

        public void NotifyOnClosedOrderScreenChanged(ICommonOrderEntity order)
        {
            providers.ForEach(p => p.NotifyOnClosedOrderScreenChanged(order));
        }

        public void NotifyOnDeliveryOrderEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            providers.ForEach(p => p.NotifyOnDeliveryOrderEditScreenChanged(order, customer));
        }

        public void NotifyOnDeliveryClientEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            providers.ForEach(p => p.NotifyOnDeliveryClientEditScreenChanged(order, customer));
        }

        public void NotifyOnUnmodifiableDeliveryOrderScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            providers.ForEach(p => p.NotifyOnUnmodifiableDeliveryOrderScreenChanged(order, customer));
        }

        public void NotifyOnReserveEditScreenChanged(IReserveEntity reserve, ICustomerEntity customer)
        {
            providers.ForEach(p => p.NotifyOnReserveEditScreenChanged(reserve, customer));
        }

        /// <summary>
        /// The split mode is passed through untouched; the wrapper never reads it.
        /// </summary>
        public void NotifyOnOrderPayScreenChanged(IBaseOrderEntity order, PaymentSplitMode paymentSplitMode)
        {
            providers.ForEach(p => p.NotifyOnOrderPayScreenChanged(order, paymentSplitMode));
        }

        public void NotifyOnOpenCafeSessionScreenChanged(ICashRegister cashRegister)
        {
            providers.ForEach(p => p.NotifyOnOpenCafeSessionScreenChanged(cashRegister));
        }

        public void NotifyOnCloseCafeSessionScreenChanged(ICashRegister cashRegister)
        {
            providers.ForEach(p => p.NotifyOnCloseCafeSessionScreenChanged(cashRegister));
        }

        public void NotifyOnLockScreenChanged()
        {
            providers.ForEach(p => p.NotifyOnLockScreenChanged());
        }

        public void NotifyOnOpenOrdersScreenChanged()
        {
            providers.ForEach(p => p.NotifyOnOpenOrdersScreenChanged());
        }

        public void NotifyOnClosedOrdersScreenChanged()
        {
            providers.ForEach(p => p.NotifyOnClosedOrdersScreenChanged());
        }

        public void NotifyOnPreliminaryOrdersScreenChanged()
        {
            providers.ForEach(p => p.NotifyOnPreliminaryOrdersScreenChanged());
        }

        public void NotifyOnDocumentsScreenChanged()
        {
            providers.ForEach(p => p.NotifyOnDocumentsScreenChanged());
        }

        public void NotifyOnSectionSchemaScreenChanged()
        {
            providers.ForEach(p => p.NotifyOnSectionSchemaScreenChanged());
        }

        public void NotifyOnOrdersByTablesScreenChanged()
        {
            providers.ForEach(p => p.NotifyOnOrdersByTablesScreenChanged());
        }

        public void NotifyOnOrdersByWaiterScreenChanged()
        {
            providers.ForEach(p => p.NotifyOnOrdersByWaiterScreenChanged());
        }

        public void NotifyOnTabsByWaiterScreenChanged()
        {
            providers.ForEach(p => p.NotifyOnTabsByWaiterScreenChanged());
        }

        public void NotifyOnDeliveriesScreenChanged()
        {
            providers.ForEach(p => p.NotifyOnDeliveriesScreenChanged());
        }

        public void NotifyOnReservesScreenChanged()
        {
            providers.ForEach(p => p.NotifyOnReservesScreenChanged());
        }

        public IReadOnlyCollection<ChequeExtensions> OnBillChequePrinting(Guid orderId)
        {
            // SelectMany flattens each provider's extensions into one sequence in provider order,
            // and ToList runs all providers now rather than on each enumeration by the caller.
            // Example: providers yielding two items and zero items give a list of two.
            return providers.SelectMany(p => p.OnBillChequePrinting(orderId)).ToList();
        }

        public IReadOnlyCollection<ChequeExtensions> OnDocumentInvoicePrinting(IDocument document)
        {
            return providers.SelectMany(p => p.OnDocumentInvoicePrinting(document)).ToList();
        }

        public void NotifyPastOrderStorned(StornedPastOrderInfo order)
        {
            providers.ForEach(p => p.NotifyPastOrderStorned(order));
        }

        /// <summary>
        /// Every provider receives the same progress-message callback.
        /// </summary>
        public void OnCafeSessionClosing(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            providers.ForEach(p => p.OnCafeSessionClosing(cashRegister, changeProgressBarMessage));
        }

        public void OnCafeSessionOpening(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            providers.ForEach(p => p.OnCafeSessionOpening(cashRegister, changeProgressBarMessage));
        }

        /// <summary>
        /// Any stops at the first provider reporting true. Each Has… property below follows this
        /// pattern.
        /// </summary>
        public bool HasCashChequePrintingHandlers => providers.Any(p => p.HasCashChequePrintingHandlers);

        public CashRegisterChequeExtensions OnCashChequePrinting(Guid orderId)
        {
            // ToList forces OnCashChequePrinting on every provider, including providers that
            // report no handlers, before the parts are merged.
            List<CashRegisterChequeExtensions> chequeExtensionsList = providers.Select(p => p.OnCashChequePrinting(orderId)).ToList();
            // The combined result's before-cheque part is all providers' before parts in provider
            // order, and the same holds for the after part.
            return new CashRegisterChequeExtensions(
                chequeExtensionsList.SelectMany(x => x.BeforeCheque),
                chequeExtensionsList.SelectMany(x => x.AfterCheque));
        }

        public bool HasNavigatingToPaymentScreenHandlers => providers.Any(p => p.HasNavigatingToPaymentScreenHandlers);

        public bool OnNavigatingToPaymentScreen(IBaseOrderEntity order, IPointOfSale pointOfSale, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage, PaymentScreenContext context)
        {
            // All short-circuits. The first provider returning false ends the walk, so later
            // providers are not called, and the result is false. With no providers the result is
            // true.
            return providers.All(p => p.OnNavigatingToPaymentScreen(order, pointOfSale, token, changeProgressBarMessage, context));
        }

        public bool HasPaymentScreenUpdatedHandlers => providers.Any(p => p.HasPaymentScreenUpdatedHandlers);

        public void OnPaymentScreenUpdated(IBaseOrderEntity order, PaymentScreenUpdatedContext context, Action<string> changeProgressBarMessage)
        {
            providers.ForEach(p => p.OnPaymentScreenUpdated(order, context, changeProgressBarMessage));
        }

        public IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity order, IReadOnlyCollection<Guid> orderItemsId,
            ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // Strings from all providers are concatenated in provider order; an empty list means
            // no provider yielded any.
            return providers.SelectMany(p => p.OnBeforeServiceCheque(order, orderItemsId, token, changeProgressBarMessage)).ToList();
        }

        public bool HasServiceChequePrintedHandlers => providers.Any(p => p.HasServiceChequePrintedHandlers);

        public void OnServiceChequePrinted(IBaseOrderEntity order, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            providers.ForEach(p => p.OnServiceChequePrinted(order, token, changeProgressBarMessage));
        }

        public bool HasBeforeOrderBillHandlers => providers.Any(p => p.HasBeforeOrderBillHandlers);

        public IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity order, IUser user, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            // Same concatenation as OnBeforeServiceCheque; each provider is called once, because
            // ToList materialises the result here.
            return providers.SelectMany(p => p.OnBeforeOrderBill(order, user, token, changeProgressBarMessage)).ToList();
        }

        public bool HasBeforeOrderBillWithOrderIdHandlers => providers.Any(p => p.HasBeforeOrderBillWithOrderIdHandlers);

        public IReadOnlyCollection<string> OnBeforeOrderBillWithOrderId(Guid orderId, IUser user, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            return providers.SelectMany(p => p.OnBeforeOrderBillWithOrderId(orderId, user, token, changeProgressBarMessage)).ToList();
        }

        public void OnOrderSplittedByCashRegisters(IBaseOrderEntity baseOrder, Guid[] splittedOrdersIds, IUser user)
        {
            providers.ForEach(p => p.OnOrderSplittedByCashRegisters(baseOrder, splittedOrdersIds, user));
        }

        public void OnOrderStorned(IBaseOrderEntity order, Guid newOrderId, IUser user)
        {
            providers.ForEach(p => p.OnOrderStorned(order, newOrderId, user));
        }

        public void OnReserveRestored(IReserveEntity reserve, Guid previousOrderId)
        {
            providers.ForEach(p => p.OnReserveRestored(reserve, previousOrderId));
        }

        public void NotifyOrderBillCancelled(IBaseOrderEntity order, IUser user)
        {
            providers.ForEach(p => p.NotifyOrderBillCancelled(order, user));
        }

        public void NotifyConnectionToMainTerminalChanged(bool isConnected)
        {
            providers.ForEach(p => p.NotifyConnectionToMainTerminalChanged(isConnected));
        }

        public bool HasBeforeAddOrderItemsHandlers => providers.Any(p => p.HasBeforeAddOrderItemsHandlers);

        public IReadOnlyCollection<string> OnBeforeAddOrderItems(IBaseOrderEntity order, IReadOnlyCollection<Guid> orderItemIds, IUser user,
            Action<string> changeProgressBarMessage)
        {
            // Results of every provider are gathered, so one provider yielding strings does not
            // stop the others from being called.
            return providers.SelectMany(p => p.OnBeforeAddOrderItems(order, orderItemIds, user, changeProgressBarMessage)).ToList();
        }

        public bool HasBeforeDeleteNonPrintedItemsHandlers => providers.Any(p => p.HasBeforeDeleteNonPrintedItemsHandlers);

        public IReadOnlyCollection<string> OnBeforeDeleteNonPrintedItems(IBaseOrderEntity order, IReadOnlyCollection<Guid> orderItemIds,
            IUser user, Action<string> changeProgressBarMessage)
        {
            return providers
                .SelectMany(p => p.OnBeforeDeleteNonPrintedItems(order, orderItemIds, user, changeProgressBarMessage)).ToList();
        }

        public bool HasBeforeDeletePrintedItemsHandlers => providers.Any(p => p.HasBeforeDeletePrintedItemsHandlers);

        public IReadOnlyCollection<string> OnBeforeDeletePrintedItems(IBaseOrderEntity order, IReadOnlyCollection<Guid> orderItemIds,
            IOrderDeletionMethod deletionMethod, IUser user, Action<string> changeProgressBarMessage)
        {
            return providers
                .SelectMany(p => p.OnBeforeDeletePrintedItems(order, orderItemIds, deletionMethod, user, changeProgressBarMessage)).ToList();
        }

        /// <summary>
        /// Unlike most of its neighbours, this method has no matching Has… property and is always
        /// forwarded to every provider.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeDeleteOrder(IBaseOrderEntity order, IUser user, Action<string> changeProgressBarMessage)
        {
            return providers
                .SelectMany(p => p.OnBeforeDeleteOrder(order, user, changeProgressBarMessage)).ToList();
        }

        public bool HasCardScanningHandlers => providers.Any(p => p.HasCardScanningHandlers);

        public void OnCardScanning()
        {
            providers.ForEach(p => p.OnCardScanning());
        }

        public bool HasCardScanningFailedHandlers => providers.Any(p => p.HasCardScanningFailedHandlers);

        public void OnCardScanningFailed()
        {
            providers.ForEach(p => p.OnCardScanningFailed());
        }

        public bool HasCardScannedHandlers => providers.Any(p => p.HasCardScannedHandlers);

        public bool OnCardScanned(string data, Brarovo.Framework.Common.CardProcessor.ReaderDeviceType deviceType)
        {
            // Any stops at the first provider returning true, so the providers after it are not
            // called with this scan. False means no provider returned true, including when there
            // are none.
            return providers.Any(p => p.OnCardScanned(data, deviceType));
        }

        public bool HasOrderEditBarcodeScannedHandlers => providers.Any(p => p.HasOrderEditBarcodeScannedHandlers);

        public bool OnOrderEditBarcodeScanned(string barcode, IBaseOrder baseOrder, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            // Same first-true rule as OnCardScanned: once one provider returns true, the rest are
            // skipped.
            return providers.Any(p => p.OnOrderEditBarcodeScanned(barcode, baseOrder, token, changeProgressBarMessage));
        }

        public bool HasOrderEditCardSlidedHandlers => providers.Any(p => p.HasOrderEditCardSlidedHandlers);

        public bool OnOrderEditCardSlided(CardInputResult card, IBaseOrder baseOrder, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            // Same first-true rule; the card and order go only as far as the first provider
            // returning true.
            return providers.Any(p => p.OnOrderEditCardSlided(card, baseOrder, token, changeProgressBarMessage));
        }

        public bool HasBeforeDoChequeHandlers => providers.Any(p => p.HasBeforeDoChequeHandlers);

        public IReadOnlyCollection<string> OnBeforeDoCheque(Guid orderId, IReadOnlyCollection<IPaymentItem> paymentItems,
            ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return providers
                .SelectMany(p => p.OnBeforeDoCheque(orderId, paymentItems, token, changeProgressBarMessage)).ToList();
        }

        public bool HasBeforeOrganizationDetailsEditedHandlers => providers.Any(p => p.HasBeforeOrganizationDetailsEditedHandlers);

        public bool OnBeforeOrganizationDetailsEditedHasErrors(IBaseOrderEntity order, Action<string> changeProgressBarMessage)
        {
            // Select is lazy, so Any(x => x) calls providers one by one and stops at the first one
            // returning true. Providers after it are not asked. The result is true when any
            // provider returned true.
            return providers.Select(p => p.OnBeforeOrganizationDetailsEditedHasErrors(order, changeProgressBarMessage)).Any(x => x);
        }

        public void OnCurrentCultureChanged((CultureInfo, CultureInfo) culture)
        {
            // The tuple of two cultures is passed through as one value.
            providers.ForEach(p => p.OnCurrentCultureChanged(culture));
        }

        public bool HasBeforePaymentAddedHandlers => providers.Any(p => p.HasBeforePaymentAddedHandlers);

        public IReadOnlyCollection<string> OnBeforePaymentAdded(IPaymentItem paymentItem, IBaseOrder order,
            Action<string> changeProgressBarMessage)
        {
            return providers.SelectMany(p => p.OnBeforePaymentAdded(paymentItem, order, changeProgressBarMessage)).ToList();
        }

        public bool HasChildOrderCreatedHandlers => providers.Any(p => p.HasChildOrderCreatedHandlers);

        public IReadOnlyCollection<string> OnChildOrderCreated(Guid parentOrderId, Guid childOrderId, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            // Each provider is called with the same parent and child ids, and their strings are
            // concatenated.
            return providers.SelectMany(p => p.OnChildOrderCreated(parentOrderId, childOrderId, token, changeProgressBarMessage)).ToList();
        }

        public void OnBeforeCustomDataClear(DateTime threshold, IReadOnlyCollection<int> moduleIds)
        {
            providers.ForEach(p => p.OnBeforeCustomDataClear(threshold, moduleIds));
        }

        public bool HasBillChequePosResolvingHandlers => providers.Any(p => p.HasBillChequePosResolvingHandlers);

        /// <summary>
        /// Resolvers registered directly on the wrapper rather than through a provider. Each
        /// registration is keyed by a fresh Guid, so the same delegate registered twice gets two
        /// entries, and each disposal removes only its own entry. The concurrent dictionary allows
        /// registration and removal while OnBillChequePosResolving reads its Values.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, Func<IBaseOrderEntity, bool, Guid?>> billChequeTaskResolvers = new ConcurrentDictionary<Guid, Func<IBaseOrderEntity, bool, Guid?>>();

        public IDisposable RegisterBillChequeTaskResolver(Func<IBaseOrderEntity, bool, Guid?> billChequeTaskResolver)
        {
            // A new key per call keeps TryAdd from meeting an existing key.
            var key = Guid.NewGuid();
            billChequeTaskResolvers.TryAdd(key, billChequeTaskResolver);

            // Disposing the returned object removes this registration. TryRemove returns false
            // rather than throwing if the key is already gone.
            return Disposable.Create(() =>
            {
                billChequeTaskResolvers.TryRemove(key, out _);
            });
        }

        public IReadOnlyCollection<IPointOfSale> OnBillChequePosResolving(IBaseOrderEntity order, bool isStorno)
        {
            // Shortcut: when no provider reports handlers and no resolver is registered, an empty
            // array is returned and no provider is called. If either side has something, every
            // provider is called below.
            if (!HasBillChequePosResolvingHandlers && billChequeTaskResolvers.IsEmpty)
            {
                return Array.Empty<IPointOfSale>();
            }

            // Provider results come first. ToList gives a mutable list that resolver results are
            // appended to.
            var result = providers.SelectMany(p => p.OnBillChequePosResolving(order, isStorno)).ToList();

            // Values is a snapshot taken when the loop starts, so resolvers registered or disposed
            // meanwhile do not affect this pass. The order among resolvers is not defined.
            foreach (var resolver in billChequeTaskResolvers.Values)
            {
                // Each resolver gets its own try block, so a resolver that throws is logged and
                // the remaining resolvers still run.
                try
                {
                    var posId = resolver(order, isStorno);
                    // A resolver returning null adds nothing to the result.
                    if (posId == null)
                    {
                        continue;
                    }

                    // The id is looked up among the server entities. When no point of sale is
                    // found the id is skipped, so the list holds only found entities. Duplicates
                    // are kept: if a provider and a resolver name the same point of sale, it
                    // appears twice.
                    var pos = ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(posId.Value);
                    if (pos != null)
                    {
                        result.Add(pos);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged under the ApiExtensionsService logger and not
                    // rethrown, so the caller still gets the partial list.
                    LogFactory.Instance.GetLogger<ApiExtensionsService>().Error(ex);
                }
            }

            return result;
        }

        public bool HasBeforeProceedOrderPaymentHandlers => providers.Any(p => p.HasBeforeProceedOrderPaymentHandlers);

        public bool OnBeforeProceedOrderPaymentHasErrors(Guid baseOrderId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // Same lazy any-true check as OnBeforeOrganizationDetailsEditedHasErrors. Providers
            // after the first one returning true are not called.
            return providers.Select(p => p.OnBeforeProceedOrderPaymentHasErrors(baseOrderId, token, changeProgressBarMessage)).Any(x => x);
        }

        public bool HasGetEInvoiceNumberHandlers => providers.Any(p => p.HasGetEInvoiceNumberHandlers);
        /// <summary>
        /// Counted through reflection by HasExactlyOneSubscription over the named field, not
        /// through the Has… property.
        /// </summary>
        public bool HasExactlyOneGetEInvoiceNumberHandler => HasExactlyOneSubscription("getEInvoiceNumberSubscriptions");

        public IReadOnlyCollection<GetEInvoiceNumberResult> OnGetEInvoiceNumber(Guid orderId, Action<string> changeProgressBarMessage)
        {
            // One entry for each result a provider yields, kept in provider order.
            return providers.SelectMany(p => p.OnGetEInvoiceNumber(orderId, changeProgressBarMessage)).ToList();
        }

        public bool HasConfirmEInvoiceNumberProcessedHandlers => providers.Any(p => p.HasConfirmEInvoiceNumberProcessedHandlers);
        /// <summary>
        /// Same reflective count as the line above, over a different field name.
        /// </summary>
        public bool HasExactlyOneConfirmEInvoiceNumberProcessedHandler => HasExactlyOneSubscription("confirmEInvoiceNumberProcessedSubscriptions");
        public bool OnConfirmEInvoiceNumberProcessed(Guid orderId, bool isEInvoiceNumberSuccessfullyProcessed)
        {
            // First-true rule: providers after the first one returning true are not called.
            return providers.Any(p => p.OnConfirmEInvoiceNumberProcessed(orderId, isEInvoiceNumberSuccessfullyProcessed));
        }

        /// <summary>
        /// Sums the Count of a named non-public instance field across providers and returns true
        /// only when the total is exactly one. A provider is counted only if it reports both
        /// e-invoice-number handlers and confirm handlers, whatever field name is asked for.
        /// Example: provider A with both flags true and Count 1, and provider B with its confirm
        /// flag false, total 1, so the result is true. If B also had both flags true and Count 1,
        /// the total would be 2 and the result false.
        /// </summary>
        private bool HasExactlyOneSubscription(string subscriptionName) {
            int validSubscriptionsCount = 0;

            foreach (INotificationsProvider provider in providers)
            {
                if (provider.HasGetEInvoiceNumberHandlers && provider.HasConfirmEInvoiceNumberProcessedHandlers)
                {
                    // The field is looked up on the provider's runtime type. A type with no such
                    // non-public instance field adds nothing. Private fields declared on a base
                    // type are not returned by this lookup.
                    FieldInfo getEInvoicenSubscriptionsFi = provider.GetType().GetField(subscriptionName, BindingFlags.Instance | BindingFlags.NonPublic);
                    if (getEInvoicenSubscriptionsFi != null)
                    {
                        object getEInvoicenSubscriptions = getEInvoicenSubscriptionsFi.GetValue(provider);
                        // Count is read by name from whatever object the field holds. If that
                        // object's type has no public Count property, it adds nothing.
                        PropertyInfo countPi = getEInvoicenSubscriptions.GetType().GetProperty("Count");
                        if (countPi != null)
                        {
                            // The Count value is cast directly to int before it is added.
                            validSubscriptionsCount += (int)countPi.GetValue(getEInvoicenSubscriptions);
                        }
                    }
                }
            }

            // A total of zero or more than one gives false.
            return validSubscriptionsCount == 1;
        }

        public bool HasPartialOrderItemsRemovalTypeSelectedHandlers => providers.Any(p => p.HasPartialOrderItemsRemovalTypeSelectedHandlers);

        public IReadOnlyCollection<string> OnPartialOrderItemsRemovalTypeSelected(Guid orderId, IReadOnlyCollection<(Guid orderItemId, decimal returnAmount)> returnOrderItemIdsWithAmounts, Guid removalTypeId)
        {
            // Each provider receives the same item/amount pairs, and their strings are
            // concatenated in provider order.
            return providers.SelectMany(p =>
                p.OnPartialOrderItemsRemovalTypeSelected(orderId, returnOrderItemIdsWithAmounts, removalTypeId)).ToList();
        }

        public bool HasRemovalTypeSelectedHandlers => providers.Any(p => p.HasRemovalTypeSelectedHandlers);

        public IReadOnlyCollection<string> OnRemovalTypeSelected(Guid orderId, Guid removalTypeId)
        {
            // Same concatenation pattern with only the order id and removal type.
            return providers.SelectMany(p =>
                p.OnRemovalTypeSelected(orderId, removalTypeId)).ToList();
        }

        public bool HasBeforeDeliverySendHandlers => providers.Any(p => p.HasBeforeDeliverySendHandlers);

        public IReadOnlyCollection<string> OnBeforeDeliverySend(IDeliveryOrderEntity order, Action<string> changeProgressBarMessage)
        {
            // Strings from all providers are concatenated. An empty list means none was returned,
            // including when there are no providers.
            return providers
                .SelectMany(p => p.OnBeforeDeliverySend(order, changeProgressBarMessage)).ToList();
        }
    }
}
