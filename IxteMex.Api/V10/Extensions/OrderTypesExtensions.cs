/*
 * Translates server order service type flags to the API flag set one bit at a time.
 */
using IxteMex.Api.Data.Organization;


namespace IxteMex.Api.V10.Extensions
{
    internal static class OrderTypesExtensions
    {
        public static OrderServiceTypes ToApiOrderServiceTypes(this Brarovo.CashServer.Services.Data.OrderServiceTypes source)
        {
            // Starts from no flags, so a source with none of the three checked flags yields 0. For
            // example, Common|PreOrder gives CommonOrder|PreOrder, and any other source bits are
            // dropped.
            OrderServiceTypes result = 0;
            if (source.HasFlag(Brarovo.CashServer.Services.Data.OrderServiceTypes.Common))
            {
                result |= OrderServiceTypes.CommonOrder;
            }
            if (source.HasFlag(Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryOrder))
            {
                result |= OrderServiceTypes.DeliveryOrder;
            }
            if (source.HasFlag(Brarovo.CashServer.Services.Data.OrderServiceTypes.PreOrder))
            {
                result |= OrderServiceTypes.PreOrder;
            }
            return result;
        }
    }
}
