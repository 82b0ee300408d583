/*
 * Maps the API's fiscal payment type groups onto the cash server's external groups.
 */
using System;
using Brarovo.CashServer.Services.Data.Payment;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V8Preview7.Extensions {
    internal static class ExternalFiscalPaymentTypeExtensions {
        public static ExternalFiscalPaymentTypeGroup ToBrarovoType(
            this FiscalPaymentTypeGroup paymentTypeGroup) {
            // Cash, Card and Bonus each map to the group of the same name.
            switch (paymentTypeGroup) {
                case FiscalPaymentTypeGroup.Cash:
                    return ExternalFiscalPaymentTypeGroup.Cash;
                case FiscalPaymentTypeGroup.Card:
                    return ExternalFiscalPaymentTypeGroup.Card;
                case FiscalPaymentTypeGroup.Bonus:
                    return ExternalFiscalPaymentTypeGroup.Bonus;
                // Any other group value, including one added to the API enum later, throws
                // ArgumentOutOfRangeException instead of being mapped silently.
                default:
                    throw new ArgumentOutOfRangeException(nameof(paymentTypeGroup), paymentTypeGroup, null);
            }
        }
    }
}
