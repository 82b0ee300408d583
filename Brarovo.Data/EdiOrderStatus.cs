/*
 * Lists EDI order statuses, from CREATED through send requests, confirmation and dispatch to
 * EXECUTED, plus discard and cancel states.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClassAttribute("EdiOrderStatus")]
    public enum EdiOrderStatus
    {
        CREATED,
        PROCESSED,
        TO_SEND_REQ,
        TO_SEND,
        SENT,
        CONFIRMED,
        CONFIRMED_WITH_CHANGES,
        DESPATCHED,
        EXECUTED,
        DISCARDED,
        CANCELED_REQ,
        CANCELED,
    }
}
