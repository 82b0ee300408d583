using System;

namespace IxteMex.Api.Data.Brd
{
    public class Ride
    {
        public Guid EcsId { get; set; }

        public Guid DeliveryOfferId { get; set; }

        public Guid OrderId { get; set; }

        public Guid ExternalId { get; set; }

        public object Status { get; set; }

        public object StatusDetails { get; set; }

        public int Revision { get; set; }
    }
}
