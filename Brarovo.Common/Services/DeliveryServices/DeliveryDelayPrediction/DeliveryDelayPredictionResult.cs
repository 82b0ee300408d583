using System;

namespace Brarovo.Common.Services.DeliveryServices.DeliveryDelayPrediction
{
    /// <summary>
    /// Outcome of a delivery delay prediction: on success the predicted cooking-complete and
    /// delivery times and the time on the way; otherwise the error text and no times.
    /// </summary>
    public class DeliveryDelayPredictionResult
    {
        public bool Success { get; set; }

        public string Error { get; set; }

        public DateTimeOffset? PredictedCookingCompleteTime { get; set; }

        public DateTimeOffset? PredictedDeliveryTime { get; set; }

        public TimeSpan? PredictedTimeOnWay { get; set; }
    }
}
