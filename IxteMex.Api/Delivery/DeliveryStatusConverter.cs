/*
 * Translates delivery statuses between the Dto and Api enums with two switch statements. The
 * mapping is not symmetric, because ToDtoStatus accepts Api statuses that ToApiStatus never
 * produces and folds them into one Dto value.
 */
using System;
using IxteMex.Api.Data.Brd;
using Dto = Brarovo.Data;

namespace IxteMex.Api.Delivery
{
    internal static class DeliveryStatusConverter
    {
        /// <summary>
        /// Any Dto value outside the seven listed, including an undefined integer cast to the enum,
        /// ends in ArgumentOutOfRangeException.
        /// </summary>
        public static DeliveryStatus ToApiStatus(this Dto.DeliveryStatusDto deliveryStatusDto)
        {
            switch (deliveryStatusDto)
            {
                case Dto.DeliveryStatusDto.UNCONFIRMED:
                    return DeliveryStatus.Unconfirmed;
                case Dto.DeliveryStatusDto.NEW:
                    return DeliveryStatus.New;
                case Dto.DeliveryStatusDto.WAITING:
                    return DeliveryStatus.Waiting;
                case Dto.DeliveryStatusDto.ON_WAY:
                    return DeliveryStatus.OnWay;
                case Dto.DeliveryStatusDto.DELIVERED:
                    return DeliveryStatus.Delivered;
                case Dto.DeliveryStatusDto.CLOSED:
                    return DeliveryStatus.Closed;
                case Dto.DeliveryStatusDto.CANCELLED:
                    return DeliveryStatus.Cancelled;
                default:
                    throw new ArgumentOutOfRangeException(nameof(deliveryStatusDto), deliveryStatusDto, null);
            }
        }

        public static Dto.DeliveryStatusDto ToDtoStatus(this DeliveryStatus deliveryStatus)
        {
            switch (deliveryStatus)
            {
                case DeliveryStatus.Unconfirmed:
                    return Dto.DeliveryStatusDto.UNCONFIRMED;
                case DeliveryStatus.New:
                // Confirmed, Printed and Cooking collapse into NEW together with New. For example,
                // Cooking.ToDtoStatus().ToApiStatus() yields New, not Cooking.
                case DeliveryStatus.Confirmed:
                case DeliveryStatus.Printed:
                case DeliveryStatus.Cooking:
                    return Dto.DeliveryStatusDto.NEW;
                case DeliveryStatus.Waiting:
                    return Dto.DeliveryStatusDto.WAITING;
                case DeliveryStatus.OnWay:
                    return Dto.DeliveryStatusDto.ON_WAY;
                case DeliveryStatus.Delivered:
                    return Dto.DeliveryStatusDto.DELIVERED;
                case DeliveryStatus.Closed:
                    return Dto.DeliveryStatusDto.CLOSED;
                case DeliveryStatus.Cancelled:
                    return Dto.DeliveryStatusDto.CANCELLED;
                default:
                    // Reached for an Api value that is not listed above, such as an undefined
                    // integer cast to the enum.
                    throw new ArgumentOutOfRangeException(nameof(deliveryStatus), deliveryStatus, null);
            }
        }
    }
}
