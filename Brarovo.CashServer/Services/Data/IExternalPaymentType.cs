namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// A non-cash payment type processed by a plug-in.
    /// </summary>
    public interface IExternalPaymentType : INonCashPaymentType
    {
    }
}
