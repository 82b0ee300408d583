/*
 * Builds one string from a list of StringFormatInfo entries passed as the converter parameter and
 * the bound values. An entry either appends its literal Format text, or takes a bound value (the
 * next in order or a fixed index) and appends it through Format, optionally after its own
 * converter. Values counted as empty are skipped along with their format text: null, unset, an
 * empty string, "False", false, 0 and 0m. This lets pieces of a caption drop out, and conversion
 * runs one way only.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
    internal sealed class StringOptionalFormatConverter :  IMultiValueConverter
    {
        /// <summary>
        /// NoValueIndex marks a literal-only entry. AutoValueIndex, which the StringFormatInfo
        /// constructor sets by default, takes the next value in sequence.
        /// </summary>
        private const int NoValueIndex = -2;
        internal const int AutoValueIndex = -1;

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must be an enumerable of StringFormatInfo, usually a collection
            // declared with the binding.
            var info = ((System.Collections.IEnumerable)parameter).Cast<StringFormatInfo>().ToArray();
            var retval = new StringBuilder();
            var index = 0;
            foreach (var format in info)
            {
                if (format.Value == NoValueIndex)
                {                    
                    retval.Append(format.Format);
                    continue;
                }
                // A fixed index also moves the cursor without advancing it: after an entry with
                // Value 2, the next auto entry reads values[2] again and only then moves to 3.
                var value = format.Value == AutoValueIndex ? values[index++] : values[index = format.Value];
                if (IsEmpty(value))
                {
                    continue;
                }
                // The converted value fills the format's {0} placeholder and is formatted with the
                // binding culture.
                retval.AppendFormat(culture, format.Format, ApplyConverter(value, format, culture));
            }
            return retval.ToString();
        }

        private static object ApplyConverter(object value, StringFormatInfo info, System.Globalization.CultureInfo culture)
        {
            // The entry's own converter gets object as its target type and no parameter.
            return info.Converter == null ? value : info.Converter.Convert(value, typeof(object), null, culture);
        }

        private static bool IsEmpty(object value)
        {
            // The string test uses exact equality, so only the text "False" counts as empty, not
            // "false".
            return value == null || Equals(value, DependencyProperty.UnsetValue)
                   || value as string != null && string.IsNullOrEmpty((string)value)
                   || value as string != null && (string)value == bool.FalseString
                   || value as bool? == false
                   || value as int? == 0 || value as decimal? == 0m;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public sealed class StringFormatInfo
    {
        public string Format { get; set; }

        public int Value { get; set; }

        public IValueConverter Converter { get; set; }

        public StringFormatInfo()
        {
            Value = StringOptionalFormatConverter.AutoValueIndex;
        }
    }
}
