using IxteMex.Api.V4.Data.Cheques;

namespace IxteMex.Api.V4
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
