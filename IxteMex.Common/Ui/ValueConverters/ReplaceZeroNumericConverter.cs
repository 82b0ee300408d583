using System;
using System.Globalization;
using System.Windows.Data;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Заменяет значения цифр, равных нулю, на заданную строку.
    /// </summary>
    [ValueConversion(typeof(object), typeof(string))]
    public sealed class ReplaceZeroNumericConverter : IValueConverter
    {
        /// <summary>
        /// Заменитель для нуля.
        /// </summary>
        [CanBeNull]
        public string ZeroValueReplacer { get; set; }

        /// <summary>
        /// Формат строки для цифр, не равных нулю, кроме того случае, если <see cref="ZeroValueReplacer"/>  равен <c>null</c>
        /// или пустой строке.
        /// </summary>
        [CanBeNull]
        public string NumericStringFormat { get; set; }

        /// <summary>
        /// Zero returns the replacer as it is, even when that is null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (IsZero(value))
            {
                return ZeroValueReplacer;
            }

            // Non-zero values go through the format, so with "N2" the value 5 gives "5.00"; with
            // no format the value is returned as it came.
            return value != null && !string.IsNullOrEmpty(NumericStringFormat)
                ? string.Format($"{{0:{NumericStringFormat}}}", value)
                : value;
        }

        /// <summary>
        /// Only boxed int and decimal count as zero; a double or long zero is formatted as an
        /// ordinary number.
        /// </summary>
        private static bool IsZero(object value)
        {
            if (value is int otherInt)
            {
                return otherInt == 0;
            }

            if (value is decimal otherDecimal)
            {
                return otherDecimal == decimal.Zero;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
