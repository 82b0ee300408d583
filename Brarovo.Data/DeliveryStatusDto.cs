/*
 * Lists delivery statuses; unlike DeliveryAppearanceStatus it has NEW and no cooking states.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("DeliveryStatusDto")]
    public enum DeliveryStatusDto {
        UNCONFIRMED,
        NEW,
        WAITING,
        ON_WAY,
        DELIVERED,
        CLOSED,
        CANCELLED,
    }
}
