namespace IxteMex.Api.Data.Device
{
    public interface IPaymentTypeToFiscalRegisterPaymentTypeId
    {
    }
}
