using ServerIdentifierCodeHandlerFlags = Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags;

namespace IxteMex.Api.V10.Extensions
{
    internal static partial class IdentifierCodeHandlerFlagsExtensions
    {
        /// <summary>
        /// The reverse of <see cref="ConvertToApi"/>: bit by bit, each API flag to the server flag
        /// that ConvertToApi turns into it; None stays None.
        /// </summary>
        public static ServerIdentifierCodeHandlerFlags ConvertFromApi(this IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags flags)
        {
            var serverFlags = ServerIdentifierCodeHandlerFlags.None;
            if (flags.HasFlag(IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags.Range))
                serverFlags |= ServerIdentifierCodeHandlerFlags.RequiresSendToFiscal;

            if (flags.HasFlag(IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags.Index))
                serverFlags |= ServerIdentifierCodeHandlerFlags.RequiresVerification;

            if (flags.HasFlag(IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags.String))
                serverFlags |= ServerIdentifierCodeHandlerFlags.RequiresUniqueCode;
            return serverFlags;
        }
    }
}
