/*
 * Converts cash-server identifier code handler flags to the API flags, one flag at a time.
 */
extern alias IxteMexApiV9;
using CashServerIdentifierCodeHandlerFlags = Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags;
using ApiIdentifierCodeHandlerFlags = IxteMexApiV9::IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags;

namespace IxteMex.Api.V9.Extensions
{
    /// <summary>Преобразователь флагов идентификаторов кодов.</summary>
    internal static partial class IdentifierCodeHandlerFlagsExtensions
    {
        /// <summary>
        ///     Возвращает флаги идентификаторов кодов для API.
        /// </summary>
        public static ApiIdentifierCodeHandlerFlags ConvertToApi(this CashServerIdentifierCodeHandlerFlags flags)
        {
            // Starts from NONE and adds each of the three known flags found in the input, so any
            // other server bits are dropped. For example, GENERIC_CODE | PREORDER_CODE becomes API
            // GENERIC_CODE | PREORDER_CODE, and an input with none of the three set gives NONE.
            var result = ApiIdentifierCodeHandlerFlags.NONE;
            if (flags.HasFlag(CashServerIdentifierCodeHandlerFlags.GENERIC_CODE))
            {
                result |= ApiIdentifierCodeHandlerFlags.GENERIC_CODE;
            }
            if (flags.HasFlag(CashServerIdentifierCodeHandlerFlags.TECHNICAL_CODE))
            {
                result |= ApiIdentifierCodeHandlerFlags.TECHNICAL_CODE;
            }

            if (flags.HasFlag(CashServerIdentifierCodeHandlerFlags.PREORDER_CODE))
            {
                result |= ApiIdentifierCodeHandlerFlags.PREORDER_CODE;
            }

            return result;
        }
    }
}
