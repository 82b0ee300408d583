using System;
using IxteMex.Api.Data.Brd;
using Dto = Brarovo.Data;

namespace IxteMex.Api.Delivery
{
    /// <summary>
    /// Maps delivery statuses between the DTO and API enums in both directions, so any value added
    /// to either enum must be added here as well or it throws.
    /// </summary>
    internal static class DeliveryStatusConverter
    {
        /// <summary>
        /// DTO to API is one to one, each DTO status maps to the API status of the same name.
        /// </summary>
        public static DeliveryStatus ToApiStatus(this Dto.DeliveryStatusDto deliveryStatusDto)
        {
            switch (deliveryStatusDto)
            {
                case Dto.DeliveryStatusDto.UNCONFIRMED:
                    return DeliveryStatus.UNCONFIRMED;
                case Dto.DeliveryStatusDto.NEW:
                    return DeliveryStatus.NEW;
                case Dto.DeliveryStatusDto.WAITING:
                    return DeliveryStatus.WAITING;
                case Dto.DeliveryStatusDto.ON_WAY:
                    return DeliveryStatus.ON_WAY;
                case Dto.DeliveryStatusDto.DELIVERED:
                    return DeliveryStatus.DELIVERED;
                case Dto.DeliveryStatusDto.CLOSED:
                    return DeliveryStatus.CLOSED;
                case Dto.DeliveryStatusDto.CANCELLED:
                    return DeliveryStatus.CANCELLED;
                default:
                    throw new ArgumentOutOfRangeException(nameof(deliveryStatusDto), deliveryStatusDto, null);
            }
        }

        /// <summary>
        /// Several API stages collapse onto one DTO status, so a round trip is lossy: COOKING
        /// becomes NEW and comes back as NEW.
        /// </summary>
        public static Dto.DeliveryStatusDto ToDtoStatus(this DeliveryStatus deliveryStatus)
        {
            switch (deliveryStatus)
            {
                case DeliveryStatus.UNCONFIRMED:
                    return Dto.DeliveryStatusDto.UNCONFIRMED;
                case DeliveryStatus.NEW:
                // CONFIRMED, PRINTED and COOKING have no DTO counterpart and are reported as NEW.
                case DeliveryStatus.CONFIRMED:
                case DeliveryStatus.PRINTED:
                case DeliveryStatus.COOKING:
                    return Dto.DeliveryStatusDto.NEW;
                case DeliveryStatus.WAITING:
                    return Dto.DeliveryStatusDto.WAITING;
                case DeliveryStatus.ON_WAY:
                    return Dto.DeliveryStatusDto.ON_WAY;
                case DeliveryStatus.DELIVERED:
                    return Dto.DeliveryStatusDto.DELIVERED;
                case DeliveryStatus.CLOSED:
                    return Dto.DeliveryStatusDto.CLOSED;
                case DeliveryStatus.CANCELLED:
                    return Dto.DeliveryStatusDto.CANCELLED;
                // Unknown values throw instead of mapping to a default status.
                default:
                    throw new ArgumentOutOfRangeException(nameof(deliveryStatus), deliveryStatus, null);
            }
        }
    }
}
