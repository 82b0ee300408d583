using IxteMex.Api.Data.Cheques;

namespace IxteMex.Api.Extensions
{
    public interface IReceiptPrinter
    {
        void Print(ReceiptSlip slip);
    }
}
