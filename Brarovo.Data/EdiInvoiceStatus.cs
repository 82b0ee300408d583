/*
 * Lists EDI invoice statuses from CREATED through TO_SEND and SENT to PAID.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("EdiInvoiceStatus")]
    public enum EdiInvoiceStatus {
        CREATED,
        PROCESSED,
        TO_SEND,
        SENT,
        PAID,
    }
}
