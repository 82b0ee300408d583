using System;
using System.Globalization;
using JetBrains.Annotations;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер Decimal &lt;-&gt; String для целочисленных процентов.
    /// </summary>
    [UsedImplicitly, ValueConversion(typeof(Decimal), typeof(String))]
    internal sealed class DecimalHundredToPercentConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Конвертирует значение процента в строку
        /// </summary>
        /// <param name="value">Число</param>
        /// <param name="targetType">Тип целевого свойства</param>
        /// <param name="parameter">Дополнительный параметр</param>
        /// <param name="culture"><inheritdoc /></param>
        /// <returns>Число, записанное строкой</returns> 
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Formats the value as is, without multiplying by 100: 12.5 gives "12.50%" in a
            // culture whose percent symbol is "%".
            return String.Format(culture, "{0:0.00}" + culture.NumberFormat.PercentSymbol, value);
        }

        /// <summary>
        /// Конвертирует строку в число
        /// </summary>
        /// <param name="value">Число, представленное строкой</param>
        /// <param name="targetType">Тип целевого свойства</param>
        /// <param name="parameter">Дополнительный параметр</param>
        /// <param name="culture"><inheritdoc /></param>
        /// <returns>Число</returns>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Removes only the percent symbol before parsing; a value that is not a string throws
            // at the cast, and text that is not a number throws FormatException.
            return Decimal.Parse(
                ((String) value).Replace(culture.NumberFormat.PercentSymbol, String.Empty),
                culture);
        }

        #endregion
    }
}
