using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Services.DeliveryServices.Restrictions;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// A delivery zone of the delivery restrictions: its streets and its polygon.
    /// </summary>
    public sealed class DeliveryZone : IDeliveryZone
    {
        public DeliveryZone(string name, bool isDeleted, IEnumerable<DeliveryZoneAddressBinding> addresses, IEnumerable<DeliveryZonePoint> coordinates)
        {
            Name = name;
            IsDeleted = isDeleted;
            Addresses = addresses.ToList();
            Coordinates = coordinates.ToList();
        }

        public string Name { get; }

        public bool IsDeleted { get; }

        public IReadOnlyList<IDeliveryZoneAddressBinding> Addresses { get; }

        public IReadOnlyList<IDeliveryZonePoint> Coordinates { get; }
    }
}
