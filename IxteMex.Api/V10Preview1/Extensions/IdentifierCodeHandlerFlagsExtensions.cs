/*
 * Translates the cash server's IdentifierCodeHandlerFlags into the API flags enum. It tests three
 * server flags and ORs one flag into the result for each one that is set.
 */
extern alias IxteMexApiV10Preview1;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Методы расширения для <see cref="IdentifierCodeHandlerFlags"/>
	/// </summary>
	internal static partial class IdentifierCodeHandlerFlagsExtensions
    {
		/// <summary>
		/// Конвертирует <see cref="Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags"/> в <see cref="Data.Orders.IdentifierCodeHandlerFlags"/>
		/// </summary>
		/// <param name="flags">Исходное значение флагов</param>
	    public static IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags flags)
		{
			// Starting from None means an input with none of the tested flags yields None. Server
			// flags not tested below are dropped.
			var result = IdentifierCodeHandlerFlags.None;
            // RequiresSendToFiscal adds Range. For example, RequiresVerification together with
            // RequiresUniqueCode yields Index | String.
            if (flags.HasFlag(Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags.RequiresSendToFiscal))
				result = result | IdentifierCodeHandlerFlags.Range;
            // RequiresVerification adds Index.
            if (flags.HasFlag(Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags.RequiresVerification)) 
				result = result | IdentifierCodeHandlerFlags.Index;
            // RequiresUniqueCode adds String.
            if (flags.HasFlag(Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags.RequiresUniqueCode))
				result = result | IdentifierCodeHandlerFlags.String;

            return result;
	    }
    }
}
