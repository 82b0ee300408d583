using System;
using System.Globalization;
using JetBrains.Annotations;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер Decimal &lt;-&gt; String. При преобразовании в строку округляет число до 3-х знаков после запятой и заменяет разделитель драбящей части на текущий.
    /// </summary>
    [UsedImplicitly, ValueConversion(typeof(Decimal), typeof(String))]
    internal sealed class DecimalToStringConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Конвертирует Decimal -&gt; String
        /// </summary>
        /// <param name="value">Число</param>
        /// <param name="targetType">Тип целевого свойства</param>
        /// <param name="parameter">Дополнительный параметр</param>
        /// <param name="culture"><inheritdoc /></param>
        /// <returns>Строка, округленная до 3-х знаков после запятой, с текущим разделителем драбящей части.</returns> 
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The string parameter is used as the precision of "n": "2" turns 1234.5 into
            // "1,234.50" in en-US, with group separators. Without it, up to three decimals are
            // kept and trailing zeros dropped: 1.5000 gives "1.5".
            return parameter is String
                ? ((Decimal) value).ToString("n" + (String) parameter, culture)
                : ((Decimal) value).ToString("0.###", culture);
        }

        /// <summary>
        /// Конвертирует String -&gt; Decimal
        /// </summary>
        /// <param name="value">Строка</param>
        /// <param name="targetType">Тип целевого свойства</param>
        /// <param name="parameter">Дополнительный параметр</param>
        /// <param name="culture"><inheritdoc /></param>
        /// <returns>Decimal</returns>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Parses with the binding culture, so the group separators written by the "n" format
            // are accepted; empty or non-numeric text throws FormatException.
            return Decimal.Parse((String)value, culture);
        }
        #endregion
    }
}
