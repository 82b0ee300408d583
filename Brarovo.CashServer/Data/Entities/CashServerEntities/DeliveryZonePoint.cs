using Brarovo.Common.Services.DeliveryServices.Restrictions;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// A vertex of a delivery zone's polygon.
    /// </summary>
    public sealed class DeliveryZonePoint : IDeliveryZonePoint
    {
        public DeliveryZonePoint(decimal x, decimal y)
        {
            X = x;
            Y = y;
        }

        public decimal X { get; }

        public decimal Y { get; }
    }
}
