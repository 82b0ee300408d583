/*
 * Builds a string from a multi-binding by walking the StringFormatInfo entries given as
 * ConverterParameter. Each entry applies its format to one bound value. An entry whose value
 * counts as empty is dropped together with its format text, so optional parts vanish along with
 * their labels. Entries take the next value in order, pick a value by index, or add literal text
 * with no value, and an entry's own converter can transform the value before formatting.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Строка, форматированная из списка значений элементов.
    /// Если элемент 1 пуст, то не добавляется и форматирование 1, если элемент 2 пуст, то не добавляется и форматирование 2 и тп
    /// Пример: Converter={StaticResource StringOptionalFormatConverter}, ConverterParameter={x:Array Type={x:Type local:StringFormatInfo}}
    /// </summary>
    internal sealed class StringOptionalFormatConverter : IMultiValueConverter
    {
        /// <summary>
        /// Entry marker for literal text: its Format is appended as is and no bound value is read.
        /// </summary>
        private const int NoValueIndex = -2;
        /// <summary>
        /// Entry marker for taking the next value in order; StringFormatInfo uses it as its
        /// default.
        /// </summary>
        internal const int AutoValueIndex = -1;

        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a sequence of StringFormatInfo, or the cast throws.
            var infoList = ((System.Collections.IEnumerable)parameter).Cast<StringFormatInfo>().ToArray();
            var result = new StringBuilder();

            // Cursor of the next value for automatic entries.
            var currentIndex = 0;
            foreach (var info in infoList)
            {
                if (info.Value == NoValueIndex)
                {
                    result.Append(info.Format);
                    continue;
                }
                
                // An explicit index also moves the cursor without advancing it: after an entry
                // with Value 2, the next automatic entry reads values[2] again, not values[3]; an
                // index past the end throws.
                var value = info.Value == AutoValueIndex ? 
                    values[currentIndex++] : 
                    values[currentIndex = info.Value];
                
                // Emptiness is tested on the raw bound value, before the entry's converter runs.
                if (IsEmpty(value))
                    continue;

                // The value is argument {0}, so a Format of "Table {0}" with value 5 appends
                // "Table 5", formatted with the binding culture.
                result.AppendFormat(culture, info.Format, ApplyConverter(value, info, culture));
            }

            return result.ToString();
        }

        private static object ApplyConverter(object value, StringFormatInfo info, CultureInfo culture)
        {
            // The entry's converter gets object as target type and no parameter.
            return info.Converter == null ? 
                value : 
                info.Converter.Convert(value, typeof(object), null, culture);
        }

        private static bool IsEmpty(object value)
        {
            // Empty means null, UnsetValue, an empty string, the string "False", false, integer 0
            // or decimal 0; other numeric zeros such as a double 0 count as present.
            return value == null
                   || Equals(value, DependencyProperty.UnsetValue)
                   || value is string && string.IsNullOrEmpty((string)value)
                   || value is string && (string)value == "False"
                   || value is bool && (bool)value == false
                   || value is int && (int)value == 0
                   || value is decimal && (decimal)value == 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    /// <summary>
    /// Формат элемента строки
    /// Format - формат, Value - номер значения элемента (-1 - следующее, -2 - нет значения), 
    /// Converter - конвертер, который будет применен перед конвертированием элемента строки
    /// </summary>
    public sealed class StringFormatInfo
    {
        /// <summary>
        /// Composite format string in which the entry's value is argument {0}.
        /// </summary>
        public string Format { get; set; }
        /// <summary>
        /// Index into the bound values, or one of the converter's two negative markers.
        /// </summary>
        public int Value { get; set; }
        public IValueConverter Converter { get; set; }

        public StringFormatInfo()
        {
            // The default is automatic, so entries that set no Value take the bound values in
            // order.
            Value = StringOptionalFormatConverter.AutoValueIndex;
        }
    }
}
