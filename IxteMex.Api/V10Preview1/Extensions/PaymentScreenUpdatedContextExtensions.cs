/*
 * Converts payment-screen data from cash server types into API types: the split mode through a
 * fixed lookup table, and guest entries through a field-by-field copy into new immutable objects.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.OperationContexts;
using FrontPaymentSplitMode = Brarovo.CashServer.Services.Data.PaymentSplitMode;
using CashserverPaymentScreenGuestInfo = Brarovo.CashServer.Services.Api.PaymentScreenGuestInfo;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class PaymentScreenUpdatedContextExtensions
    {
        /// <summary>
        /// Only three split modes are mapped: WholeOrder becomes Default, CuisineType keeps its
        /// name, and ByGuests becomes Guest.
        /// </summary>
        private static readonly IReadOnlyDictionary<FrontPaymentSplitMode, PaymentSplitMode>
            ServerPaymentSplitModeToApiPaymentSplitMode = new Dictionary<FrontPaymentSplitMode, PaymentSplitMode>
            {
                {FrontPaymentSplitMode.WholeOrder, PaymentSplitMode.Default},
                {FrontPaymentSplitMode.CuisineType, PaymentSplitMode.CuisineType},
                {FrontPaymentSplitMode.ByGuests, PaymentSplitMode.Guest}
            };

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for any split mode that is missing
        /// from the table above.
        /// </summary>
        public static PaymentSplitMode ToApiPaymentSplitMode(this FrontPaymentSplitMode paymentSplitMode) =>
            ServerPaymentSplitModeToApiPaymentSplitMode[paymentSplitMode];

        /// <summary>
        /// Each guest entry keeps its id, result sum, e-invoice flag and processed flag. The result
        /// is materialised as an array, so it is a snapshot rather than a lazy query that reruns on
        /// each enumeration.
        /// </summary>
        public static IReadOnlyCollection<PaymentScreenGuestInfo> ToApiPaymentScreenGuestInfo(this IReadOnlyCollection<CashserverPaymentScreenGuestInfo> paymentScreenGuestInfos)
            => paymentScreenGuestInfos.Select(
                x => new PaymentScreenGuestInfo(x.GuestId, x.ResultSum, x.IsEInvoice, x.IsProcessed)).ToArray();
    }
}
