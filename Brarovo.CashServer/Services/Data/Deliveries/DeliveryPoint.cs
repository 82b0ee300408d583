namespace Brarovo.CashServer.Services.Data.Deliveries
{
    /// <summary>
    /// The address a courier service is asked to quote for: the address line, the coordinates as
    /// text, and the flat, entrance, floor and doorphone; any part may be empty.
    /// </summary>
    public sealed class DeliveryPoint
    {
        public DeliveryPoint(string address, string latitude, string longitude, string flat, string entrance, string floor, string doorphone)
        {
            Address = address;
            Latitude = latitude;
            Longitude = longitude;
            Flat = flat;
            Entrance = entrance;
            Floor = floor;
            Doorphone = doorphone;
        }

        public string Address { get; }

        public string Latitude { get; }

        public string Longitude { get; }

        public string Flat { get; }

        public string Entrance { get; }

        public string Floor { get; }

        public string Doorphone { get; }
    }
}
