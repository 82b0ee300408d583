namespace IxteMex.Api.Data.Brd.WebDeliveryRestrictions
{
    public class Coordinates
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
