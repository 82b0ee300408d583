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
				{ CashServerSplitMode.NONE, ApiSplitMode.NONE },
				{ CashServerSplitMode.PER_PAYMENT, ApiSplitMode.PER_PAYMENT },
				{ CashServerSplitMode.BY_ITEMS, ApiSplitMode.BY_ITEMS }
			};

		public static ApiSplitMode ToApiPaymentSplitMode(this CashServerSplitMode paymentSplitMode)
		{
			return ServerPaymentSplitModeToApiPaymentSplitMode[paymentSplitMode];
		}
	}
}
