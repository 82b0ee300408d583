/*
 * Translates a server write-off type flags value into the API flags enum, one flag at a time.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using CashServerWriteoffType = Brarovo.CashServer.Services.Data.WriteoffType;

namespace IxteMex.Api.V5.Extensions
{
    internal static class WriteoffTypeExtensions
    {
        public static WriteoffType ToApiWriteoffType(this CashServerWriteoffType writeoffType)
        {
            // Starts from no flags, so a server value carrying none of the three flags yields the
            // zero value, and any other bits are dropped.
            var result = default(WriteoffType);
            // Example: Normal | Supply sets Normal and Supply in the result and leaves Sandglass
            // clear.
            if (writeoffType.HasFlag(CashServerWriteoffType.Normal))
                result |= WriteoffType.Normal;
            if (writeoffType.HasFlag(CashServerWriteoffType.Sandglass))
                result |= WriteoffType.Sandglass;
            if (writeoffType.HasFlag(CashServerWriteoffType.Supply))
                result |= WriteoffType.Supply;
            return result;
        }
    }
}
