using System;
using System.Collections.Generic;
using System.Globalization;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;

namespace IxteMex.Api
{
    public interface INotificationService
    {
        INotification<(IOrder, Guid, IUser)> OrderStorned { get; }
        INotification<(IReserve, Guid)> ReserveRestored { get; }
        INotification<(IOrder, Guid[], IUser)> OrderSplittedByCashRegisters { get; }
        INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)> BeforeAddOrderItems { get; }
        INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)> BeforeDeletePrintedItems { get; }
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> menuItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> BeforeDeleteNonPrintedItems { get; }
        INotification<(IOrder order, IUser user, IViewManager viewManager)> BeforeDeleteOrder { get; }
        INotification<(string scannedBarcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditBarcodeScanned { get; }
        INotification<(CardInputDialogResult cardCode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditCardSlided { get; }
        INotification<(IOrder order, bool isRefInvoice), IPointOfSale> BillChequePosResolving { get; }
        INotification<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)> BeforeDoCheque { get; }
        INotification<(IOrder order, IViewManager viewManager)> BeforeOrganizationDetailsEdited { get; }
        INotification<(CultureInfo oldCulture, CultureInfo newCulture)> CurrentCultureChanged { get; }
        INotification<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> BeforePaymentAdded { get; }
        INotification<(IReceiptPrinter, IViewManager)> CafeSessionOpening { get; }
        INotification<(IReceiptPrinter, IViewManager)> CafeSessionClosing { get; }
        INotification<(IOrder order, IPointOfSale pointOfSale, IOperationService operationService, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)> NavigatingToPaymentScreen { get; }
        INotification<(IPaymentScreenUpdatedContext, IViewManager)> PaymentScreenUpdated { get; }
        INotification<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)> BeforeServiceCheque { get; }
        INotification<(IOrder, IOperationService, IViewManager)> ServiceChequePrinted { get; }
        INotification<(IOrder, IUser, IOperationService, IViewManager)> BeforeOrderBill { get; }
        INotification<Guid, ChequeExtensions> BillChequePrinting { get; }
        INotification<Guid, ShortenedChequeExtensions> CashChequePrinting { get; }
        INotification<IDocument, ChequeExtensions> DocumentInvoicePrinting { get; }
        INotification<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)> ChildOrderCreated { get; }
        INotification<IDictionary<string, string>, IReadOnlyCollection<string>> BeforeCustomDataClear { get; }
        INotification<(Guid Id, bool Result), bool> ConfirmEInvoiceNumberProcessed { get; }
        INotification<(Guid OrderId, IReadOnlyCollection<(Guid ItemId, decimal Amount)> ItemsAmounts, Guid RemovalTypeId)> PartialOrderItemsRemovalTypeSelected { get; }
        INotification<(Guid ItemId, Guid RemovalTypeId)> RemovalTypeSelected { get; }
        INotification<(IOrder order, IViewManager viewManager, IOperationService operationService)> BeforeProceedOrderPayment { get; }
        INotification<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult> GetEInvoiceNumber { get; }
    }
}
