using System;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;

namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotablePaymentProcessor
    {
        string PaymentSystemKey { get; }
        string PaymentSystemName { get; }
        object CollectData(Guid orderId, Guid id, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext paymentContext);
        object ReturnPayment(decimal sum, Guid? orderId, Guid id, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext paymentContext);
        object EmergencyCancelPayment(decimal sum, Guid? orderId, Guid id, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext paymentContext);
        object PaySilently(decimal sum, IOrder order, object order2, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext paymentContext);
        object OnPaymentAdded(IOrder order, object order1, IUser cashier, IReceiptPrinter printer, IPaymentDataContext paymentContext);
        object OnPreliminaryPaymentEditing(IOrder order, object order1, IUser cashier, IReceiptPrinter printer, IPaymentDataContext paymentContext);
        object ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager);
        object EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid id, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext paymentContext);
        object ReturnPaymentSilently(decimal sum, Guid? orderId, Guid id, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext paymentContext);
        object CanPaySilently(decimal sum, Guid? orderId, Guid id, IPaymentDataContext paymentContext);
        object OnPaymentDeleting(IOrder order, object order1, IUser cashier, IReceiptPrinter printer, IPaymentDataContext paymentContext);
    }
}
