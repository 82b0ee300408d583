namespace IxteMex.Api
{
    /// <summary>
    /// The data a payment system keeps with one payment item: report info, rollback data and
    /// custom data.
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
