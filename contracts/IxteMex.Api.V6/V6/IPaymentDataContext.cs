namespace IxteMex.Api.V6
{
    /// <summary>
    /// The data of the one external payment item a payment processor works on: card data for the
    /// reports, and the plug-in's own rollback and custom data stored with the item.
    /// </summary>
    public interface IPaymentDataContext
    {
        void SetInfoForReports(string cardNumber, string cardType);

        void SetRollbackData(string data);

        string GetRollbackData();

        void SetCustomData(string data);

        string GetCustomData();
    }
}
