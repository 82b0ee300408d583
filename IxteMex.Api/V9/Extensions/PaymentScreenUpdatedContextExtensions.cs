/*
 * Converts payment screen data from server types to V9 API types. Split modes are looked up in a
 * fixed static table, and guest entries are copied field by field into API objects.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Api.V9.Extensions
{
	static partial class PaymentScreenUpdatedContextExtensions
	{
		/// <summary>
		/// Filled once in the static constructor and only read afterwards.
		/// </summary>
		private static readonly IDictionary<Brarovo.CashServer.Services.Data.PaymentSplitMode, IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentSplitMode> ServerPaymentSplitModeToApiPaymentSplitMode;

		static PaymentScreenUpdatedContextExtensions()
		{
			// Holds exactly three pairs that match by name. A server split mode missing from this
			// table has no API equivalent.
			ServerPaymentSplitModeToApiPaymentSplitMode = new Dictionary<Brarovo.CashServer.Services.Data.PaymentSplitMode, IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentSplitMode>
			                                              {
				                                              { Brarovo.CashServer.Services.Data.PaymentSplitMode.AllInOne, IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentSplitMode.AllInOne },
				                                              { Brarovo.CashServer.Services.Data.PaymentSplitMode.HalvesSplit, IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentSplitMode.HalvesSplit },
				                                              { Brarovo.CashServer.Services.Data.PaymentSplitMode.ItemByItem, IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentSplitMode.ItemByItem }
			                                              };
		}

		/// <summary>
		/// Works by direct table lookup.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentSplitMode ToApiPaymentSplitMode(
			this Brarovo.CashServer.Services.Data.PaymentSplitMode paymentSplitMode)
		{
			// The dictionary indexer throws KeyNotFoundException for a mode that is not in the
			// table.
			return ServerPaymentSplitModeToApiPaymentSplitMode[paymentSplitMode];
		}

		/// <summary>
		/// Preserves the order of the input. An empty input gives an empty array.
		/// </summary>
		public static IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.OperationContexts.PaymentScreenGuestInfo> ToApiPaymentScreenGuestInfo(
			this IReadOnlyCollection<Brarovo.CashServer.Services.Api.PaymentScreenGuestInfo> paymentScreenGuestInfos)
		{
			// ToArray materializes the projection once, so enumerating the result repeatedly does
			// not create new guest info objects each time.
			return paymentScreenGuestInfos
				.Select(x => new IxteMexApiV9::IxteMex.Api.OperationContexts.PaymentScreenGuestInfo(x.GuestId, x.ResultSum, x.IsEInvoice, x.IsProcessed))
				.ToArray();
		}
	}
}
