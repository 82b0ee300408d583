/*
 * Lists how an EDI order item stands: not confirmed, changed, accepted or rejected.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClassAttribute("EdiOrderItemStatus")]
    public enum EdiOrderItemStatus
    {
        NOT_CONFIRMED,
        CHANGED,
        ACCEPTED,
        REJECTED,
    }
}
