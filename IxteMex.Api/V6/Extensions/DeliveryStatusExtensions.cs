extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using FrontApiData = IxteMexApiV6::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V6.Extensions
{
    /// <summary>
    /// Статические методы для DeliveryStatus.
    /// </summary>
    static class DeliveryStatusExtensions
    {
        /// <summary>
        /// Хранит соотвествие между внутренним типом статуса доставки и значением в API.
        /// </summary>
        static readonly Dictionary<DeliveryStatus, FrontApiData.DeliveryStatus> CashServerDeliveryStatusToApiDeliveryStatus =
            new Dictionary<DeliveryStatus, FrontApiData.DeliveryStatus>
        {
            { DeliveryStatus.New, FrontApiData.DeliveryStatus.NEW },
            { DeliveryStatus.Waiting, FrontApiData.DeliveryStatus.WAITING },
            { DeliveryStatus.OnWay, FrontApiData.DeliveryStatus.ON_WAY },
            { DeliveryStatus.Delivered, FrontApiData.DeliveryStatus.DELIVERED },
            { DeliveryStatus.Cancelled, FrontApiData.DeliveryStatus.CANCELLED },
            { DeliveryStatus.Closed, FrontApiData.DeliveryStatus.CLOSED },
            { DeliveryStatus.Unconfirmed, FrontApiData.DeliveryStatus.UNCONFIRMED }
        };

        /// <summary>
        /// Хранит соотвествие между значением статуса доставки в API и внутренним типом.
        /// </summary>
        static readonly Dictionary<FrontApiData.DeliveryStatus, DeliveryStatus> ApiDeliveryStatusToCashServerDeliveryStatus =
            CashServerDeliveryStatusToApiDeliveryStatus.ToDictionary(kv => kv.Value, kv => kv.Key);

        /// <summary>
        /// Преобразует внутренний тип статуса доставки в значение API.
        /// </summary>
        /// <param name="status">Внутренний тип статуса доставки.</param>
        /// <returns>Значение API для типа статуса доставки.</returns>
        public static FrontApiData.DeliveryStatus ToApiDeliveryStatus(this DeliveryStatus status)
        {
            // Throws KeyNotFoundException for any status not listed in the forward map.
            return CashServerDeliveryStatusToApiDeliveryStatus[status];
        }
        
        /// <summary>
        /// Преобразует значение статуса доставки.
        /// </summary>
        /// <param name="status">Значение из API.</param>
        /// <returns>Внутрений тип для типа статуса доставки.</returns>
        public static DeliveryStatus ToCashServerDeliveryStatus(this FrontApiData.DeliveryStatus status)
        {
            // Throws KeyNotFoundException for any API status that no internal status maps to.
            return ApiDeliveryStatusToCashServerDeliveryStatus[status];
        }
    }
}
