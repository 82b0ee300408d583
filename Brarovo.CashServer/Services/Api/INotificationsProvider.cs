/*
 * Declares the one interface through which the cash server tells plugin handlers about events and
 * asks them for results. Screen-change members return nothing and carry only the entities that
 * screen shows. The other members notify, return a bool, or return collections such as strings,
 * cheque extensions, points of sale and e-invoice results. Most On... members have a bool
 * Has...Handlers property for the same event, so a caller can check for handlers before it builds
 * arguments or shows a progress bar. Members that take Action<string> changeProgressBarMessage
 * give the handler side a callback for setting the progress-bar text.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services.Api
{
    // ReSharper disable once InconsistentNaming
    public interface INotificationsProvider
    {
        /// <summary>
        /// The screen notifications differ only in payload: list screens pass nothing, order
        /// screens pass the order, delivery and reserve screens also pass the customer, and cafe
        /// session screens pass the cash register.
        /// </summary>
        void NotifyOnUnknownScreenChanged();
        void NotifyOnAdditionalOperationsScreenChanged();
        void NotifyOnOrderEditScreenChanged(ICommonOrderEntity order);
        void NotifyOnClosedOrderScreenChanged(ICommonOrderEntity order);
        void NotifyOnDeliveryOrderEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer);
        void NotifyOnDeliveryClientEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer);
        void NotifyOnUnmodifiableDeliveryOrderScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer);
        void NotifyOnReserveEditScreenChanged(IReserveEntity reserve, ICustomerEntity customer);
        void NotifyOnOrderPayScreenChanged(IBaseOrderEntity order, PaymentSplitMode paymentSplitMode);
        void NotifyOnOpenCafeSessionScreenChanged(ICashRegister cashRegister);
        void NotifyOnCloseCafeSessionScreenChanged(ICashRegister cashRegister);
        void NotifyOnLockScreenChanged();
        void NotifyOnOpenOrdersScreenChanged();
        void NotifyOnClosedOrdersScreenChanged();
        void NotifyOnPreliminaryOrdersScreenChanged();
        void NotifyOnDocumentsScreenChanged();
        void NotifyOnSectionSchemaScreenChanged();
        void NotifyOnOrdersByTablesScreenChanged();
        void NotifyOnOrdersByWaiterScreenChanged();
        void NotifyOnTabsByWaiterScreenChanged();
        void NotifyOnDeliveriesScreenChanged();
        void NotifyOnReservesScreenChanged();
        /// <summary>
        /// There are two before-bill hooks. This one receives the order entity, and the WithOrderId
        /// variant below receives only the order Guid. Each has its own Has property, so each must
        /// be checked on its own.
        /// </summary>
        bool HasBeforeOrderBillHandlers { get; }
        IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity order, IUser user, ILockedObjectsToken token, Action<string> changeProgressBarMessage);
        bool HasBeforeOrderBillWithOrderIdHandlers { get; }
        IReadOnlyCollection<string> OnBeforeOrderBillWithOrderId(Guid orderId, IUser user, ILockedObjectsToken token, Action<string> changeProgressBarMessage);
        /// <summary>
        /// Both printing hooks return collections of ChequeExtensions. The bill cheque is looked up
        /// by order id and the invoice by IDocument.
        /// </summary>
        IReadOnlyCollection<ChequeExtensions> OnBillChequePrinting(Guid orderId);
        IReadOnlyCollection<ChequeExtensions> OnDocumentInvoicePrinting(IDocument document);
        void NotifyOrderBillCancelled(IBaseOrderEntity order, IUser user);
        void NotifyConnectionToMainTerminalChanged(bool isConnected);
        void NotifyPastOrderStorned(StornedPastOrderInfo order);
        void OnReserveRestored(IReserveEntity reserve, Guid previousOrderId);
        void OnCafeSessionClosing(ICashRegister cashRegister, Action<string> changeProgressBarMessage);
        void OnCafeSessionOpening(ICashRegister cashRegister, Action<string> changeProgressBarMessage);
        bool HasCashChequePrintingHandlers { get; }
        /// <summary>
        /// The cash cheque hook returns a single CashRegisterChequeExtensions value instead of a
        /// collection.
        /// </summary>
        CashRegisterChequeExtensions OnCashChequePrinting(Guid orderId);
        bool HasNavigatingToPaymentScreenHandlers { get; }
        /// <summary>
        /// Returns one bool for the whole call and takes a PaymentScreenContext along with the
        /// order, point of sale and lock token.
        /// </summary>
        bool OnNavigatingToPaymentScreen(
            IBaseOrderEntity order,
            IPointOfSale pointOfSale,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage,
            PaymentScreenContext context);
        void OnPaymentScreenUpdated(IBaseOrderEntity baseOrder, PaymentScreenUpdatedContext context, Action<string> changeProgressBarMessage);
        bool HasPaymentScreenUpdatedHandlers { get; }
        IReadOnlyCollection<string> OnBeforeServiceCheque(
            IBaseOrderEntity order,
            IReadOnlyCollection<Guid> orderItemsId,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage);
        bool HasServiceChequePrintedHandlers { get; }
        void OnServiceChequePrinted(IBaseOrderEntity order, ILockedObjectsToken token, Action<string> changeProgressBarMessage);
        /// <summary>
        /// Both notifications pass the ids of the orders that result: an array for a split by cash
        /// registers, and one Guid for a storno.
        /// </summary>
        void OnOrderSplittedByCashRegisters(IBaseOrderEntity baseOrder, Guid[] newOrderIds, IUser user);
        void OnOrderStorned(IBaseOrderEntity order, Guid newOrderId, IUser user);
        bool HasBeforeAddOrderItemsHandlers { get; }
        IReadOnlyCollection<string> OnBeforeAddOrderItems(IBaseOrderEntity order, IReadOnlyCollection<Guid> orderItemId, IUser user, Action<string> changeProgressBarMessage);
        bool HasBeforeDeleteNonPrintedItemsHandlers { get; }
        IReadOnlyCollection<string> OnBeforeDeleteNonPrintedItems(IBaseOrderEntity order, IReadOnlyCollection<Guid> orderItemId, IUser user, Action<string> changeProgressBarMessage);
        bool HasBeforeDeletePrintedItemsHandlers { get; }
        /// <summary>
        /// Of the three item hooks, only the printed-items one takes an IOrderDeletionMethod.
        /// </summary>
        IReadOnlyCollection<string> OnBeforeDeletePrintedItems(IBaseOrderEntity order, IReadOnlyCollection<Guid> orderItemIds, IOrderDeletionMethod deletionMethod, IUser user, Action<string> changeProgressBarMessage);
        IReadOnlyCollection<string> OnBeforeDeleteOrder(IBaseOrderEntity order, IUser user, Action<string> changeProgressBarMessage);
        /// <summary>
        /// The three card hooks are named for the stages of a card scan. Only OnCardScanned
        /// receives data, the read string and the ReaderDeviceType, and only it returns a value.
        /// </summary>
        bool HasCardScanningHandlers { get; }
        void OnCardScanning();
        bool HasCardScanningFailedHandlers { get; }
        void OnCardScanningFailed();
        bool HasCardScannedHandlers { get; }
        bool OnCardScanned(string data, ReaderDeviceType deviceType);
        bool HasOrderEditBarcodeScannedHandlers { get; }
        /// <summary>
        /// The order-edit barcode and card-slide hooks take IBaseOrder instead of IBaseOrderEntity,
        /// plus the lock token, and each returns one bool.
        /// </summary>
        bool OnOrderEditBarcodeScanned(string barcode, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage);
        bool HasOrderEditCardSlidedHandlers { get; }
        bool OnOrderEditCardSlided(CardInputResult card, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage);
        bool HasBillChequePosResolvingHandlers { get; }
        /// <summary>
        /// The isStorno flag tells handlers whether the points of sale are being resolved for a
        /// storno bill.
        /// </summary>
        IReadOnlyCollection<IPointOfSale> OnBillChequePosResolving(IBaseOrderEntity order, bool isStorno);
        bool HasBeforeDoChequeHandlers { get; }
        IReadOnlyCollection<string> OnBeforeDoCheque(Guid orderId, IReadOnlyCollection<IPaymentItem> paymentItems, ILockedObjectsToken token, Action<string> changeProgressBarMessage);
        bool HasBeforeOrganizationDetailsEditedHandlers { get; }
        /// <summary>
        /// The returned bool is named for errors, so true reports that errors exist.
        /// </summary>
        bool OnBeforeOrganizationDetailsEditedHasErrors(IBaseOrderEntity baseOrder, Action<string> changeProgressBarMessage);
        /// <summary>
        /// The culture arrives as one tuple holding both CultureInfo values, the current culture
        /// and the UI culture.
        /// </summary>
        void OnCurrentCultureChanged((System.Globalization.CultureInfo currentCulture, System.Globalization.CultureInfo currentUICulture) culture);
        bool HasBeforePaymentAddedHandlers { get; }
        IReadOnlyCollection<string> OnBeforePaymentAdded(IPaymentItem paymentItem, IBaseOrder order, Action<string> changeProgressBarMessage);
        IReadOnlyCollection<string> OnChildOrderCreated(Guid parentOrderId, Guid childOrderId, ILockedObjectsToken token, Action<string> changeProgressBarMessage);
        bool HasChildOrderCreatedHandlers { get; }
        /// <summary>
        /// Passes a DateTime threshold and a collection of int module ids, and gets nothing back.
        /// </summary>
        void OnBeforeCustomDataClear(DateTime threshold, IReadOnlyCollection<int> moduleIds);
        bool HasBeforeProceedOrderPaymentHandlers { get; }
        bool OnBeforeProceedOrderPaymentHasErrors(
            Guid baseOrderId,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage);
        /// <summary>
        /// The e-invoice events each have two properties. Has... is true for any handler, and
        /// HasExactlyOne... lets a caller tell one handler from several.
        /// </summary>
        bool HasGetEInvoiceNumberHandlers { get; }
        bool HasExactlyOneGetEInvoiceNumberHandler { get; }
        IReadOnlyCollection<GetEInvoiceNumberResult> OnGetEInvoiceNumber(
            Guid orderId,
            Action<string> changeProgressBarMessage);
        bool HasConfirmEInvoiceNumberProcessedHandlers { get; }
        bool HasExactlyOneConfirmEInvoiceNumberProcessedHandler { get; }
        bool OnConfirmEInvoiceNumberProcessed(
            Guid orderId,
            bool isEInvoiceNumberSuccessfullyProcessed);

        bool HasPartialOrderItemsRemovalTypeSelectedHandlers { get; }
        /// <summary>
        /// Each tuple pairs an order item id with the decimal amount returned for it. The
        /// whole-removal variant below takes only the order id and the removal type id.
        /// </summary>
        IReadOnlyCollection<string> OnPartialOrderItemsRemovalTypeSelected(
            Guid orderId,
            IReadOnlyCollection<(Guid orderItemId, decimal returnAmount)> returnOrderItemIdsWithAmounts,
            Guid removalTypeId);

        bool HasRemovalTypeSelectedHandlers { get; }
        IReadOnlyCollection<string> OnRemovalTypeSelected(
            Guid orderId,
            Guid removalTypeId);

        bool HasBeforeDeliverySendHandlers { get; }
        /// <summary>
        /// The delivery send hook takes the delivery order entity and, like the other before-hooks,
        /// returns a collection of strings.
        /// </summary>
        IReadOnlyCollection<string> OnBeforeDeliverySend(IDeliveryOrderEntity order, Action<string> changeProgressBarMessage);
    }
}
