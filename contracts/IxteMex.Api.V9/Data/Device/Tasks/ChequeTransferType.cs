using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Device.Tasks
{
    public enum ChequeTransferType
    {
        Payment,
        PaymentAgent,
        ReceivingPayment,
        ReceivingPaymentAgent,
        CorrespondentWriteOff,
        CorrespondentPrepayment,
        CorrespondentAcquisition
    }
}
