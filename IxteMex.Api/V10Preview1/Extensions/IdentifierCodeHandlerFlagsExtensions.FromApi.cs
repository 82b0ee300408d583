extern alias IxteMexApiV10Preview1;
using ServerIdentifierCodeHandlerFlags = Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static partial class IdentifierCodeHandlerFlagsExtensions
    {
        /// <summary>
        /// The reverse of <see cref="ConvertToApi"/>: each API flag to the server flag that ConvertToApi
        /// turns into it; None stays None.
        /// </summary>
        public static ServerIdentifierCodeHandlerFlags ConvertFromApi(this IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags flags)
        {
            var result = ServerIdentifierCodeHandlerFlags.None;
            if (flags.HasFlag(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags.Range))
                result |= ServerIdentifierCodeHandlerFlags.RequiresSendToFiscal;
            if (flags.HasFlag(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags.Index))
                result |= ServerIdentifierCodeHandlerFlags.RequiresVerification;
            if (flags.HasFlag(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags.String))
                result |= ServerIdentifierCodeHandlerFlags.RequiresUniqueCode;
            return result;
        }
    }
}
