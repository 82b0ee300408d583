namespace IxteMex.Api.Data.Payments
{
    public interface IVoucherPaymentType
    {
    }
}
