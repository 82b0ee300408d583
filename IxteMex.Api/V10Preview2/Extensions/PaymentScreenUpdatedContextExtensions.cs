/*
 * Maps server payment split modes and payment-screen guest info onto their API counterparts. The
 * split mode is converted by a lookup in a static dictionary, and each guest info is copied field
 * by field into a new array.
 */
extern alias IxteMexApiV10;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.OperationContexts;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class PaymentScreenUpdatedContextExtensions
	{
		public static PaymentSplitMode ToApiPaymentSplitMode(this Brarovo.CashServer.Services.Data.PaymentSplitMode paymentSplitMode)
		{
			// The dictionary indexer throws KeyNotFoundException for any mode missing from the
			// table. For example, WholeOrder comes back as Default and ByGuests as Guest.
			return ServerPaymentSplitModeToApiPaymentSplitMode[paymentSplitMode];
		}

		private static readonly Dictionary<Brarovo.CashServer.Services.Data.PaymentSplitMode, PaymentSplitMode> ServerPaymentSplitModeToApiPaymentSplitMode =
			new Dictionary<Brarovo.CashServer.Services.Data.PaymentSplitMode, PaymentSplitMode>
			{
				{Brarovo.CashServer.Services.Data.PaymentSplitMode.WholeOrder, PaymentSplitMode.Default},
				{Brarovo.CashServer.Services.Data.PaymentSplitMode.CuisineType, PaymentSplitMode.CuisineType},
				{Brarovo.CashServer.Services.Data.PaymentSplitMode.ByGuests, PaymentSplitMode.Guest}
			};

		public static IReadOnlyCollection<PaymentScreenGuestInfo> ToApiPaymentScreenGuestInfo(this IReadOnlyCollection<Brarovo.CashServer.Services.Api.PaymentScreenGuestInfo> paymentScreenGuestInfos)
		{
			// ToArray materialises the projection once, so callers get a fixed snapshot instead of
			// a query that reruns on each enumeration. An empty input gives an empty array, and a
			// null input makes Select throw ArgumentNullException.
			return paymentScreenGuestInfos.Select(x => new PaymentScreenGuestInfo(guestId: x.GuestId,
				resultSum: x.ResultSum, isEInvoice: x.IsEInvoice, isProcessed: x.IsProcessed)).ToArray();
		}
	}
}
