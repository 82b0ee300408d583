/*
 * Maps the cash server's payment split mode to the API enum through a fixed static lookup table,
 * so a new server mode also needs its own table entry.
 */
extern alias IxteMexApiV7;
using System.Collections.Generic;

using ApiSplitMode = IxteMexApiV7::IxteMex.Api.Data.Payments.PaymentSplitMode;
using CashServerSplitMode = Brarovo.CashServer.Services.Data.PaymentSplitMode;

namespace IxteMex.Api.V7.Extensions
{
	internal static class PaymentSplitModeExtensions
	{
		/// <summary>
		/// The three split modes map one to one; an unmapped value throws KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<CashServerSplitMode, ApiSplitMode> ServerPaymentSplitModeToApiPaymentSplitMode =
			new Dictionary<CashServerSplitMode, ApiSplitMode>
			{
				{ CashServerSplitMode.WholeOrder, ApiSplitMode.NONE },
				{ CashServerSplitMode.SplitByPrice, ApiSplitMode.PER_PAYMENT },
				{ CashServerSplitMode.SplitByDish, ApiSplitMode.BY_ITEMS }
			};

		/// <summary>
		/// Each call is a single dictionary lookup; for example, SplitByPrice becomes PER_PAYMENT
		/// and SplitByDish becomes BY_ITEMS.
		/// </summary>
		public static ApiSplitMode ToApiPaymentSplitMode(this CashServerSplitMode paymentSplitMode)
		{
			// The indexer has no default fallback.
			return ServerPaymentSplitModeToApiPaymentSplitMode[paymentSplitMode];
		}
	}
}
