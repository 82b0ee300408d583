/*
 * Maps a reservation type to its localized name. The static overload is public so code outside
 * bindings gets the same text. Reserve and Banquet have captions, and any other value throws
 * InvalidEnumArgumentException. Null or unset input yields UnsetValue, and conversion runs one way
 * only.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

using IxteMex.Common.MVCFramework.ModelInterfaces.Reserves;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(ReserveType), typeof(string))]
    public sealed class ReserveTypeToStringConverter : IValueConverter
    {
        public static string Convert(ReserveType key)
        {
            switch (key)
            {
                case ReserveType.Reserve:
                {
                    return BrdLocalResources.Reserve;
                }
                case ReserveType.Banquet:
                {
                    return BrdLocalResources.Banquet;
                }
                default:
                    {
                        throw new InvalidEnumArgumentException(string.Format("ReserveType.{0} has no converter option.", key));
                    }
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The null and unset tests come first because unboxing null would throw; a value of
            // another type throws InvalidCastException at the cast.
            return value != null && !Equals(value, DependencyProperty.UnsetValue) ? Convert((ReserveType)value) : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
