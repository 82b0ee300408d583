/*
 * Converts per-dish kitchen processing statuses between the cash server's ProductProcessingStatus
 * and the API's KitchenOrderItemProcessingStatus, in both directions. Each of the seven named
 * statuses maps to the member with the same name, so ToApi followed by FromApi returns the
 * starting value. Any other value makes either method throw ArgumentOutOfRangeException. Unlike
 * the order-level conversion in KitchenExtensions, no status is merged with another and no cafe
 * setting is read.
 */
extern alias IxteMexApiV10;
using System;
using ProductProcessingStatus = Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus;
using KitchenOrderItemProcessingStatus = IxteMexApiV10::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    internal static class KitchenOrderItemExtensions
    {
        /// <summary>
        /// Переводит значение типа "ProductProcessingStatus" во внешнее значение типа "KitchenOrderItemProcessingStatus"
        /// </summary>
        /// <param name="status">Состояние приготовления блюда/заказа в кухне.</param>
        /// <returns>Внешнее состояние приготовления.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Генерируется в случае, если выбрано неподдерживаемое состояние.</exception>
        public static KitchenOrderItemProcessingStatus ToApi(this ProductProcessingStatus status)
        {
            // Cases match by enum member, not by numeric value, so the two enums may number their
            // members differently without breaking the mapping.
            switch (status)
            {
                case ProductProcessingStatus.NotStarted:
                    return KitchenOrderItemProcessingStatus.NotStarted;
                case ProductProcessingStatus.Routing:
                    return KitchenOrderItemProcessingStatus.Routing;
                case ProductProcessingStatus.Started:
                    return KitchenOrderItemProcessingStatus.Started;
                case ProductProcessingStatus.Cooked:
                    return KitchenOrderItemProcessingStatus.Cooked;
                case ProductProcessingStatus.Ready:
                    return KitchenOrderItemProcessingStatus.Ready;
                case ProductProcessingStatus.Packed:
                    return KitchenOrderItemProcessingStatus.Packed;
                case ProductProcessingStatus.Served:
                    return KitchenOrderItemProcessingStatus.Served;
                // Reached for a value outside the seven named members, for example an integer cast
                // to the enum; the offending value goes into the exception.
                default:
                    throw new ArgumentOutOfRangeException(nameof(status),
                        status, null);
            }
        }

        /// <summary>
        /// Переводит значение типа "KitchenOrderItemProcessingStatus" во внутреннее значение типа "ProductProcessingStatus"
        /// </summary>
        /// <param name="status">Состояние приготовления блюда/заказа в кухне.</param>
        /// <returns>Внутреннее состояние приготовления.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Генерируется в случае, если выбрано неподдерживаемое состояние.</exception>
        public static ProductProcessingStatus FromApi(this KitchenOrderItemProcessingStatus status)
        {
            // Mirrors ToApi with the same seven pairs reversed, so a status read from the API
            // keeps its exact stage; for example, Ready stays Ready and is not folded into a
            // coarser state.
            switch (status)
            {
                case KitchenOrderItemProcessingStatus.NotStarted:
                    return ProductProcessingStatus.NotStarted;
                case KitchenOrderItemProcessingStatus.Routing:
                    return ProductProcessingStatus.Routing;
                case KitchenOrderItemProcessingStatus.Started:
                    return ProductProcessingStatus.Started;
                case KitchenOrderItemProcessingStatus.Cooked:
                    return ProductProcessingStatus.Cooked;
                case KitchenOrderItemProcessingStatus.Ready:
                    return ProductProcessingStatus.Ready;
                case KitchenOrderItemProcessingStatus.Packed:
                    return ProductProcessingStatus.Packed;
                case KitchenOrderItemProcessingStatus.Served:
                    return ProductProcessingStatus.Served;
                // An API value with no server counterpart is rejected rather than defaulted, so no
                // unknown stage is returned to the caller.
                default:
                    throw new ArgumentOutOfRangeException(nameof(status),
                        status, null);
            }
        }
    }
}
