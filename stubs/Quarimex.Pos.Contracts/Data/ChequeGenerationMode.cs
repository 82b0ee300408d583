// Stand-in for Quarimex.Pos.Contracts.Data.ChequeGenerationMode (card/loyalty POS server contract, not served by any registry): which cheque the server's footer is asked for.
namespace Quarimex.Pos.Contracts.Data
{
    public enum ChequeGenerationMode
    {
        Unknown,
        BillCheque,
        DeliveryBillCheque,
        CashRegisterCheque,
        None
    }
}
