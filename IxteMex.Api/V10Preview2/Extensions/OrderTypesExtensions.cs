/*
 * Copies the ForHere, Takeout and WithCar service type flags from the server enum into the API
 * enum, one bit at a time.
 */
extern alias IxteMexApiV10;
using ServerOrderServiceTypes = Brarovo.CashServer.Services.Data.OrderServiceTypes;
using OrderServiceTypes = IxteMexApiV10::IxteMex.Api.Data.Organization.OrderServiceTypes;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    internal static class OrderTypesExtensions
    {
        public static OrderServiceTypes ToApiOrderServiceTypes(this ServerOrderServiceTypes source)
        {
            // The result starts at zero, so any source bit not tested below is dropped; for
            // example, ForHere|WithCar yields the API's ForHere|WithCar.
            OrderServiceTypes result = default;
            if (source.HasFlag(ServerOrderServiceTypes.ForHere))
            {
                result |= OrderServiceTypes.ForHere;
            }

            if (source.HasFlag(ServerOrderServiceTypes.Takeout))
            {
                result |= OrderServiceTypes.Takeout;
            }

            if (source.HasFlag(ServerOrderServiceTypes.WithCar))
            {
                result |= OrderServiceTypes.WithCar;
            }

            return result;
        }
    }
}
