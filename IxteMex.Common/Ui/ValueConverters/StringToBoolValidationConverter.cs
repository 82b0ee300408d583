/*
 * Checks a bound string against the validation rule passed as ConverterParameter and returns the
 * outcome as a boxed bool. Only the not-null-or-whitespace rule is handled, and any other rule
 * value throws.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Extensions;
using StringToBoolValidationType = IxteMex.Common.ValueConverters.StringToBoolValidationType;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер string в bool - для валидации полей string
    /// </summary>
    [ValueConversion(typeof(string), typeof(bool))]
    public sealed class StringToBoolValidationConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valueString = value as string;
            // A non-string value or a missing parameter yields UnsetValue; a parameter of another
            // type makes the enum cast throw.
            if (valueString == null || parameter == null)
                return DependencyProperty.UnsetValue;

            return IsValid(valueString, (StringToBoolValidationType) parameter).ToBoxedBool();
        }

        private static bool IsValid(string value, StringToBoolValidationType validationType)
        {
            // value is never null here, because Convert rejects null before calling.
            switch (validationType)
            {
                case StringToBoolValidationType.IsNotNullOrWhiteSpace:
                    // The result is the negation of the IsNullOrWhiteSpace extension, so true
                    // means the field passes.
                    return !value.IsNullOrWhiteSpace();
                default:
                    // Rule values without a case throw InvalidEnumArgumentException, which carries
                    // the parameter name and its integer value.
                    throw new InvalidEnumArgumentException(
                        nameof(validationType), (int) validationType, typeof(StringToBoolValidationType));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
