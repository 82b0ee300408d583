/*
 * Converts a V10 API identifier-code support result back into the internal result type.
 */
extern alias IxteMexApiV10;
using IdentifierCodeSupportResult = IxteMexApiV10::IxteMex.Api.Data.Orders.IdentifierCodeSupportResult;
using InternalIdentifierCodeSupportResult = Brarovo.CashServer.Services.Data.Orders.IdentifierCodeSupportResult;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class IdentifierCodeSupportResultExtensions
	{
		public static InternalIdentifierCodeSupportResult ConvertFromApi(this IdentifierCodeSupportResult identifierCodeSupportResult)
		{
			// The support flag and the message are copied, and the handler flags go through
			// ConvertFromApi. Handlers is set to null, so no handler list is carried over. A null
			// input throws NullReferenceException.
			return new InternalIdentifierCodeSupportResult
			{
				IsSupported = identifierCodeSupportResult.IsSupported,
				CodeHandlerFlags = identifierCodeSupportResult.CodeHandlerFlags.ConvertFromApi(),
				Message = identifierCodeSupportResult.Message,
				Handlers = null
			};
		}
	}
}
