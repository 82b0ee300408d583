using System;
using System.Collections.Generic;
using System.Globalization;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;

namespace IxteMex.Api
{
    public interface INotificationService
    {
        INotification<IDictionary<string, string>, IReadOnlyCollection<string>> BeforeCustomDataClear { get; }
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderRootItems, IReadOnlyCollection<IOrderModifierItem> orderModifierItems, IUser removedBy, IViewManager viewManager)> BeforeDeleteNonPrintedItems { get; }
        INotification<(IOrder order, IUser removedBy, IViewManager viewManager)> BeforeDeleteOrder { get; }
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager>> BeforeDeletePrintedItems { get; }
        INotification<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)> BeforeDoCheque { get; }
        INotification<ValueTuple<IOrder, IUser, IOperationService, IViewManager>> BeforeOrderBill { get; }
        INotification<(IOrder order, IViewManager viewManager)> BeforeOrganizationDetailsEdited { get; }
        INotification<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> BeforePaymentAdded { get; }
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager>> BeforeServiceCheque { get; }
        INotification<(IOrder order, bool canDeferChequeCreation), IPointOfSale> BillChequePosResolving { get; }
        INotification<Guid, BillCheque> BillChequePrinting { get; }
        INotification<ValueTuple<IReceiptPrinter, IViewManager>> CafeSessionClosing { get; }
        INotification<ValueTuple<IReceiptPrinter, IViewManager>> CafeSessionOpening { get; }
        INotification<Guid, CashCheque> CashChequePrinting { get; }
        INotification<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)> ChildOrderCreated { get; }
        INotification<(CultureInfo currentCulture, CultureInfo newCulture)> CurrentCultureChanged { get; }
        INotification<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, OperationContexts.INavigatingToPaymentScreenOperationContext>> NavigatingToPaymentScreen { get; }
        INotification<(string scannedString, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditBarcodeScanned { get; }
        INotification<(CardInputDialogResult cardCode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditCardSlided { get; }
        INotification<ValueTuple<IOrder, Guid[], IUser>> OrderSplittedByCashRegisters { get; }
        INotification<ValueTuple<IOrder, Guid, IUser>> OrderStorned { get; }
        INotification<ValueTuple<OperationContexts.IPaymentScreenUpdatedContext, IViewManager>> PaymentScreenUpdated { get; }
        INotification<ValueTuple<IOrder, IOperationService, IViewManager>> ServiceChequePrinted { get; }
    }
}
