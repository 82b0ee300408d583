using System;
using Brarovo.Common.Services.DeliveryServices.Restrictions;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// A street (with its postal index) bound to a delivery zone; <see cref="Houses"/> is
    /// <see cref="HousesRange.Default"/> when the binding covers the street's every house.
    /// </summary>
    public sealed class DeliveryZoneAddressBinding : IDeliveryZoneAddressBinding
    {
        public DeliveryZoneAddressBinding(Guid streetId, string index, HousesRange houses)
        {
            StreetId = streetId;
            Index = index;
            Houses = houses ?? HousesRange.Default;
        }

        public Guid StreetId { get; }

        public string Index { get; }

        public HousesRange Houses { get; }

        IHousesRange IDeliveryZoneAddressBinding.Houses => Houses;
    }
}
