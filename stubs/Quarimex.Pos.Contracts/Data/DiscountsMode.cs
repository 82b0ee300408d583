// Stand-in for Quarimex.Pos.Contracts.Data.DiscountsMode (card/loyalty POS server contract, not served by any registry): whether the server runs a check-in of the attached guest.
namespace Quarimex.Pos.Contracts.Data
{
    public enum DiscountsMode
    {
        ExecuteCheckinIfGuestAttached,
        DoNotExecuteCheckin,
        AcceptDiscounts
    }
}
