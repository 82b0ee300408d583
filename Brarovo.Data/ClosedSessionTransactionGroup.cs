/*
 * Lists the transaction groups of a closed session: card, credit, payout and payin.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClassAttribute("ClosedSessionTransactionGroup")]
    public enum ClosedSessionTransactionGroup {
        CARD,
        CREDIT,
        PAYOUT,
        PAYIN,
    }
}
