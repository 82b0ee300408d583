using IxteMex.Api.V5.Data.Cheques;

namespace IxteMex.Api.V5
{
    /// <summary>
    /// The host's printer a plug-in gets: prints a slip on the cash register (or as a report
    /// without one).
    /// </summary>
    public interface IReceiptPrinter
    {
        void Print(ReceiptSlip slip);
    }
}
