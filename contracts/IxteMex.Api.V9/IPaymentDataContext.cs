namespace IxteMex.Api
{
    public interface IPaymentDataContext
    {
        void SetInfoForReports(string cardNumber, string cardType);
        void SetRollbackData(string data);
        string GetRollbackData();
        void SetCustomData(string data);
        string GetCustomData();
    }
}
