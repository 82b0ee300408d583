/*
 * Lists card transaction kinds, from activation, write-off and blocking to CANCEL, REPLENISHMENT,
 * STORNO, AUTH and CANCELAUTH.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("CardTransactionType")]
    public enum CardTransactionType {
        ACTIVATION,
        WRITEOFF,
        BLOCK,
        UNBLOCK,
        CANCEL,
        REPLENISHMENT,
        STORNO,
        AUTH,
        CANCELAUTH,
    }
}
