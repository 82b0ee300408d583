using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Device.Tasks
{
    public enum ChequeTransferType
    {
        TransferProperty,
        TransferGoodsCustoms,
        TransferIntangible,
        TransferObjectWork,
        TransferServiceCustoms,
        TransferObjectIntangibleRights,
        TransferObjectPayment,
        Payment,
        PaymentAgent,
        ReceivingPayment,
        ReceivingPaymentAgent,
        CorrespondentWriteOff,
        CorrespondentPrepayment,
        CorrespondentAcquisition
    }
}
