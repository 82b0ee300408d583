/*
 * Maps the V8 API fiscal payment type group to the server's external fiscal payment type group.
 */
extern alias IxteMexApiV8;
using System;
using Brarovo.CashServer.Services.Data.Payment;
using IxteMexApiV8::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V8.Extensions
{
    internal static class ExternalFiscalPaymentTypeExtensions
    {
        public static ExternalFiscalPaymentTypeGroup ToBrarovoType(this FiscalPaymentTypeGroup paymentTypeGroup)
        {
            switch (paymentTypeGroup)
            {
                case FiscalPaymentTypeGroup.CASH:
                    return ExternalFiscalPaymentTypeGroup.Cash;
                case FiscalPaymentTypeGroup.ELECTRON:
                    // The API's ELECTRON group becomes the server's NonCash, while the other two
                    // map by name.
                    return ExternalFiscalPaymentTypeGroup.NonCash;
                case FiscalPaymentTypeGroup.CARD:
                    return ExternalFiscalPaymentTypeGroup.Card;
                default:
                    // Any other group value, such as an integer cast to the enum, throws.
                    throw new ArgumentOutOfRangeException(nameof(paymentTypeGroup), paymentTypeGroup, null);
            }
        }
    }
}
