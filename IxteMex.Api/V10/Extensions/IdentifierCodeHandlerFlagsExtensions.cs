/*
 * Translates server identifier-code handler flags into API flags bit by bit, each server flag that
 * is set turning on one API flag.
 */
using ServerIdentifierCodeHandlerFlags = Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags;

namespace IxteMex.Api.V10.Extensions
{
    internal static partial class IdentifierCodeHandlerFlagsExtensions
    {
        public static IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags ConvertToApi(this ServerIdentifierCodeHandlerFlags flags)
        {
            // Starting from None means a server value with none of the three tested flags yields
            // None, and any other server bits are dropped; for example, RequiresVerification plus
            // RequiresUniqueCode gives Index plus String.
            var apiFlags = IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags.None;
            if (flags.HasFlag(ServerIdentifierCodeHandlerFlags.RequiresSendToFiscal))
                apiFlags |= IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags.Range;

            if (flags.HasFlag(ServerIdentifierCodeHandlerFlags.RequiresVerification))
                apiFlags |= IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags.Index;

            if (flags.HasFlag(ServerIdentifierCodeHandlerFlags.RequiresUniqueCode))
                apiFlags |= IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags.String;
            return apiFlags;
        }
    }
}
