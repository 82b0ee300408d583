/*
 * Lets a XAML Binding carry a format string: setting Format installs a private one-way converter,
 * and each source value is then passed through string.Format with the binding's culture. The
 * accessors work on the Binding's Converter rather than on the stored property value, so reading
 * Format returns that converter's string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.AttachedServices {
    /// <summary>
    /// <para>Класс предоставляет прицепляемые свойства для обеспечения создания и настройки адаптера для привязки <see cref="System.Windows.DependencyObject"/> к источнику.</para>
    /// <para>Для доступа к прицепляемым свойствам подключаем пространство имен aps (Attached Services) <code>xmlns:aps="clr-namespace:IxteMex.Common.Ui.AttachedServices;assembly=IxteMex.Common.Ui"</code></para>
    /// </summary>
    [PublicAPI]
    public static class Bindings {
        public static readonly System.Windows.DependencyProperty FormatProperty = System.Windows.DependencyProperty.RegisterAttached("Format", typeof(string), typeof(Bindings));

        public static string GetFormat(object element) {
            // The element must be a Binding, or the cast throws InvalidCastException. Empty is
            // also returned when the binding has a converter of another type.
            var stringFormatConverter = ((Binding)element).Converter as StringFormatConverter;
            return stringFormatConverter != null ? stringFormatConverter.Format : string.Empty;
        }

        public static void SetFormat(object element, string stringFormat) {
            var binding = (Binding)element;
            // An existing converter is kept, so the format is ignored on a binding that already
            // has one.
            if (binding.Converter == null) {
                binding.Converter = new StringFormatConverter(stringFormat);
            }
        }

        private sealed class StringFormatConverter : IValueConverter {
            public StringFormatConverter(string format) {
                Format = format;
            }

            public string Format { get; }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
                return string.Format(culture, GetEffectiveStringFormat(Format), value);
            }

            /// <summary>
            /// Formatting is one-way only; a two-way binding throws here when it pushes a value
            /// back.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

            private static string GetEffectiveStringFormat(string stringFormat) {
                // A bare specifier is wrapped as a placeholder format: "N2" becomes "{0:N2}",
                // while "Total: {0}" is used as is.
                if (stringFormat.IndexOf('{') < 0) {
                    stringFormat = "{0:" + stringFormat + "}";
                }
                return stringFormat;
            }
        }
    }
}
