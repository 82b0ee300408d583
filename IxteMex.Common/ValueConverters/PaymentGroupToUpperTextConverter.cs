/*
 * Turns a payment group into its localized caption in upper case. It uses the culture handed in by
 * the binding, so case rules follow that culture.
 */
namespace IxteMex.Common.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using Brarovo.Data;
    using IxteMex.Localization.Resources;

    public class PaymentGroupToUpperTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var paymentGroup = value as PaymentGroup;
            // The value is tested against the four known groups with ==. Anything else, including
            // null or a value of another type, reaches the throw at the end.
            if (paymentGroup == PaymentGroup.CASH)
                return PaymentPageLocalResources.PaymentGroupCash.ToUpper(culture);

            if (paymentGroup == PaymentGroup.CARD)
                return PaymentPageLocalResources.PaymentGroupCards.ToUpper(culture);

            if (paymentGroup == PaymentGroup.NON_CASH)
                return PaymentPageLocalResources.PaymentGroupNonCash.ToUpper(culture);

            if (paymentGroup == PaymentGroup.WRITEOFF)
                return PaymentPageLocalResources.PaymentGroupWriteOff.ToUpper(culture);

            throw new ArgumentOutOfRangeException(@"value", @"Unexpected payment group.");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
