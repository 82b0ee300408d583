namespace IxteMex.Api.V6
{
    /// <summary>
    /// Per-payment data a payment plug-in keeps (the host's PluginPaymentDataContext implements it).
    /// </summary>
    public interface IPaymentDataContext
    {

    }
}
