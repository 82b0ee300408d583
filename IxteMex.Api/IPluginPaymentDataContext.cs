extern alias IxteMexApiV4;
extern alias IxteMexApiV5;
extern alias IxteMexApiV6;

namespace IxteMex.Api
{
    /// <summary>
    /// The host's payment data context as a payment processor of any of the versions V4-V6
    /// receives it.
    /// </summary>
    public interface IPluginPaymentDataContext : IxteMexApiV4::IxteMex.Api.V4.IPaymentDataContext, IxteMexApiV5::IxteMex.Api.V5.Payment.IPaymentDataContext, IxteMexApiV6::IxteMex.Api.V6.IPaymentDataContext
    {
    }
}
