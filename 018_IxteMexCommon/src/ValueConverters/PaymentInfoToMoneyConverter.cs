/*
 * Formats a payment item's amount as display text, showing the additional-currency sum beside the
 * main sum when the item carries currency info.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.MVCFramework.ModelInterfaces.Payment;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(IPaymentItemBaseModel), typeof(string))]
    public sealed class PaymentInfoToMoneyConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bonus items are checked first and show no amount, so a value implementing both
            // interfaces still yields null.
            if (value is IBonusItemModel)
                return null;
            var pim = value as IPaymentItemModel;
            if (pim != null)
            {
                if (pim.Item.CurrencyInfo == null)
                    return CurrencyHelper.MoneyToString(pim.Sum, showCurrency: true);
                // The format gets the additional-currency amount as its first argument and the
                // main sum as its second.
                return string.Format(PaymentPageLocalResources.AdditionalAndCurrentCurrencySumFormat,
                    CurrencyHelper.MoneyToString(pim.Item.CurrencyInfo.Sum, pim.Item.CurrencyInfo.Currency.ConvertTo(),
                        showCurrency: true),
                    CurrencyHelper.MoneyToString(pim.Sum, showCurrency: true));
            }

            // Null and values of any other type land here and throw.
            throw new ArgumentException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
