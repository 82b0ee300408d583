using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;

namespace Brarovo.Common.Services.DeliveryServices.DeliveryDelayPrediction
{
    /// <summary>
    /// Delivery delay prediction rules shared by the cash server's services.
    /// </summary>
    public static class CommonDeliveryDelayPredictionService
    {
        /// <summary>
        /// The mode that the office server's setting names (its member name, in any case); a
        /// missing or unknown value reads as the default mode, as an unparseable flag reads false.
        /// </summary>
        public static DeliveryDelayPredictionServiceMode ParseOrDefault(string raw)
        {
            DeliveryDelayPredictionServiceMode mode;
            return Enum.TryParse((raw ?? string.Empty).Trim(), true, out mode) && Enum.IsDefined(typeof(DeliveryDelayPredictionServiceMode), mode)
                ? mode
                : default(DeliveryDelayPredictionServiceMode);
        }

        /// <summary>
        /// When a new order would be cooked and delivered. Each cooking place of the order
        /// finishes once its queue (the workload's minutes for that place type, 0 if it has none)
        /// and the order's own minutes there are shared among its cooks (at least one); the order
        /// is cooked when its slowest place finishes. The delivery duration covers cooking and
        /// the way, the self-service duration cooking only, so the time on the way is their
        /// difference (none for self-service, whose duration is the self-service one); the delivery
        /// comes that long after cooking completes.
        /// </summary>
        public static DeliveryDelayPredictionResult CalculateDeliveryDelayPrediction(DateTimeOffset now, DeliveryTerminalWorkload workload,
            Dictionary<CookingPlaceType, int> orderCookingMinutesByCookingPlace, long deliveryDurationInMinutes, long selfServiceDeliveryDurationInMinutes)
        {
            if (workload == null)
                throw new ArgumentNullException(nameof(workload));
            if (orderCookingMinutesByCookingPlace == null)
                throw new ArgumentNullException(nameof(orderCookingMinutesByCookingPlace));

            var kitchens = workload.KitchenWorkload ?? new List<KitchenWorkload>();
            var cookingMinutes = orderCookingMinutesByCookingPlace.Select(place =>
            {
                var kitchen = kitchens.FirstOrDefault(k => k.CookingPlaceType != null && k.CookingPlaceType.Id == place.Key.Id);
                var queue = kitchen?.KitchenWorkloadInMinutes ?? 0;
                var cooks = Math.Max(kitchen?.CookCount ?? 1, 1);
                return Math.Ceiling((queue + place.Value) / (double)cooks);
            }).DefaultIfEmpty(0).Max();

            var cookingComplete = now.AddMinutes(cookingMinutes);
            var timeOnWay = TimeSpan.FromMinutes(Math.Max(deliveryDurationInMinutes - selfServiceDeliveryDurationInMinutes, 0));
            return new DeliveryDelayPredictionResult
            {
                Success = true,
                PredictedCookingCompleteTime = cookingComplete,
                PredictedTimeOnWay = timeOnWay,
                PredictedDeliveryTime = cookingComplete + timeOnWay
            };
        }
    }
}
