namespace IxteMex.Api.Data.Payments
{
    public interface IPaymentDataContext
    {
        void SetInfoForReports(string cardNumber, string cardType);
        void SetRollbackData(string serializedData);
        string GetRollbackData();
        void SetCustomData(string serializedData);
        string GetCustomData();
        void SetBankTransactionDetails(BankTransactionDetails details);
        BankTransactionDetails GetBankTransactionDetails();
    }
}
