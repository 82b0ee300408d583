// ReSharper disable once CheckNamespace

namespace IxteMex.Api.Extensions
{
    using System;
    using System.Globalization;

    using Brarovo.Common;
    using Brarovo.Framework.Common.Currency;

    internal static class CurrencyExtensions
    {
        internal static NumberFormatInfo ToNumberFormatInfo(this ICurrency currency)
        {
            if(currency == null)
                throw new ArgumentNullException(nameof(currency));

            // создаем NumberFormatInfo на основе текущей культуры, чтобы сохранить разделителей групп разрядов, отрицательных знаков и т.д.
            var nfi = (NumberFormatInfo)CultureInfo.CurrentUICulture.NumberFormat.Clone();

            // устанавливаем знак валюты
            nfi.CurrencySymbol = currency.ShowCurrency ? currency.ShortNameForGui : string.Empty;

            // "схема" денег: за деньгами или перед. Значения и варианты схем взяты из CurrencyConverterMarkupExtension.
            if (currency.ShowCurrencyAfterSum)
            {
                // Pattern 3 is "n $" and pattern 8 is "-n $", so the symbol follows the sum.
                nfi.CurrencyPositivePattern = 3;
                nfi.CurrencyNegativePattern = 8; 
            }
            else
            {
                // Pattern 2 is "$ n" and pattern 12 is "$ -n", so the symbol precedes the sum.
                nfi.CurrencyPositivePattern = 2;
                nfi.CurrencyNegativePattern = 12;
            }

            // количество знаков после запятой. Если копейка не отображается, отключаем дробную часть.
            if (currency.ShowFractionalPart)
                nfi.CurrencyDecimalDigits = nfi.NumberDecimalDigits = currency.FractionalPartLength();
            else
                nfi.CurrencyDecimalDigits = nfi.NumberDecimalDigits = 0;

            return nfi;
        }

        internal static decimal GetMinimumDenomination(this ICurrency currency) {
            // Example: 2 fractional digits gives 0.01.
            var fromFractionalPart = (decimal) Math.Pow(10, -currency.FractionalPartLength());
            var definedValue = currency.MinimumDenomination;
            // Zero means undefined. A defined value is kept only when it does not evenly divide
            // the fractional step: 0.01 % 0.005 is 0, so 0.01 is returned, while a defined 0.05 is
            // kept as is.
            if (definedValue == decimal.Zero || fromFractionalPart % definedValue == decimal.Zero) {
                return fromFractionalPart;
            }

            return definedValue;
        }
    }
}
