using System;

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
    }
}
