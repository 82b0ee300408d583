namespace IxteMex.Api.V5.Payment
{
    /// <summary>
    /// Per-payment data a payment plug-in keeps (the host's PluginPaymentDataContext implements it).
    /// </summary>
    public interface IPaymentDataContext
    {
    }
}
