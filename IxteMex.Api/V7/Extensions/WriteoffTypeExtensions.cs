/*
 * Translates front write-off type flags into API write-off flags, testing each known flag
 * separately and OR-ing its counterpart into a result that starts at NULL.
 */
extern alias IxteMexApiV7;
using Brarovo.CashServer.Services.Data;
using DataAPI = IxteMexApiV7::IxteMex.Api.Data;

namespace IxteMex.Api.V7.Extensions {
    /// <summary>
    /// Extensions for converting data between different API versions.
    /// </summary>
    internal static class WriteoffTypeExtensions {
        public static DataAPI.Orders.WriteoffType ToApiWriteoffType(this WriteoffType writeoffType) {
            var apiWriteoffType = DataAPI.Orders.WriteoffType.NULL;

            if (writeoffType.HasFlag(WriteoffType.WASTE)) {
                apiWriteoffType |= DataAPI.Orders.WriteoffType.WASTE;
            }

            if (writeoffType.HasFlag(WriteoffType.EXPIRE)) {
                apiWriteoffType |= DataAPI.Orders.WriteoffType.EXPIRE;
            }

            // The front MARKED flag corresponds to the API PACKED flag, so WASTE | MARKED becomes
            // WASTE | PACKED; front flags other than the three tested are dropped, and none of
            // them yields NULL.
            if (writeoffType.HasFlag(WriteoffType.MARKED)) {
                apiWriteoffType |= DataAPI.Orders.WriteoffType.PACKED;
            }

            return apiWriteoffType;
        }
    }
}
