/*
 * Lists a delivery order item's statuses, from ADDED through cooking to SERVED.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClassAttribute("DeliveryOrderItemStatusDto")]
    public enum DeliveryOrderItemStatusDto 
    {
        ADDED,
        PRINTED_NOT_COOKING,
        COOKING_STARTED,
        COOKING_COMPLETED,
        SERVED,
    }
}
