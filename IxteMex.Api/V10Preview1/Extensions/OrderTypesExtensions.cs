extern alias IxteMexApiV10Preview1;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class OrderTypesExtensions
    {
        /// <summary>
        /// Only the DeliveryByCourier, DeliveryPickup and RoomService bits are copied. Any other server flag
        /// is dropped, and an input with none of them gives NotSet.
        /// </summary>
        public static OrderServiceTypes ToApiOrderServiceTypes(this Brarovo.CashServer.Services.Data.OrderServiceTypes source)
        {
            var result = OrderServiceTypes.NotSet;
            if (source.HasFlag(Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryByCourier))
            {
                result |= OrderServiceTypes.Delivery;
            }
            if (source.HasFlag(Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryPickup))
            {
                result |= OrderServiceTypes.DeliveryPickup;
            }
            if (source.HasFlag(Brarovo.CashServer.Services.Data.OrderServiceTypes.RoomService))
            {
                result |= OrderServiceTypes.RoomService;
            }
            return result;
        }
    }
}
