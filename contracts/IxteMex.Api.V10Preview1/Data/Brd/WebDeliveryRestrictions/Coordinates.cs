using System;

namespace IxteMex.Api.Data.Brd.WebDeliveryRestrictions
{
    [Serializable]
    public class Coordinates
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
