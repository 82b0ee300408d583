/*
 * Converts the API's IdentifierCodeSupportResult into the server's type. It copies IsSupported and
 * Message, converts the flags through ConvertFromApi, and leaves Handlers null.
 */
extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Методы расширения для <see cref="Data.Orders.IdentifierCodeSupportResult"/>
	/// </summary>
	internal static class IdentifierCodeSupportResultExtensions
	{
		/// <summary>
		/// Конвертирует <see cref="Data.Orders.IdentifierCodeSupportResult"/> в <see cref="Brarovo.CashServer.Services.Data.Orders.IdentifierCodeSupportResult"/>
		/// </summary>
		/// <param name="identifierCodeSupportResult">Исходный <see cref="Data.Orders.IdentifierCodeSupportResult"/></param>
		public static Brarovo.CashServer.Services.Data.Orders.IdentifierCodeSupportResult ConvertFromApi(this IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IdentifierCodeSupportResult identifierCodeSupportResult)
		{
			// Handlers is always null in the result, so server code that needs handlers must
			// supply them itself.
			return new Brarovo.CashServer.Services.Data.Orders.IdentifierCodeSupportResult
			{
				IsSupported = identifierCodeSupportResult.IsSupported,
				CodeHandlerFlags = identifierCodeSupportResult.CodeHandlerFlags.ConvertFromApi(),
				Message = identifierCodeSupportResult.Message,
				Handlers = null
			};
		}
	}
}
