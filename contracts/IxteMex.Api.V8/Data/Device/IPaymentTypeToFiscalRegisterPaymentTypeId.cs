using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Device
{
    public interface IPaymentTypeToFiscalRegisterPaymentTypeId
    {
        string FiscalRegisterPaymentTypeId { get; }
        bool IsDefaultNonCash { get; }
        IPaymentType PaymentType { get; }
    }
}
