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
        INotification<(IOrder Order, Guid StornReason, IUser User)> OrderStorned { get; }
        INotification<(IReserve Reserve, Guid CancelReason)> ReserveRestored { get; }
        INotification<(IOrder Order, Guid[] ChequeOwnerIds, IUser User)> OrderSplittedByCashRegisters { get; }
        INotification<(IOrder Order, IReadOnlyCollection<IOrderRootItem> RootItems, IReadOnlyCollection<IOrderCompoundItemComponent> ComponentItems, IReadOnlyCollection<IOrderModifierItem> ModifierItems, IUser User, IViewManager ViewManager)> BeforeAddOrderItems { get; }
        INotification<(IOrder Order, IReadOnlyCollection<IOrderRootItem> RootItems, IReadOnlyCollection<IOrderModifierItem> ModifierItems, IDeletionMethod DeletionMethod, IUser User, IViewManager ViewManager)> BeforeDeletePrintedItems { get; }
        INotification<(IOrder Order, IReadOnlyCollection<IOrderRootItem> RootItems, IReadOnlyCollection<IOrderModifierItem> ModifierItems, IUser User, IViewManager ViewManager)> BeforeDeleteNonPrintedItems { get; }
        INotification<(IOrder Order, IUser User, IViewManager ViewManager)> BeforeDeleteOrder { get; }
        INotification<(string BarcodeRawValue, IOrder Order, IOperationService OperationService, IViewManager ViewManager), bool> OrderEditBarcodeScanned { get; }
        INotification<(CardInputDialogResult Card, IOrder Order, IOperationService OperationService, IViewManager ViewManager), bool> OrderEditCardSlided { get; }
        INotification<(IOrder Order, bool IsPayment), IPointOfSale> BillChequePosResolving { get; }
        INotification<(IOrder Order, IReadOnlyCollection<IPaymentItem> Payments, IOperationService OperationService, IViewManager ViewManager)> BeforeDoCheque { get; }
        INotification<(IOrder Order, IViewManager ViewManager)> BeforeOrganizationDetailsEdited { get; }
        INotification<(CultureInfo OldCulture, CultureInfo NewCulture)> CurrentCultureChanged { get; }
        INotification<(IPaymentItem Payment, IOrder Order, IViewManager ViewManager)> BeforePaymentAdded { get; }
        INotification<(IReceiptPrinter, IViewManager)> CafeSessionOpening { get; }
        INotification<(IReceiptPrinter, IViewManager)> CafeSessionClosing { get; }
        INotification<(             IOrder order,                 IPointOfSale pos,                 IOperationService service,                 IViewManager viewManager,                 INavigatingToPaymentScreenOperationContext args             )> NavigatingToPaymentScreen { get; }
        INotification<(IPaymentScreenUpdatedContext args, IViewManager viewManager)> PaymentScreenUpdated { get; }
        INotification<(IOrder order, IReadOnlyCollection<IOrderCookingItem> markedCookingItems, IOperationService service, IViewManager viewManager)> BeforeServiceCheque { get; }
        INotification<(IOrder order, IOperationService service, IViewManager viewManager)> ServiceChequePrinted { get; }
        INotification<(IOrder order, IUser user, IOperationService service, IViewManager viewManager)> BeforeOrderBill { get; }
        INotification<Guid, ChequeExtensions> BillChequePrinting { get; }
        INotification<Guid, ShortenedChequeExtensions> CashChequePrinting { get; }
        INotification<IDocument, ChequeExtensions> DocumentInvoicePrinting { get; }
        INotification<(IOrder childOrder, IOrder parentOrder, IOperationService operationService, UI.IViewManager viewManager)> ChildOrderCreated { get; }
        INotification<IDictionary<string, string>, IReadOnlyCollection<string>> BeforeCustomDataClear { get; }
        INotification<(Guid Id, bool Result), bool> ConfirmEInvoiceNumberProcessed { get; }
        INotification<(Guid OrderId, IReadOnlyCollection<(Guid ItemId, decimal Amount)> ItemsAmounts, Guid RemovalTypeId)> PartialOrderItemsRemovalTypeSelected { get; }
        INotification<(Guid ItemId, Guid RemovalTypeId)> RemovalTypeSelected { get; }
        INotification<(IOrder order, IViewManager viewManager, IOperationService operationService)> BeforeProceedOrderPayment { get; }
        INotification<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult> GetEInvoiceNumber { get; }
    }
}
