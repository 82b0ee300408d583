using System;
using IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Data.Payments;
using IxteMex.Api.V4.Data.Security;
using IxteMex.Api.V4.UI;

namespace IxteMex.Api.V4
{
    /// <summary>
    /// A payment system a plug-in registers through IOperationService.RegisterPaymentSystem.
    /// </summary>
    public interface IExternalPaymentProcessor
    {
        string PaymentSystemKey { get; }

        string PaymentSystemName { get; }

        void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context, IProgressBar progressBar);

        void Pay(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context, IProgressBar progressBar);

        void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context, IProgressBar progressBar);

        void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context, IProgressBar progressBar);

        void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context, IProgressBar progressBar);
    }
}
