/*
 * Maps the cash server's routine to the API service mode: table service becomes Serving and fast
 * food becomes QuickSales.
 */
using System.ComponentModel;
using CashServerRoutine=Brarovo.CashServer.Services.Core.CashServerRoutine;
using ApiServiceMode=IxteMex.Api.Data.Organization.ServiceMode;

namespace IxteMex.Api.V10.Extensions
{
    internal static class ServiceModeExtensions
    {
        internal static ApiServiceMode ToApiServiceMode(this CashServerRoutine source)
        {
            switch (source)
            {
                case CashServerRoutine.TableService:
                    return ApiServiceMode.Serving;
                case CashServerRoutine.FastFood:
                    return ApiServiceMode.QuickSales;
                // Any other routine throws InvalidEnumArgumentException with its numeric value,
                // rather than falling back to a guessed mode.
                default:
                    throw new InvalidEnumArgumentException(nameof(source), (int) source, typeof (CashServerRoutine));
            }
        }
    }
}
