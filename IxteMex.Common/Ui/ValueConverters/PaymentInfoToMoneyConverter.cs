/*
 * Formats the sum of a payment list item for display, and is one-way. Bonus items show nothing and
 * payment items show their sum. When the payment's item carries currency info, the text comes from
 * the shared format resource, with the additional-currency sum as the first argument and the item
 * sum as the second.
 */
#region

using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Extensions;
using IxteMex.Localization.Resources;

#endregion

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(IPaymentItemBaseModel), typeof(string))]
    public sealed class PaymentInfoToMoneyConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            switch (value)
            {
                // Bonus items are matched before payment items, so a value that matches both
                // interfaces yields null rather than a sum.
                case IBonusItemModel _:
                    return null;
                case IPaymentItemModel paymentItemModel when paymentItemModel.Item.CurrencyInfo != null:
                    return string.Format(
                            PaymentPageLocalResources.AdditionalAndCurrentCurrencySumFormat,
                            paymentItemModel.Item.CurrencyInfo.Sum.MoneyToString(paymentItemModel.Item.CurrencyInfo.Currency.ConvertTo()),
                            paymentItemModel.Sum.MoneyToString());
                case IPaymentItemModel paymentItemModel:
                    return paymentItemModel.Sum.MoneyToString();
                default:
                    throw new ArgumentException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
