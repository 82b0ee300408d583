/*
 * Turns a payment group into its localized caption in upper case. Cash, card, non-cash and
 * write-off groups are covered, and any other group throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    public class PaymentGroupToUpperTextConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as cast yields null for input of another type instead of throwing an
            // invalid-cast exception here.
            var group = value as PaymentGroup;
            // Each caption is upper-cased with the binding's culture, so the casing rules follow
            // that culture.
            if (group == PaymentGroup.CASH)
                return PaymentPageLocalResources.PaymentGroupCash.ToUpper(culture);
            if (group == PaymentGroup.CARD)
                return PaymentPageLocalResources.PaymentGroupCards.ToUpper(culture);
            if (group == PaymentGroup.NON_CASH)
                return PaymentPageLocalResources.PaymentGroupNonCash.ToUpper(culture);
            if (group == PaymentGroup.WRITEOFF)
                return PaymentPageLocalResources.PaymentGroupWriteOff.ToUpper(culture);

            // A value that matches none of the four groups above ends here, so bindings should
            // supply only those groups.
            throw new ArgumentOutOfRangeException("value", "Unexpected payment group.");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
