namespace IxteMex.Api.Data.Brd
{
    public class DeliveryPoint
    {
        public string Address { get; set; }

        public object Latitude { get; set; }

        public object Longitude { get; set; }

        public object Flat { get; set; }

        public object Entrance { get; set; }

        public object Floor { get; set; }

        public object Doorphone { get; set; }
    }
}
