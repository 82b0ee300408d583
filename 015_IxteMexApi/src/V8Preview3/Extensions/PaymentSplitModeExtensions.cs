/*
 * Translates the cash server's payment split mode into the API's payment split mode of the same
 * name through a fixed lookup table.
 */
using System.Collections.Generic;
using ServerPaymentSplitMode = Brarovo.CashServer.Services.Data.PaymentSplitMode;
using ApiPaymentSplitMode = IxteMex.Api.Data.Payments.PaymentSplitMode;

namespace IxteMex.Api.V8Preview3.Extensions {
    internal static class PaymentSplitModeExtensions {
        /// <summary>
        /// Uses the dictionary indexer, so a server value with no entry in the table throws
        /// KeyNotFoundException instead of returning a default.
        /// </summary>
        public static ApiPaymentSplitMode ToApiPaymentSplitMode(this ServerPaymentSplitMode paymentSplitMode) => ServerPaymentSplitModeToApiPaymentSplitMode[paymentSplitMode];

            /// <summary>
            /// Has three entries, one per server value, each mapped to its same-named API value.
            /// </summary>
            private static readonly Dictionary<ServerPaymentSplitMode, ApiPaymentSplitMode> ServerPaymentSplitModeToApiPaymentSplitMode =
            new Dictionary<ServerPaymentSplitMode, ApiPaymentSplitMode>
            {
                {ServerPaymentSplitMode.Separately, ApiPaymentSplitMode.Separately },
                {ServerPaymentSplitMode.Combined, ApiPaymentSplitMode.Combined },
                {ServerPaymentSplitMode.All, ApiPaymentSplitMode.All }
            };
    }
}
