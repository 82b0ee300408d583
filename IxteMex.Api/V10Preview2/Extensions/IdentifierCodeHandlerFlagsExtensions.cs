/*
 * Translates the internal identifier-code handler flags into the V10 API flag set. It tests each
 * internal flag and ORs in the matching API flag.
 */
extern alias IxteMexApiV10;
using IdentifierCodeHandlerFlags = IxteMexApiV10::IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags;
using InternalIdentifierCodeHandlerFlags = Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static partial class IdentifierCodeHandlerFlagsExtensions
	{
		public static IdentifierCodeHandlerFlags ConvertToApi(this InternalIdentifierCodeHandlerFlags flags)
		{
			// Starting from None means an input with none of the three flags returns None. Any
			// other internal flags are dropped. For example, RequiresSendToFiscal plus
			// RequiresUniqueCode gives Range | String.
			var result = IdentifierCodeHandlerFlags.None;
			if (flags.HasFlag(InternalIdentifierCodeHandlerFlags.RequiresSendToFiscal))
			{
				result |= IdentifierCodeHandlerFlags.Range;
			}
			if (flags.HasFlag(InternalIdentifierCodeHandlerFlags.RequiresVerification))
			{
				result |= IdentifierCodeHandlerFlags.Index;
			}
			if (flags.HasFlag(InternalIdentifierCodeHandlerFlags.RequiresUniqueCode))
			{
				result |= IdentifierCodeHandlerFlags.String;
			}

			return result;
		}
	}
}
