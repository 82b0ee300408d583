using System;
using IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.RemotingHelpers;

namespace IxteMex.Api.V4
{
    /// <summary>
    /// INotificationService of plug-in API V4 (implemented by NotificationService): the events
    /// V4's NotificationsProvider raises.
    /// </summary>
    public interface INotificationService
    {
        IDisposable SubscribeOnCafeSessionOpening(RemotableAction<IReceiptPrinter, IxteMex.Api.V4.UI.IProgressBar> callback);
        IDisposable SubscribeOnCafeSessionClosing(RemotableAction<IReceiptPrinter, IxteMex.Api.V4.UI.IProgressBar> callback);
        IDisposable SubscribeOnNavigatingToPaymentScreen(RemotableAction<IOrder, IOperationService, IxteMex.Api.V4.UI.IProgressBar> callback);
        IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, IxteMex.Api.V4.Data.Cheques.BillCheque> callback);
        IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, IxteMex.Api.V4.Data.Cheques.CashCheque> callback);
        IDisposable SubscribeOnOrderStorning(RemotableAction<IOrder> callback);
        IDisposable SubscribeOnOrderSplitByCashRegisters(RemotableAction<Guid, Guid[]> callback);
        IObservable<Data.Screens.IScreen> ScreenChanged { get; }
        IObservable<IOrder> OrderBillCancelled { get; }
    }
}
