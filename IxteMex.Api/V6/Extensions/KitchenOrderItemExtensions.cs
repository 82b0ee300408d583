/*
 * Translates the kitchen's internal product processing status into the API's kitchen order item
 * processing status with a switch.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using CashServerData = Brarovo.CashServer.Services.Data.Kitchen;
using FrontApiData = IxteMexApiV6::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V6.Extensions
{
    /// <summary>
    /// Методы расширения для KitchenOrderItem.
    /// </summary>
    static class KitchenOrderItemExtensions
    {
        /// <summary>
        /// Преобразует статусы блюд.
        /// </summary>
        /// <param name="status">Статусы блюд из Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.</param>
        /// <returns>Статусы блюд из IxteMexApiV6::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.</returns>
        public static FrontApiData.KitchenOrderItemProcessingStatus ToApiProcessingStatus(this CashServerData.ProductProcessingStatus status)
        {
            // Four statuses are renamed: Started becomes COOKING_STARTED, Cooked becomes
            // ALREADY_COOKED, Ready becomes READY_SERVE and Processed becomes PROCESSED_ALL. New,
            // PROCESSED_PART and PROCESSED_IN_BUILD map to members of the same name.
            switch (status)
            {
                case CashServerData.ProductProcessingStatus.New : return FrontApiData.KitchenOrderItemProcessingStatus.NEW;
                case CashServerData.ProductProcessingStatus.Started : return FrontApiData.KitchenOrderItemProcessingStatus.COOKING_STARTED;
                case CashServerData.ProductProcessingStatus.Cooked : return FrontApiData.KitchenOrderItemProcessingStatus.ALREADY_COOKED;
                case CashServerData.ProductProcessingStatus.Ready : return FrontApiData.KitchenOrderItemProcessingStatus.READY_SERVE;
                case CashServerData.ProductProcessingStatus.PROCESSED_PART : return FrontApiData.KitchenOrderItemProcessingStatus.PROCESSED_PART;
                case CashServerData.ProductProcessingStatus.Processed : return FrontApiData.KitchenOrderItemProcessingStatus.PROCESSED_ALL;
                case CashServerData.ProductProcessingStatus.PROCESSED_IN_BUILD : return FrontApiData.KitchenOrderItemProcessingStatus.PROCESSED_IN_BUILD;
                // Any status without a case, including an undefined numeric value, throws
                // ArgumentOutOfRangeException naming the status parameter.
                default: throw new ArgumentOutOfRangeException("status");
            }
        }
    }
}
