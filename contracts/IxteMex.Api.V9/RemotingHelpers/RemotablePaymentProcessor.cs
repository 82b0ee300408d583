using System;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;
using IxteMex.Api.V9;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A plug-in payment processor; the front calls it across the remoting boundary.
    /// </summary>
    public abstract class RemotablePaymentProcessor : MarshalByRefObject, IRemotablePaymentProcessor
    {
        public abstract string PaymentSystemKey { get; }

        public abstract string PaymentSystemName { get; }

        public abstract void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);

        public abstract void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);

        public abstract void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);

        public abstract void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IOperationServiceInternal operations, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);

        public abstract void PaySilently(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);

        public abstract void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);

        public abstract bool OnPreliminaryPaymentEditing(IOrder order, IPaymentItem paymentItem, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);

        public abstract void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager);

        public abstract void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);

        public abstract void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);

        public abstract bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, IPaymentDataContext context);

        public abstract void OnPaymentDeleting(IOrder order, IPaymentItem paymentItem, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);
    }
}
