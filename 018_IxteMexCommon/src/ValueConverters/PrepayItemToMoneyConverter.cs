/*
 * Formats a prepayment's amount as text, adding the additional-currency amount when the prepay
 * type carries one.
 */
namespace IxteMex.Common.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using Brarovo.Framework.Common.Currency;
    using IxteMex.Common.MVCFramework.ModelInterfaces.Prepay;
    using IxteMex.Localization.Resources;

    [ValueConversion(typeof(IPrepayItemModel), typeof(string))]
    internal sealed class PrepayItemToMoneyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Direct cast: a value of another type throws InvalidCastException, and null throws
            // NullReferenceException on the next line.
            var model = (IPrepayItemModel)value;
            if (model.TypeAndCurrency.AdditionalCurrency != null)
            {
                // Same layout as the payment converter: additional-currency sum first, main sum
                // second, both with currency symbols.
                return string.Format(
                    PaymentPageLocalResources.AdditionalAndCurrentCurrencySumFormat,
                    CurrencyHelper.MoneyToString(model.AdditionalCurrencySum, model.TypeAndCurrency.AdditionalCurrency.ConvertTo(), showCurrency: true),
                    CurrencyHelper.MoneyToString(model.Sum, showCurrency: true));
            }
            // With no additional currency, only the main sum is shown.
            return CurrencyHelper.MoneyToString(model.Sum, showCurrency: true);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
