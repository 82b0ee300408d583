using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Humanizer;
using Brarovo.Framework.Properties;

namespace Brarovo.Framework.Common.Currency
{
    /// <summary>
    /// Rounds, converts and shows money in the currency of the restaurant, which the resolver set by
    /// <see cref="SetCurrencyProviderResolver"/> gives. A currency with a minimum denomination rounds
    /// sums to a multiple of it; one without rounds them to the money precision.
    /// </summary>
    public static class CurrencyHelper
    {
        /// <summary>The largest sum a pay-in or pay-out may take.</summary>
        public const decimal MaxPayInOutSum = 9999999999m;

        /// <summary>A currency with fewer own denominations than this shows <see cref="CurrencyDenominations"/>.</summary>
        public const int DenominationsMinimumCount = 4;

        /// <summary>The digits money is kept with when no provider says otherwise.</summary>
        public const int DefaultMoneyPrecision = 2;

        private static Func<ICurrencyProvider> currencyProviderResolver;

        /// <summary>The common banknotes offered when a currency has too few of its own.</summary>
        public static List<int> CurrencyDenominations { get; } = new List<int> { 10, 50, 100, 500, 1000, 5000 };

        public static void SetCurrencyProviderResolver(Func<ICurrencyProvider> resolver)
        {
            currencyProviderResolver = resolver ?? throw new ArgumentNullException(nameof(resolver));
        }

        public static ICurrencyProvider CurrencyProvider
        {
            get
            {
                var resolver = currencyProviderResolver
                    ?? throw new InvalidOperationException("The currency provider resolver is not set.");
                return resolver();
            }
        }

        private static int MoneyPrecision => currencyProviderResolver == null ? DefaultMoneyPrecision : CurrencyProvider.MoneyPrecision;

        public static decimal CurrentCurrencyMinimumDenomination => CurrencyProvider.Currency.MinimumDenomination;

        public static int CurrentCurrencyFractionalPartLength => FractionalPartLength(CurrencyProvider.Currency);

        /// <summary>The short name of the currency shown on screen.</summary>
        public static string GuiCurrencyName => CurrencyProvider.Currency.ShortNameForGui;

        /// <summary>
        /// True when sums are kept to the money precision only, so a cash register that multiplies
        /// price by amount gets back the same sum.
        /// </summary>
        public static bool CalculateItemSumOnCashRegister => CurrentCurrencyMinimumDenomination == 0m;

        /// <summary>
        /// The count of fractional digits of the currency's sums: the digits of its minimum
        /// denomination (0.05 gives 2, 10 gives -1), or the money precision when it has none.
        /// </summary>
        public static int FractionalPartLength(ICurrency currency)
        {
            if (currency == null)
                throw new ArgumentNullException(nameof(currency));
            var denomination = currency.MinimumDenomination;
            if (denomination <= 0m)
                return MoneyPrecision;
            var length = 0;
            while (decimal.Truncate(denomination) != denomination)
            {
                denomination *= 10m;
                length++;
            }
            while (length == 0 && denomination >= 10m && denomination % 10m == 0m)
            {
                denomination /= 10m;
                length--;
            }
            return length;
        }

        /// <summary>
        /// Rounds a sum to what the currency can pay; a midpoint goes away from zero when
        /// <paramref name="toUpperRound"/>, else toward it (185.175 gives 185.18 or 185.17).
        /// </summary>
        public static decimal CurrencySpecificMoneyRound(this decimal sum, bool toUpperRound = true)
        {
            return CurrencySpecificMoneyRound(sum, CurrencyProvider.Currency, toUpperRound);
        }

        public static decimal CurrencySpecificMoneyRound(this decimal sum, ICurrency currency, bool toUpperRound = true)
        {
            return RoundToStep(sum, currency, toUpperRound, null);
        }

        /// <summary>Rounds a sum to the money precision, whatever the minimum denomination (for prices and VAT).</summary>
        public static decimal CurrencySpecificFractionalMoneyRound(this decimal sum, bool toUpperRound = true)
        {
            return Round(sum, MoneyPrecision, toUpperRound);
        }

        public static decimal CurrencySpecificMoneyFloor(this decimal sum, ICurrency currency = null)
        {
            return RoundToStep(sum, currency ?? CurrencyProvider.Currency, true, Math.Floor);
        }

        public static decimal CurrencySpecificMoneyCeiling(this decimal sum, ICurrency currency = null)
        {
            return RoundToStep(sum, currency ?? CurrencyProvider.Currency, true, Math.Ceiling);
        }

        /// <summary>The smallest sum of the currency: its minimum denomination or one unit of its last digit.</summary>
        public static decimal GetMinimalCurrencyValue(this ICurrency currency)
        {
            return currency.MinimumDenomination > 0m ? currency.MinimumDenomination : Step(FractionalPartLength(currency));
        }

        /// <summary>True when the sum is already rounded to what the currency can pay.</summary>
        public static bool IsValidMoneyValue(decimal sum)
        {
            return CurrencySpecificMoneyRound(sum) == sum;
        }

        /// <summary>A sum in an additional currency turned into the restaurant's currency at the given rate.</summary>
        public static decimal GetSumInCurrentCurrency(decimal rate, decimal sumInAdditionalCurrency)
        {
            return CurrencySpecificMoneyRound(sumInAdditionalCurrency * rate);
        }

        /// <summary>A sum of the restaurant's currency turned into an additional currency at the given rate.</summary>
        public static decimal GetSumInAdditionalCurrency(this ICurrency additionalCurrency, decimal rate, decimal sum)
        {
            if (rate == 0m)
                throw new ArgumentOutOfRangeException(nameof(rate), rate, "A currency rate cannot be zero.");
            return CurrencySpecificMoneyRound(sum / rate, additionalCurrency);
        }

        /// <summary>
        /// Splits <paramref name="sum"/> in proportion to <paramref name="weights"/>, each share rounded
        /// to what the currency can pay, the shares adding up exactly to the sum.
        /// </summary>
        public static IReadOnlyList<decimal> CurrencySpecificDistributeUniformly(this IReadOnlyList<decimal> weights, decimal sum)
        {
            var currency = CurrencyProvider.Currency;
            return Distribute(weights, sum, GetMinimalCurrencyValue(currency));
        }

        /// <summary>As <see cref="CurrencySpecificDistributeUniformly"/>, the shares kept to the money precision.</summary>
        public static IReadOnlyList<decimal> CurrencySpecificFractionalDistributeUniformly(this IReadOnlyList<decimal> weights, decimal sum)
        {
            return Distribute(weights, sum, Step(MoneyPrecision));
        }

        /// <summary>Shows a sum in the restaurant's currency.</summary>
        public static string MoneyToString(this decimal sum, bool? showCurrency = null, bool showFractionalPart = true, bool includeCurrencyName = false)
        {
            return MoneyToString(sum, CurrencyProvider.Currency, showCurrency, showFractionalPart, includeCurrencyName);
        }

        /// <summary>
        /// Shows a sum in the given currency. The fractional digits are left out when the currency or
        /// the caller hides them and the sum is whole. The currency sign (its short name with
        /// <paramref name="includeCurrencyName"/>) is shown when <paramref name="showCurrency"/> says
        /// so, or, when that is null, as the currency says; it stands before or after the sum as the
        /// currency says.
        /// </summary>
        public static string MoneyToString(this decimal sum, ICurrency currency, bool? showCurrency = null, bool showFractionalPart = true, bool includeCurrencyName = false)
        {
            if (currency == null)
                throw new ArgumentNullException(nameof(currency));
            var digits = Math.Max(FractionalPartLength(currency), 0);
            if ((!showFractionalPart || !currency.ShowFractionalPart) && decimal.Truncate(sum) == sum)
                digits = 0;
            var text = sum.ToString("N" + digits, CultureInfo.CurrentCulture);
            var sign = includeCurrencyName ? currency.ShortName : currency.ShortNameForGui;
            if (!(showCurrency ?? currency.ShowCurrency) || string.IsNullOrEmpty(sign))
                return text;
            return currency.ShowCurrencyAfterSum ? text + " " + sign : sign + " " + text;
        }

        /// <summary>A sum with the short name of the restaurant's currency after it.</summary>
        public static string MoneyToShortCurrencyString(decimal sum)
        {
            return sum.MoneyToShortString();
        }

        /// <summary>A sum with the short name of its currency (the restaurant's when none is given) after it.</summary>
        public static string MoneyToShortString(this decimal sum, ICurrency currency = null)
        {
            currency = currency ?? CurrencyProvider.Currency;
            return MoneyToString(sum, currency, false) + " " + currency.ShortName;
        }

        /// <summary>A discount value: a fixed sum as money, a percent with up to two fractional digits.</summary>
        public static string MoneyToDiscountString(decimal value, bool isFixed)
        {
            return isFixed ? MoneyToString(value) : value.ToString("0.##", CultureInfo.CurrentCulture);
        }

        /// <summary>The grammatical case a currency name is written in.</summary>
        public enum Case
        {
            Nominative,
            Genitive,
            Dative
        }

        /// <summary>
        /// The name of the restaurant's currency in the case, from the currency resources; its short
        /// name when they hold none for it.
        /// </summary>
        public static string GetCurrencyNameType(Case nameCase)
        {
            var currency = CurrencyProvider.Currency;
            return CurrencyResources.GetName(currency.IsoName, nameCase.ToString()) ?? currency.ShortName;
        }

        /// <summary>
        /// A sum written out for the Russian forms (invoice, consignment note): the whole units in
        /// Russian words with a capital first letter, the currency's unit in the form the count takes,
        /// then the fractional part in digits with its unit: 1234.56 roubles gives
        /// "Одна тысяча двести тридцать четыре рубля 56 копеек". A currency whose unit words are not
        /// known here has its short name after the words and the fractional digits after it.
        /// </summary>
        public static string CreateCurrencyStr(decimal sum)
        {
            var currency = CurrencyProvider.Currency;
            var digits = Math.Max(FractionalPartLength(currency), 0);
            var scale = Step(-digits);
            var whole = decimal.Truncate(Math.Abs(sum));
            var fraction = Math.Round((Math.Abs(sum) - whole) * scale, MidpointRounding.AwayFromZero);
            if (fraction == scale)
            {
                whole++;
                fraction = 0m;
            }

            var words = ((long)whole).ToWords(RussianCulture);
            var text = new StringBuilder(sum < 0m ? "минус " + words : words);
            text[0] = char.ToUpper(text[0], RussianCulture);
            RussianUnitForms.TryGetValue(currency.IsoName ?? string.Empty, out var forms);
            text.Append(' ').Append(forms.Whole == null ? currency.ShortName : ((int)(whole % 100m)).SelectWordFormAccordingToCount(forms.Whole));
            if (digits > 0)
            {
                text.Append(' ').Append(((int)fraction).ToString("D" + digits, CultureInfo.InvariantCulture));
                if (forms.Fraction != null)
                    text.Append(' ').Append(((int)fraction).SelectWordFormAccordingToCount(forms.Fraction));
            }
            return text.ToString();
        }

        private static readonly CultureInfo RussianCulture = CultureInfo.GetCultureInfo("ru-RU");

        /// <summary>The Russian forms (after 1; 2-4; 5 and more) of the whole and the fractional unit, by ISO name.</summary>
        private static readonly Dictionary<string, (string Whole, string Fraction)> RussianUnitForms =
            new Dictionary<string, (string Whole, string Fraction)>
            {
                ["RUB"] = ("рубль;рубля;рублей", "копейка;копейки;копеек")
            };

        /// <summary>The full name of a currency: its short name and, when it differs, its ISO name.</summary>
        public static string GetFullName(ICurrency currency)
        {
            if (currency == null)
                throw new ArgumentNullException(nameof(currency));
            return string.IsNullOrEmpty(currency.IsoName) || currency.IsoName == currency.ShortName
                ? currency.ShortName
                : currency.ShortName + " (" + currency.IsoName + ")";
        }

        private static decimal Step(int fractionalPartLength)
        {
            var step = 1m;
            for (var i = 0; i < fractionalPartLength; i++)
                step /= 10m;
            for (var i = 0; i > fractionalPartLength; i--)
                step *= 10m;
            return step;
        }

        private static decimal Round(decimal sum, int digits, bool toUpperRound) => RoundUnits(sum / Step(digits), toUpperRound) * Step(digits);

        private static decimal RoundToStep(decimal sum, ICurrency currency, bool toUpperRound, Func<decimal, decimal> direction)
        {
            var step = GetMinimalCurrencyValue(currency);
            var units = sum / step;
            return (direction != null ? direction(units) : RoundUnits(units, toUpperRound)) * step;
        }

        /// <summary>Rounds to a whole number, a midpoint away from zero or toward it.</summary>
        private static decimal RoundUnits(decimal units, bool midpointAwayFromZero)
        {
            var truncated = decimal.Truncate(units);
            if (!midpointAwayFromZero && Math.Abs(units - truncated) == 0.5m)
                return truncated;
            return Math.Round(units, MidpointRounding.AwayFromZero);
        }

        private static IReadOnlyList<decimal> Distribute(IReadOnlyList<decimal> weights, decimal sum, decimal step)
        {
            if (weights == null)
                throw new ArgumentNullException(nameof(weights));
            var result = new decimal[weights.Count];
            if (result.Length == 0)
                return result;
            var totalWeight = weights.Sum();
            var given = 0m;
            var weightSoFar = 0m;
            for (var i = 0; i < result.Length; i++)
            {
                // Each share is the rounded running total less what was given, so rounding errors do
                // not add up and the last share closes the sum exactly.
                weightSoFar += weights[i];
                var runningTotal = i == result.Length - 1
                    ? sum
                    : totalWeight == 0m
                        ? sum * (i + 1) / result.Length
                        : sum * weightSoFar / totalWeight;
                var rounded = i == result.Length - 1 ? sum : Math.Round(runningTotal / step, MidpointRounding.AwayFromZero) * step;
                result[i] = rounded - given;
                given = rounded;
            }
            return result;
        }
    }
}
