namespace IxteMex.Api.Data.Brd
{
    public class DeliveryPoint
    {
        public string Address { get; set; }

        public object Latitude { get; set; }

        public object Longitude { get; set; }

        public string Flat { get; set; }

        public string Entrance { get; set; }

        public string Floor { get; set; }

        public string Doorphone { get; set; }
    }
}
