/*
 * Builds a currency-specific number format and picks the smallest usable coin value for a
 * currency. The format starts as a clone of the current UI culture's settings, so the shared
 * culture object is never changed. The symbol, its position and the decimal digits all come from
 * the currency's flags.
 */
using System;
using System.Globalization;

using Brarovo.Framework.Common.Currency;

namespace IxteMex.Api.Extensions
{
    internal static class CurrencyExtensions
    {
        internal static NumberFormatInfo ToNumberFormatInfo(this ICurrency currency)
        {
            if (currency == null)
            {
                throw new ArgumentNullException(nameof(currency));
            }
            // Cloning gives a writable copy, because the culture's own NumberFormat is shared and
            // may be read-only.
            var numberFormatInfo = (NumberFormatInfo)CultureInfo.CurrentUICulture.NumberFormat.Clone();

            if (currency.ShowCurrency)
            {
                // Reached only when the symbol is shown, so the empty branch never runs; the
                // else below clears the symbol.
                numberFormatInfo.CurrencySymbol = currency.ShowCurrency ? currency.ShortNameForGui : string.Empty;
            }
            else
            {
                numberFormatInfo.CurrencySymbol = string.Empty;
            }

            //Фикс плагинов RK, все равно нельзя хранить новые форматы в CultureInfo.CurrentUICulture.NumberFormat, потом все вернуть обратно - (CurrencyNegativePattern при значения -1 выбрасывает exception во время отображения в UI)
            if (currency.ShowCurrencyAfterSum)
            {
                // Patterns 3 and 8 put the symbol after the amount, as in "5 $" and "-5 $".
                // Patterns 2 and 12 put it before the amount with a space, as in "$ 5" and "$ -5".
                numberFormatInfo.CurrencyPositivePattern = 3;
                numberFormatInfo.CurrencyNegativePattern = 8;
            }
            else
            {
                numberFormatInfo.CurrencyPositivePattern = 2;
                numberFormatInfo.CurrencyNegativePattern = 12;
            }
            if (currency.ShowFractionalPart)
            {
                // Currency digits and plain number digits are both set to the currency's
                // fractional length, so amounts formatted without the symbol round the same way.
                numberFormatInfo.CurrencyDecimalDigits = numberFormatInfo.NumberDecimalDigits =
                    CurrencyHelper.FractionalPartLength(currency);
            }
            else
            {
                numberFormatInfo.CurrencyDecimalDigits = numberFormatInfo.NumberDecimalDigits = 0;
            }
            return numberFormatInfo;
        }

        internal static decimal GetMinimumDenomination(this ICurrency currency)
        {
            // This is the smallest unit implied by the fractional length: 2 digits gives 10^-2 =
            // 0.01.
            var digitsMinimumDenomination = (decimal) Math.Pow(10, -(CurrencyHelper.FractionalPartLength(currency)));
            var minimumDenomination = currency.MinimumDenomination;

            // The configured denomination is used only when it is non-zero and does not divide the
            // digit unit evenly. With 2 digits, a denomination of 0.05 gives 0.01 % 0.05 = 0.01,
            // so 0.05 is returned. A denomination of 0.001 gives 0.01 % 0.001 = 0, so 0.01 is
            // returned. A zero denomination also returns 0.01.
            var isCorrectMinimumDenomination = minimumDenomination != decimal.Zero && digitsMinimumDenomination % minimumDenomination != decimal.Zero;

            return isCorrectMinimumDenomination
                ? minimumDenomination
                : digitsMinimumDenomination;
        }
    }
}
