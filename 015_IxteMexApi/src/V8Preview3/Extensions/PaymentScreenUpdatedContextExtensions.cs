/*
 * Maps the server's payment split mode onto the API's split mode through a fixed lookup table.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V8Preview3.Extensions
{
    static class PaymentScreenUpdatedContextExtensions
    {
        /// <summary>
        /// The table covers None, Guest and Order. It is built once, when the class is first used,
        /// and is only read after that.
        /// </summary>
        private static readonly Dictionary<PaymentSplitMode, IxteMex.Api.Data.Payments.PaymentSplitMode>
            ServerPaymentSplitModeToApiPaymentSplitMode = new Dictionary<PaymentSplitMode, IxteMex.Api.Data.Payments.PaymentSplitMode>
                                                          {
                                                              {PaymentSplitMode.None, IxteMex.Api.Data.Payments.PaymentSplitMode.None},
                                                              {PaymentSplitMode.Guest, IxteMex.Api.Data.Payments.PaymentSplitMode.Guest},
                                                              {PaymentSplitMode.Order, IxteMex.Api.Data.Payments.PaymentSplitMode.Order}
                                                          };

        public static IxteMex.Api.Data.Payments.PaymentSplitMode ToApiPaymentSplitMode(this PaymentSplitMode paymentSplitMode)
        {
            // The indexer throws KeyNotFoundException for any server value missing from the table,
            // so no unmapped mode ever falls through to a default.
            return ServerPaymentSplitModeToApiPaymentSplitMode[paymentSplitMode];
        }
    }
}
