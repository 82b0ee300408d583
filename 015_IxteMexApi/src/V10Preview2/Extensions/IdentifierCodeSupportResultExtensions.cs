using IdentifierCodeSupportResult = IxteMex.Api.Data.Orders.IdentifierCodeSupportResult;
using InternalIdentifierCodeSupportResult = Brarovo.CashServer.Services.Data.Orders.IdentifierCodeSupportResult;

namespace IxteMex.Api.V10Preview2.Extensions
{
	internal static class IdentifierCodeSupportResultExtensions
	{
		public static InternalIdentifierCodeSupportResult ConvertFromApi(this IdentifierCodeSupportResult identifierCodeSupportResult)
		{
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
