using IxteMex.Api.Data.Cheques;

namespace IxteMex.Api
{
    public interface IReceiptPrinter
    {
        void Print(ReceiptSlip slip);
    }
}
