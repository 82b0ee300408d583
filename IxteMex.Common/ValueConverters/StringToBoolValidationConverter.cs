/*
 * Checks a bound string against a validation kind given as the converter parameter and returns the
 * outcome as a boxed bool. An unset value or a missing parameter gives UnsetValue. An unsupported
 * validation kind throws InvalidEnumArgumentException, and conversion runs one way only.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

using IxteMex.Common.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(string), typeof(bool))]
    public sealed class StringToBoolValidationConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        /// <summary>
        ///     <paramref name="value" /> - string.
        ///     <paramref name="parameter" /> - <see cref="StringToBoolValidationType" />.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (Equals(value, DependencyProperty.UnsetValue) || parameter==null)
            {
                return DependencyProperty.UnsetValue;
            }
            // The parameter must be a StringToBoolValidationType and the value a string, or the
            // casts throw InvalidCastException.
            return IsValid((string)value, (StringToBoolValidationType)parameter).ToBoxedBool();
        }

        private static bool IsValid(string value, StringToBoolValidationType validationType)
        {
            switch (validationType)
            {
                // This is the only handled kind, so a new member of the enum needs its own case or
                // it reaches the default and throws.
                case StringToBoolValidationType.IsNotNullOrWhiteSpace:
                        return !value.IsNullOrWhiteSpace();
                default:
                        // The exception carries the argument name, the numeric value and the enum
                        // type.
                        throw new InvalidEnumArgumentException("validationType", (int)validationType, typeof(StringToBoolValidationType));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
