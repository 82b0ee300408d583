/*
 * Turns an API identifier-code support result into the server's form, copying IsSupported and
 * Message, converting CodeHandlerFlags through its ConvertFromApi extension, and always leaving
 * Handlers null.
 */
using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Api.V10.Extensions
{
    internal static class IdentifierCodeSupportResultExtensions
    {
        public static IdentifierCodeSupportResult ConvertFromApi(this IxteMex.Api.Data.Orders.IdentifierCodeSupportResult identifierCodeSupportResult)
        {
            return new IdentifierCodeSupportResult
            {
                IsSupported = identifierCodeSupportResult.IsSupported,
                CodeHandlerFlags = identifierCodeSupportResult.CodeHandlerFlags.ConvertFromApi(),
                Message = identifierCodeSupportResult.Message,
                Handlers = null
            };
        }
    }
}
