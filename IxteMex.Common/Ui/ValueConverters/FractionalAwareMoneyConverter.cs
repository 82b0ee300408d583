/*
 * Formats a decimal amount as money. When the amount has a fractional part, it forces a format
 * that shows that part, so cents are not hidden. Whole amounts keep the requested format.
 */
using System;
using System.Windows.Data;
using MoneyDisplayFormat = IxteMex.Common.ValueConverters.MoneyDisplayFormat;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(Decimal), typeof(string))]
    public sealed class FractionalAwareMoneyConverter : IValueConverter
    {
        /// <summary>
        /// One inner converter instance is shared by every instance of this converter.
        /// </summary>
        private static readonly DecimalToMoneyConverter InnerConverter = new DecimalToMoneyConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value converts to 0 here, while a non-numeric value throws.
            decimal decValue = System.Convert.ToDecimal(value);

            // The binding parameter must be a MoneyDisplayFormat; a missing or wrong-typed
            // parameter throws on this unboxing.
            var originalFormat = (MoneyDisplayFormat)parameter;
            // For example, 12 % 1 is 0, so the format is kept, while 12.50 % 1 is 0.50, which
            // takes the adjusting path.
            if(decValue % 1 == 0)
            {
                return InnerConverter.Convert(decValue, targetType, originalFormat, culture);
            }

            // Only the two formats that may drop decimals are switched to their
            // fractional-required variants; every other format passes as is.
            var adjustedFormat = originalFormat == MoneyDisplayFormat.SettingsDefined
                                     ? MoneyDisplayFormat.CurrencyAndFractionalPartRequired
                                     : originalFormat == MoneyDisplayFormat.NumbersOnly
                                                   ? MoneyDisplayFormat.NumbersOnlyFractionalPartRequired
                                                   : originalFormat;
            return InnerConverter.Convert(decValue, targetType, adjustedFormat, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) 
        {
            throw new NotSupportedException();
        }
    }
}
