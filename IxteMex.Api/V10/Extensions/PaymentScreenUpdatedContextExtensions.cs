/*
 * Turns payment-screen data from the cash server into API types. Split modes go through a fixed
 * lookup table, and guest info collections are copied into new API objects.
 */
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using IxteMex.Api.OperationContexts;

namespace IxteMex.Api.V10.Extensions
{
	internal static class PaymentScreenUpdatedContextExtensions
	{
		/// <summary>
		/// Only three server modes have entries. WholeOrder maps to the API's Default, not to a
		/// value of the same name.
		/// </summary>
		private static readonly Dictionary<PaymentSplitMode, Api.Data.Payments.PaymentSplitMode> ServerPaymentSplitModeToApiPaymentSplitMode =
			new Dictionary<PaymentSplitMode, Api.Data.Payments.PaymentSplitMode>
			{
				{PaymentSplitMode.CuisineType, Api.Data.Payments.PaymentSplitMode.CuisineType},
				{PaymentSplitMode.WholeOrder, Api.Data.Payments.PaymentSplitMode.Default},
				{PaymentSplitMode.ByGuests, Api.Data.Payments.PaymentSplitMode.Guest}
			};

		/// <summary>
		/// This is an indexer lookup, so a mode with no entry in the table throws
		/// KeyNotFoundException instead of falling back to a default.
		/// </summary>
		public static Api.Data.Payments.PaymentSplitMode ToApiPaymentSplitMode(this PaymentSplitMode paymentSplitMode)
		   => ServerPaymentSplitModeToApiPaymentSplitMode[paymentSplitMode];

		/// <summary>
		/// Returns an array copy in input order, with one PaymentScreenGuestInfo for each input.
		/// The guest id, result sum, e-invoice flag and processed flag are passed by position.
		/// </summary>
		public static IReadOnlyCollection<PaymentScreenGuestInfo> ToApiPaymentScreenGuestInfo(
			this IReadOnlyCollection<Brarovo.CashServer.Services.Api.PaymentScreenGuestInfo> paymentScreenGuestInfos)
			=> paymentScreenGuestInfos.Select(x =>
					new PaymentScreenGuestInfo(x.GuestId, x.ResultSum, x.IsEInvoice, x.IsProcessed))
				.ToArray();
	}
}
