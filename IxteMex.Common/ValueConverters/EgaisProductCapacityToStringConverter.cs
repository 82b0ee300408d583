/*
 * Formats a decimal product capacity as text and parses it back, showing both null and zero as
 * blank. The text is built from the integer and fractional parts given by DecimalUtils, and the
 * fractional part is joined on only when the amount has one.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Brarovo.Framework.Common;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(decimal), typeof(string))]
    internal sealed class EgaisProductCapacityToStringConverter : IValueConverter
    {
        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var amount = (decimal)value;

            // Zero shows as an empty cell rather than as 0.
            if (amount == 0)
            {
                return string.Empty;
            }

            // An integral amount uses only the integer-part text. Otherwise the fractional-part
            // text is appended to it.
            return DecimalUtils.IsIntegral(amount) ? DecimalUtils.GetFormattedIntegerAmountPart(amount, culture)
                                                   : DecimalUtils.GetFormattedIntegerAmountPart(amount, culture) + DecimalUtils.GetFormattedFractionalAmountPart(amount, culture);
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            // Parsing uses the binding culture. Blank or non-numeric text throws, so an empty cell
            // does not round-trip to zero.
            return decimal.Parse((string)value, culture);
        }
    }
}
