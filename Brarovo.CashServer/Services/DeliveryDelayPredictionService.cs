/*
 * Estimates how late a delivery order will be. It takes the current terminal workload without this
 * order, made of the kitchen forecast plus the couriers' load, and the kitchen time the order
 * itself would add. Both are converted to the common types and, with the current time and the two
 * delivery durations, passed to the shared calculator.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Attributes;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Common.Services.DeliveryServices.DeliveryDelayPrediction;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис для оценки задержки курьерских заказов
    /// </summary>
    [CashServerPermanentService]
    internal sealed class DeliveryDelayPredictionService : ServiceBase, IDeliveryDelayPredictionService
    {
        private IKitchenWorkloadPredictionService kitchenWorkloadPredictionService;
        private IDeliveryService deliveryService;

        public DeliveryDelayPredictionService(IKitchenWorkloadPredictionService kitchenWorkloadPredictionService, IDeliveryService deliveryService, IServiceProvider serviceProvider) : base(serviceProvider)
        {
            this.kitchenWorkloadPredictionService = kitchenWorkloadPredictionService;
            this.deliveryService = deliveryService;
        }

        public Brarovo.Common.Services.DeliveryServices.DeliveryDelayPrediction.DeliveryDelayPredictionResult
            CalculateDeliveryDelayPrediction(IBaseOrder deliveryOrder, long deliveryDurationInMinutes, long selfServiceDeliveryDurationInMinutes)
        {
            if (deliveryOrder == null)
                throw new ArgumentNullException(nameof(deliveryOrder));

            // Excludes this order's id so it is not counted both in the existing workload and as
            // the new load measured below.
            var currentDeliveryTerminalWorkload = CalculateDeliveryTerminalWorkload(deliveryOrder.Id);

            #region Создаем новый заказ и измеряем, как сильно он загрузит кухню

            // Per cooking place, the remaining cooking time this order would add; keys are
            // converted to the common type while values are kept.
            var kitchenWorkloadByCookingPlaceWithReadyState = kitchenWorkloadPredictionService.CalculateRemainingCookingTimeForNewOrder(deliveryOrder);
            var deliveryTerminalWorkload = currentDeliveryTerminalWorkload.ConvertTo();
            var converted = kitchenWorkloadByCookingPlaceWithReadyState.ToDictionary(k => k.Key.ConvertTo(), v => v.Value);

            #endregion

            // DateTimeOffset.Now is the reference time, so repeated calls can give different
            // results for the same order.
            return CommonDeliveryDelayPredictionService.CalculateDeliveryDelayPrediction(
                DateTimeOffset.Now,
                deliveryTerminalWorkload,
                converted,
                deliveryDurationInMinutes,
                selfServiceDeliveryDurationInMinutes);
        }

        /// <summary>
        /// Combines the kitchen forecast, which is asked to skip the optional excluded order id,
        /// with the delivery service's current courier workload.
        /// </summary>
        public IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload(Guid? excludedOrderId = null)
        {
            var restaurantWorkload = kitchenWorkloadPredictionService.CalculateKitchenWorkloadPrediction(excludedOrderId);
            var courierWorkload = deliveryService.GetCourierWorkload();

            return new DeliveryTerminalWorkload(restaurantWorkload, courierWorkload);
        }
    }
}
