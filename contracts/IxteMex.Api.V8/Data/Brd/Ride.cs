using System;

namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// The current ride of a delivery with an external courier service.
    /// </summary>
    [Serializable]
    public sealed class Ride
    {
        public Ride(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        public Guid EcsId { get; set; }

        public Guid OrderId { get; set; }

        public string ExternalId { get; set; }

        public RideStatus Status { get; set; }

        public string StatusDetails { get; set; }

        public int Revision { get; set; }
    }
}
