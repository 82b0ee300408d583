/*
 * Maps the cash server routine to the API service mode: table service becomes Sedent and delivery
 * stays Delivery.
 */
extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services.Core;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using System.ComponentModel;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class ServiceModeExtensions
    {
        internal static ServiceMode ToApiServiceMode(this CashServerRoutine source)
        {
            switch (source)
            {
                case CashServerRoutine.TableService:
                    return ServiceMode.Sedent;
                case CashServerRoutine.Delivery:
                    return ServiceMode.Delivery;
                default:
                    // Any other routine has no API counterpart and throws
                    // InvalidEnumArgumentException carrying its integer value.
                    throw new InvalidEnumArgumentException("source", (int)source, typeof(CashServerRoutine));
            }
        }
    }
}
