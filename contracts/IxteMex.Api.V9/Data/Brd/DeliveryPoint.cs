namespace IxteMex.Api.Data.Brd
{
    public class DeliveryPoint
    {
        public string Address { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string Flat { get; set; }

        public string Entrance { get; set; }

        public string Floor { get; set; }

        public string Doorphone { get; set; }
    }
}
