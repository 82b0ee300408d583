using System;
using IxteMex.Api.UI;

namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotablePaymentProcessor
    {
        string PaymentSystemKey { get; }
        string PaymentSystemName { get; }

        object CollectData(Guid arg0, object arg1, object arg2, IReceiptPrinter arg3, IViewManager arg4, IPaymentDataContext arg5);

        object ReturnPayment(decimal arg0, Guid? arg1, object arg2, Guid arg3, object arg4, object arg5, IReceiptPrinter arg6, IViewManager arg7, IPaymentDataContext arg8);

        object EmergencyCancelPayment(decimal arg0, Guid? arg1, object arg2, Guid arg3, object arg4, object arg5, IReceiptPrinter arg6, IViewManager arg7, IPaymentDataContext arg8);

        object PaySilently(decimal arg0, object arg1, object arg2, Guid arg3, object arg4, object arg5, IReceiptPrinter arg6, IPaymentDataContext arg7);

        object OnPaymentAdded(object arg0, object arg1, object arg2, IReceiptPrinter arg3, IPaymentDataContext arg4);

        object OnPreliminaryPaymentEditing(object arg0, object arg1, object arg2, IReceiptPrinter arg3, IPaymentDataContext arg4);

        object ReturnPaymentWithoutOrder(decimal arg0, Guid? arg1, Guid arg2, object arg3, object arg4, IReceiptPrinter arg5, IViewManager arg6);

        object EmergencyCancelPaymentSilently(decimal arg0, Guid? arg1, object arg2, Guid arg3, object arg4, object arg5, IReceiptPrinter arg6, IPaymentDataContext arg7);

        object ReturnPaymentSilently(decimal arg0, Guid? arg1, object arg2, Guid arg3, object arg4, object arg5, IReceiptPrinter arg6, IPaymentDataContext arg7);

        object CanPaySilently(decimal arg0, Guid? arg1, object arg2, IPaymentDataContext arg3);

        object OnPaymentDeleting(object arg0, object arg1, object arg2, IReceiptPrinter arg3, IPaymentDataContext arg4);
    }
}
