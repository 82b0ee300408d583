/*
 * Lists the kinds an accounting transaction part can have, from ACCOUNT to COUNTERAGENT, plus ANY.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("AccountingTransactionPartType")]
    public enum AccountingTransactionPartType {
        ACCOUNT,
        STORE,
        STORE_COST_AFFECTED,
        COUNTERAGENT,
        ANY,
    }
}
