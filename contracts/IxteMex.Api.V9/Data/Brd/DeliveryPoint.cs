namespace IxteMex.Api.Data.Brd
{
    public class DeliveryPoint
    {
        public IAddress Address { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string Flat { get; set; }

        public string Entrance { get; set; }

        public string Floor { get; set; }

        public string Doorphone { get; set; }
    }
}
