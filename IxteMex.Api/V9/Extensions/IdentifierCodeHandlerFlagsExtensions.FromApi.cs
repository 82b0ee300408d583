extern alias IxteMexApiV9;
using CashServerIdentifierCodeHandlerFlags = Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags;
using ApiIdentifierCodeHandlerFlags = IxteMexApiV9::IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags;

namespace IxteMex.Api.V9.Extensions
{
    internal static partial class IdentifierCodeHandlerFlagsExtensions
    {
        /// <summary>
        /// The reverse of <see cref="ConvertToApi"/>: bit by bit, each API flag to the server flag
        /// that ConvertToApi turns into it; NONE gives None.
        /// </summary>
        public static CashServerIdentifierCodeHandlerFlags ConvertFromApi(this ApiIdentifierCodeHandlerFlags flags)
        {
            var result = CashServerIdentifierCodeHandlerFlags.None;
            if (flags.HasFlag(ApiIdentifierCodeHandlerFlags.GENERIC_CODE))
                result |= CashServerIdentifierCodeHandlerFlags.GENERIC_CODE;

            if (flags.HasFlag(ApiIdentifierCodeHandlerFlags.TECHNICAL_CODE))
                result |= CashServerIdentifierCodeHandlerFlags.TECHNICAL_CODE;

            if (flags.HasFlag(ApiIdentifierCodeHandlerFlags.PREORDER_CODE))
                result |= CashServerIdentifierCodeHandlerFlags.PREORDER_CODE;
            return result;
        }
    }
}
