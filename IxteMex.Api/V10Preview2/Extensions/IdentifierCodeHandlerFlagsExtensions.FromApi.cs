extern alias IxteMexApiV10;
using IdentifierCodeHandlerFlags = IxteMexApiV10::IxteMex.Api.Data.Orders.IdentifierCodeHandlerFlags;
using InternalIdentifierCodeHandlerFlags = Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static partial class IdentifierCodeHandlerFlagsExtensions
	{
		/// <summary>
		/// The reverse of <see cref="ConvertToApi"/>: each API flag to the server flag that
		/// ConvertToApi turns into it; None stays None.
		/// </summary>
		public static InternalIdentifierCodeHandlerFlags ConvertFromApi(this IdentifierCodeHandlerFlags flags)
		{
			var result = InternalIdentifierCodeHandlerFlags.None;
			if (flags.HasFlag(IdentifierCodeHandlerFlags.Range))
			{
				result |= InternalIdentifierCodeHandlerFlags.RequiresSendToFiscal;
			}
			if (flags.HasFlag(IdentifierCodeHandlerFlags.Index))
			{
				result |= InternalIdentifierCodeHandlerFlags.RequiresVerification;
			}
			if (flags.HasFlag(IdentifierCodeHandlerFlags.String))
			{
				result |= InternalIdentifierCodeHandlerFlags.RequiresUniqueCode;
			}

			return result;
		}
	}
}
