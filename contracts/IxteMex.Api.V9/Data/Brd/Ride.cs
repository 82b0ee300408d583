using System;

namespace IxteMex.Api.Data.Brd
{
    public class Ride
    {
        public Ride()
        {
        }

        public Ride(Guid id)
        {
            Id = id;
        }

        public Guid EcsId { get; set; }

        public string DeliveryOfferId { get; set; }

        public Guid OrderId { get; set; }

        public string ExternalId { get; set; }

        public RideStatus Status { get; set; }

        public string StatusDetails { get; set; }

        public int Revision { get; set; }

        public Guid Id { get; set; }
    }
}
