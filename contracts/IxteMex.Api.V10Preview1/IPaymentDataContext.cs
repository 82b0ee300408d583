using IxteMex.Api.Data.Payments;

namespace IxteMex.Api
{
    public interface IPaymentDataContext
    {
        void SetInfoForReports(string cardNumber, string cardType);
        void SetRollbackData(string serializedData);
        string GetRollbackData();
        void SetCustomData(string serializedData);
        string GetCustomData();
    }
}
