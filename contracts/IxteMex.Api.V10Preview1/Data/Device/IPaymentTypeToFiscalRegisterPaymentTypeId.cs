using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Device
{
    public interface IPaymentTypeToFiscalRegisterPaymentTypeId
    {
        IPaymentType PaymentType { get; }
        string FiscalRegisterPaymentTypeId { get; }
        bool IsDefaultNonCash { get; }
    }
}
