/*
 * Turns an API identifier code support result back into the cash-server type.
 */
extern alias IxteMexApiV9;
using CashServerIdentifierCodeSupportResult = Brarovo.CashServer.Services.Data.Orders.IdentifierCodeSupportResult;
using ApiIdentifierCodeSupportResult = IxteMexApiV9::IxteMex.Api.Data.Orders.IdentifierCodeSupportResult;

namespace IxteMex.Api.V9.Extensions
{
    internal static class IdentifierCodeSupportResultExtensions
    {
        public static CashServerIdentifierCodeSupportResult ConvertFromApi(this ApiIdentifierCodeSupportResult identifierCodeSupportResult)
        {
            // Builds a new server object that copies IsSupported and Message, converts the flags
            // with ConvertFromApi, and always sets Handlers to null.
            return new CashServerIdentifierCodeSupportResult()
            {
                IsSupported = identifierCodeSupportResult.IsSupported,
                CodeHandlerFlags = identifierCodeSupportResult.CodeHandlerFlags.ConvertFromApi(),
                Message = identifierCodeSupportResult.Message,
                Handlers = null,
            };
        }
    }
}
