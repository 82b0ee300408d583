namespace IxteMex.Api.Data.Brd.WebDeliveryRestrictions
{
    public class Coordinates
    {
        public object Latitude { get; set; }

        public object Longitude { get; set; }
    }
}
