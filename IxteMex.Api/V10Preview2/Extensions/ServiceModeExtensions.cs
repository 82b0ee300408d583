/*
 * Maps the cash server's routine to the API service mode: FastFood gives Cafe and TableService
 * gives Restaurant.
 */
extern alias IxteMexApiV10;
using System.ComponentModel;

using Brarovo.CashServer.Services.Core;
using IxteMexApiV10::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    static class ServiceModeExtensions
    {
        internal static ServiceMode ToApiServiceMode(this CashServerRoutine source)
        {
            if (source == CashServerRoutine.FastFood)
                return ServiceMode.Cafe;
            if (source == CashServerRoutine.TableService)
                return ServiceMode.Restaurant;

            // Any other routine throws InvalidEnumArgumentException carrying its numeric value,
            // instead of picking a default mode.
            throw new InvalidEnumArgumentException(nameof(source), (int)source, typeof(CashServerRoutine));
        }
    }
}
