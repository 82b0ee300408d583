/*
 * Checks a cheque sale's marking data and throws ArgumentException on the first rule broken.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Helpers
{
    public static class Ffd12MarkingHelper
    {
        public static void Validate(ChequeSale sale)
        {
            if (sale == null)
                throw new ArgumentNullException("sale");

            // A sale without the marking block, or with an empty marking code, is rejected
            // outright.
            if (sale.Ffd12 == null || string.IsNullOrEmpty(sale.Ffd12.MarkingCode))
                throw new ArgumentException("No barcodes found");

            // Fractional sales need a proper fraction: both parts set, both positive, and the
            // numerator below the denominator. For example 1/2 passes while 2/2 or 0/3 fail. The
            // unit must also be zero.
            if (sale.Ffd12.IsFractionalAmount)
            {
                if (!sale.Ffd12.AmountNumerator.HasValue)
                    throw new ArgumentException("AmountNumerator must have value");

                if (!sale.Ffd12.AmountDenominator.HasValue)
                    throw new ArgumentException("AmountDenominator must have value ");

                if (sale.Ffd12.AmountNumerator.Value <= 0)
                    throw new ArgumentException("AmountNumerator must be positive");

                if (sale.Ffd12.AmountDenominator.Value <= 0)
                    throw new ArgumentException("AmountDenominator must be positive");

                if (sale.Ffd12.AmountNumerator.Value >= sale.Ffd12.AmountDenominator.Value)
                    throw new ArgumentException("AmountNumerator must be less than AmountDenominator");

                if (sale.Ffd12.Unit != 0)
                    throw new ArgumentException("Unit must equal zero");
            }
        }
    }
}
