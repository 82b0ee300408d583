#if RMS
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Api;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.Ipc;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;

#endif

#if RMS
namespace IxteMex.Api.V9Preview6
{
    internal sealed partial class NotificationsProvider: INotificationsProvider
    {
        internal IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<(IOrder order, IUser user, IOperationService operationService, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeOrderBillSubscriptions, handler, plugin);
        }

        public bool HasBeforeOrderBillHandlers => beforeOrderBillSubscriptions.Count > 0;

        // Printing

        internal IDisposable SubscribeOnBillChequePrinting(IRemotableFunc<Guid, ChequeExtensions> handler, IPluginHost plugin)
        {
            return Subscribe(billChequePrintingSubscriptions, handler, plugin);
        }

        public bool HasBillChequePrintingHandlers => billChequePrintingSubscriptions.Count > 0;

        internal IDisposable SubscribeOnCashChequePrinting(IRemotableFunc<Guid, ShortenedChequeExtensions> handler, IPluginHost plugin)
        {
            return Subscribe(cashChequePrintingSubscriptions, handler, plugin);
        }

        public bool HasCashChequePrintingHandlers => cashChequePrintingSubscriptions.Count > 0;

        internal IDisposable SubscribeOnDocumentInvoicePrinting(IRemotableFunc<IDocument, ChequeExtensions> handler, IPluginHost plugin)
        {
            return Subscribe(documentInvoicePrintingSubscriptions, handler, plugin);
        }

        public bool HasDocumentInvoicePrintingHandlers => documentInvoicePrintingSubscriptions.Count > 0;

        // Orders

        internal IDisposable SubscribeOnOrderStorned(IRemotableAction<(IOrder order, Guid operationService, IUser user)> handler, IPluginHost plugin)
        {
            return Subscribe(orderStornedSubscriptions, handler, plugin);
        }

        public bool HasOrderStornedHandlers => orderStornedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnReserveRestored(IRemotableAction<(IReserve reserve, Guid operationServiceId)> handler,
            IPluginHost plugin)
        {
            return Subscribe(reserveRestoredSubscriptions, handler, plugin);
        }

        public bool HasReserveRestoredHandlers => reserveRestoredSubscriptions.Count > 0;

        internal IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<(IOrder order, Guid[] cashRegisterIdentities, IUser user)> handler,
            IPluginHost plugin)
        {
            return Subscribe(orderSplittedByCashRegistersSubscriptions, handler, plugin);
        }

        public bool HasOrderSplittedByCashRegistersHandlers => orderSplittedByCashRegistersSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeAddOrderItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItemsToBeAdded, IReadOnlyCollection<IOrderCompoundItemComponent> compoundItemComponentsToBeAdded, IReadOnlyCollection<IOrderModifierItem> modifiersToBeAdded, IUser user, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeAddOrderItemsSubscriptions, handler, plugin);
        }

        public bool HasBeforeAddOrderItemsHandlers => beforeAddOrderItemsSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDeletePrintedItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItemsToBeDeleted, IReadOnlyCollection<IOrderModifierItem> modifiersToBeDeleted, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDeletePrintedItemsSubscriptions, handler, plugin);
        }

        public bool HasBeforeDeletePrintedItemsHandlers => beforeDeletePrintedItemsSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItemsToBeDeleted, IReadOnlyCollection<IOrderModifierItem> modifiersToBeDeleted, IUser user, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDeleteNonPrintedItemsSubscriptions, handler, plugin);
        }

        public bool HasBeforeDeleteNonPrintedItemsHandlers => beforeDeleteNonPrintedItemsSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<(IOrder order, IUser user, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDeleteOrderSubscriptions, handler, plugin);
        }

        public bool HasBeforeDeleteOrderHandlers => beforeDeleteOrderSubscriptions.Count > 0;

        internal IDisposable SubscribeOnOrderEditBarcodeScanned(IRemotableFunc<(string, IOrder, IOperationService, IViewManager), bool> handler,
            IPluginHost plugin)
        {
            return Subscribe(orderEditBarcodeScannedSubscriptions, handler, plugin);
        }

        public bool HasOrderEditBarcodeScannedHandlers => orderEditBarcodeScannedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnOrderEditCardSlided(IRemotableFunc<(CardInputDialogResult,IOrder,IOperationService,IViewManager),bool> handler, IPluginHost plugin)
        {
            return Subscribe(orderEditCardSlidedSubscriptions, handler, plugin);
        }

        public bool HasOrderEditCardSlidedHandlers => orderEditCardSlidedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBillChequePosResolving(IRemotableFunc<(IOrder order, bool isForControl), IPointOfSale> handler, IPluginHost plugin)
        {
            return Subscribe(billChequePosResolvingSubscriptions, handler, plugin);
        }

        public bool HasBillChequePosResolvingHandlers => billChequePosResolvingSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDoCheque(
            IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDoChequeSubscriptions, handler, plugin);
        }

        public bool HasBeforeDoChequeHandlers => beforeDoChequeSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeOrganizationDetailsEdited(
            IRemotableAction<(IOrder order, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeOrganizationDetailsEditedSubscriptions, handler, plugin);
        }

        public bool HasBeforeOrganizationDetailsEditedHandlers => beforeOrganizationDetailsEditedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnCurrentCultureChanged(
            IRemotableAction<(CultureInfo oldCultureInfo, CultureInfo newCultureInfo)> handler,
            IPluginHost plugin)
        {
            return Subscribe(currentCultureChangedSubscriptions, handler, plugin);
        }

        public bool HasCurrentCultureChangedHandlers => currentCultureChangedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforePaymentAdded(
            IRemotableAction<(IPaymentItem addedPayment, IOrder order, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforePaymentAddedSubscriptions, handler, plugin);
        }

        public bool HasBeforePaymentAddedHandlers => beforePaymentAddedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnChildOrderCreated(IRemotableAction<(IOrder rootOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(childOrderCreatedSubscriptions, handler, plugin);
        }

        public bool HasChildOrderCreatedHandlers => childOrderCreatedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler, IPluginHost plugin)
        {
            return Subscribe(beforeCustomDataClearSubscriptions, handler, plugin);
        }

        public bool HasBeforeCustomDataClearHandlers => beforeCustomDataClearSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeProceedOrderPayment(
            IRemotableAction<(IOrder order, IViewManager viewManager, IOperationService operationService)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeProceedOrderPaymentSubscriptions, handler, plugin);
        }

        public bool HasBeforeProceedOrderPaymentHandlers => beforeProceedOrderPaymentSubscriptions.Count > 0;

        internal IDisposable SubscribeOnGetEInvoiceNumber(
            IRemotableFunc<(Guid chequeId, IViewManager viewManager), GetEInvoiceNumberResult> handler,
            IPluginHost plugin)
        {
            return Subscribe(getEInvoiceNumberSubscriptions, handler, plugin);
        }

        public bool HasGetEInvoiceNumberHandlers => getEInvoiceNumberSubscriptions.Count > 0;

        internal IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(
            IRemotableFunc<(Guid chequeId, bool success), bool> handler,
            IPluginHost plugin)
        {
            return Subscribe(confirmEInvoiceNumberProcessedSubscriptions, handler, plugin);
        }

        public bool HasConfirmEInvoiceNumberProcessedHandlers => confirmEInvoiceNumberProcessedSubscriptions.Count > 0;

        public NotificationsProvider()
        {
            screenChanged = new Subject<IScreen>();
            orderBillCancelled = new Subject<(IOrder, IUser)>();
            connectionToMainTerminalChanged = new Subject<bool>();
            pastOrderStorned = new Subject<StornedPastOrderInfo>();
            cafeSessionOpeningSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>>();
            cafeSessionClosingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>>();
            navigatingToPaymentScreenSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>>>();
            paymentScreenUpdatedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentScreenUpdatedContext, IViewManager)>>>();
            beforeServiceChequeSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)>>>();
            serviceChequePrintedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IOperationService, IViewManager)>>>();
            beforeOrderBillSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IUser, IOperationService, IViewManager)>>>();
            billChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ChequeExtensions>>>();
            cashChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ShortenedChequeExtensions>>>();
            documentInvoicePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDocument, ChequeExtensions>>>();
            orderStornedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, Guid, IUser)>>>();
            reserveRestoredSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReserve, Guid)>>>();
            orderSplittedByCashRegistersSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, Guid[], IUser)>>>();
            beforeAddOrderItemsSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)>>>();
            beforeDeletePrintedItemsSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)>>>();
            beforeDeleteNonPrintedItemsSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)>>>();
            beforeDeleteOrderSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IUser, IViewManager)>>>();
            orderEditBarcodeScannedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(string, IOrder, IOperationService, IViewManager), bool>>>();
            orderEditCardSlidedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(CardInputDialogResult, IOrder, IOperationService, IViewManager), bool>>>();
            billChequePosResolvingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IOrder, bool), IPointOfSale>>>();
            beforeDoChequeSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager)>>>();
            beforeOrganizationDetailsEditedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IViewManager)>>>();
            currentCultureChangedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(CultureInfo, CultureInfo)>>>();
            beforePaymentAddedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentItem, IOrder, IViewManager)>>>();
            childOrderCreatedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IOrder, IOperationService, IViewManager)>>>();
            beforeCustomDataClearSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>>>();
            beforeProceedOrderPaymentSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IViewManager, IOperationService)>>>();
            getEInvoiceNumberSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid, IViewManager), GetEInvoiceNumberResult>>>();
            confirmEInvoiceNumberProcessedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid, bool), bool>>>();
        }
    }
}
#endif
