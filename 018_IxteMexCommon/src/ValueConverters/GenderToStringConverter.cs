/*
 * Turns a Gender value into its localized display text for one-way bindings. The public Convert
 * screens out null and unset input, then passes the cast enum to the private static overload,
 * which holds the mapping.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(Gender), typeof(string))]
    public sealed class GenderToStringConverter : IValueConverter
    {
        private static string Convert(Gender key)
        {
            switch (key)
            {
                case Gender.None:
                    // None is shown as the not-selected text rather than left blank.
                    return BrdLocalResources.GenderNotSelected;
                case Gender.Male:
                    return BrdLocalResources.GenderMale;
                case Gender.Female:
                    return BrdLocalResources.GenderFemale;
                default:
                    // Any value outside the three named members, for example one cast from an
                    // unlisted integer, throws rather than showing empty text.
                    throw new InvalidEnumArgumentException($"Gender.{key} has no converter option.");
            }
        }

        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            // Null or unset input yields UnsetValue so the binding can use its fallback. Any other
            // non-Gender value fails at the cast.
            if (value == null || Equals(value, DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }
            return Convert((Gender)value);
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
