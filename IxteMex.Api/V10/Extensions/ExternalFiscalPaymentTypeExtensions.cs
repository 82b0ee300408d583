/*
 * Maps the API's fiscal payment type group onto the server's external group, with Cash, Card and
 * Prepayment each going to the member of the same name.
 */
using System;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.Data;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10.Extensions
{
    internal static class ExternalFiscalPaymentTypeExtensions
    {
        public static ExternalFiscalPaymentTypeGroup ToBrarovoType(this FiscalPaymentTypeGroup paymentTypeGroup)
        {
            switch (paymentTypeGroup)
            {
                case FiscalPaymentTypeGroup.Cash:
                    return ExternalFiscalPaymentTypeGroup.Cash;
                case FiscalPaymentTypeGroup.Card:
                    return ExternalFiscalPaymentTypeGroup.Card;
                case FiscalPaymentTypeGroup.Prepayment:
                    return ExternalFiscalPaymentTypeGroup.Prepayment;
                // Any other value, such as an undefined number cast into the enum, throws
                // ArgumentOutOfRangeException carrying that value.
                default:
                    throw new ArgumentOutOfRangeException(nameof(paymentTypeGroup), paymentTypeGroup, null);
            }
        }
    }
}
