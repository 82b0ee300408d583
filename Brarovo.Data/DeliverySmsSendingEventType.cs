/*
 * Lists the delivery events that SMS sending is tied to: each status being set, cooking starting
 * or completing, and the delivery sum changing.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("DeliverySmsSendingEventType")]
    public enum DeliverySmsSendingEventType {
        ON_DELIVERY_STATUS_SET_NEW,
        ON_DELIVERY_ITEMS_COOKING_STARTED,
        ON_DELIVERY_ITEMS_COOKING_COMPLETED,
        ON_DELIVERY_STATUS_SET_WAITING,
        ON_DELIVERY_STATUS_SET_ON_WAY,
        ON_DELIVERY_STATUS_SET_CLOSED,
        ON_DELIVERY_STATUS_SET_CANCELLED,
        ON_DELIVERY_STATUS_SET_DELIVERED,
        ON_DELIVERY_STATUS_SET_UNCONFIRMED,
        ON_DELIVERY_SUM_CHANGED,
    }
}
