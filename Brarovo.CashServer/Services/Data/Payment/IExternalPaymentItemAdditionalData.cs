namespace Brarovo.CashServer.Services.Data.Payment
{
    /// <summary>
    /// Data a plug-in's payment system attaches to a payment item (for example the card number of a
    /// loyalty card).
    /// </summary>
    public interface IExternalPaymentItemAdditionalData
    {
    }
}
