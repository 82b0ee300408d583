using System;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotablePaymentProcessor
    {
        string PaymentSystemKey { get; }
        string PaymentSystemName { get; }
        object CollectData(Guid orderId, Guid id, object cashier, object printer, object viewManager, object paymentContext);
        object ReturnPayment(decimal sum, Guid? orderId, Guid id, Guid transactionId, object pointOfSale, object cashier, object printer, object viewManager, object paymentContext);
        object EmergencyCancelPayment(decimal sum, Guid? orderId, Guid id, Guid transactionId, object pointOfSale, object cashier, object printer, object viewManager, object paymentContext);
        object PaySilently(decimal sum, IOrder order, object order2, Guid transactionId, object pointOfSale, object cashier, object printer, object paymentContext);
        object OnPaymentAdded(IOrder order, object order1, object cashier, object printer, object paymentContext);
        object OnPreliminaryPaymentEditing(IOrder order, object order1, object cashier, object printer, object paymentContext);
        object ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, object pointOfSale, object cashier, object printer, object viewManager);
        object EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid id, Guid transactionId, object pointOfSale, object cashier, object printer, object paymentContext);
        object ReturnPaymentSilently(decimal sum, Guid? orderId, Guid id, Guid transactionId, object pointOfSale, object cashier, object printer, object paymentContext);
        object CanPaySilently(decimal sum, Guid? orderId, Guid id, object paymentContext);
        object OnPaymentDeleting(IOrder order, object order1, object cashier, object printer, object paymentContext);
    }
}
