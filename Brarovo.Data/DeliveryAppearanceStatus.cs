/*
 * Lists the statuses a delivery is shown with, from UNPROCESSED and UNCONFIRMED through cooking
 * and ON_WAY to DELIVERED, CLOSED and CANCELLED.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClassAttribute("DeliveryAppearanceStatus")]
    public enum DeliveryAppearanceStatus
    {
        UNPROCESSED,
        UNCONFIRMED,
        WAIT_COOKING,
        READY_FOR_COOKING,
        COOKING_STARTED,
        COOKING_COMPLETED,
        WAITING,
        ON_WAY,
        DELIVERED,
        CLOSED,
        CANCELLED,
    }
}
