/*
 * Maps a gender enum value to its localized display text, one way only. Null or unset input gives
 * UnsetValue, and an unmapped value throws.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof (Gender), typeof (string))]
    public sealed class GenderToStringConverter: IValueConverter
    {
        /// <summary>
        /// This private overload holds the mapping. The public Convert passes to it only after
        /// screening out null and UnsetValue.
        /// </summary>
        private static string Convert(Gender key)
        {
            switch (key)
            {
                case Gender.Female:
                    return BrdLocalResources.GenderFemale;
                case Gender.Male:
                    return BrdLocalResources.GenderMale;
                case Gender.NotSelected:
                    return BrdLocalResources.GenderNotSelected;
                default:
                    // A new Gender member with no case lands here and fails loudly rather than
                    // showing a blank label.
                    throw new InvalidEnumArgumentException($"Gender.{key} has no converter option.");
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Checking null before the cast avoids an unboxing exception. UnsetValue lets the
            // binding apply its fallback.
            return !Equals(value, DependencyProperty.UnsetValue) && value != null
                       ? Convert((Gender) value)
                       : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
