namespace Brarovo.Common.Services.DeliveryServices.Restrictions
{
    /// <summary>
    /// The geographic point of a delivery order, checked against delivery restriction zones.
    /// </summary>
    public class OrderLocation
    {
        public OrderLocation(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        /// <summary>
        /// The location of a delivery whose coordinates may be unknown: null unless both are set.
        /// </summary>
        public static OrderLocation TryCreate(double? latitude, double? longitude)
        {
            return latitude.HasValue && longitude.HasValue ? new OrderLocation(latitude.Value, longitude.Value) : null;
        }

        public OrderLocation Clone()
        {
            return new OrderLocation(Latitude, Longitude);
        }
    }
}
