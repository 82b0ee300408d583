namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Lookup of delivery durations, in whole minutes, from the front delivery settings.
    /// </summary>
    public static class TerminalDeliveryDurationExtentions
    {
        /// <summary>
        /// В доставке есть хотябы одна длительность
        /// </summary>
        public static bool HasTerminalDeliveryDuration(this IFrontDeliverySettings settings)
        {
            return settings.CourierDeliveryDuration.HasValue || settings.SelfServiceDeliveryDuration.HasValue;
        }

        /// <summary>
        /// Берёт длительность для типа доставки, и если она не сконфигурена, то общую.
        /// </summary>
        /// <param name="isCourierDelivery">Данные для конкретного типа доставки</param>
        public static long GetTerminalDeliveryDurationOrDefault(this IFrontDeliverySettings settings, bool isCourierDelivery)
        {
            // A configured duration takes priority. Otherwise courier delivery falls back to
            // DeliveryRestrictions and self-service to DeliverySettings. Fractional minutes are
            // truncated, so 90 seconds gives 1.
            return isCourierDelivery ? 
                (long?)settings.CourierDeliveryDuration?.TotalMinutes ?? (long)ServiceFactory.Instance.Config.DeliveryRestrictions.DefaultDeliveryDuration.TotalMinutes
                : (long?)settings.SelfServiceDeliveryDuration?.TotalMinutes ?? (long)ServiceFactory.Instance.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration.TotalMinutes;
        }

        /// <summary>
        /// Берёт длительность только для конкретного типа доставки. Null если нет
        /// </summary>
        /// <param name="isCourierDelivery">Данные для конкретного типа доставки</param>
        public static long? GetTerminalDeliveryDuration(this IFrontDeliverySettings settings, bool isCourierDelivery)
        {
            // No global fallback here: returns null when the chosen type has no duration. The
            // other type's value is never used.
            return isCourierDelivery
                ? (long?) settings.CourierDeliveryDuration?.TotalMinutes
                : (long?) settings.SelfServiceDeliveryDuration?.TotalMinutes;
        }
    }
}
