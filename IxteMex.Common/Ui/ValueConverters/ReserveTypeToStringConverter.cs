/*
 * Turns a reserve type into its localized name, reserve or banquet. The static Convert holds the
 * mapping. The binding Convert returns UnsetValue for null or unresolved input and forwards
 * anything else, and ConvertBack is unsupported.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер типа резерва
    /// </summary>
    [ValueConversion(typeof(ReserveType), typeof(string))]
    public sealed class ReserveTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Only Reserve and Banquet are handled. Any other value, such as an undefined number cast
        /// to ReserveType, throws InvalidEnumArgumentException naming it.
        /// </summary>
        public static string Convert(ReserveType key)
        {
            switch (key)
            {
                case ReserveType.Reserve:
                    return BrdLocalResources.Reserve;
                case ReserveType.Banquet:
                    return BrdLocalResources.Banquet;
            }
            throw new InvalidEnumArgumentException(
                $"{nameof(ReserveType)}.{key} has no converter option.");
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null || ReferenceEquals(value, DependencyProperty.UnsetValue)
                ? DependencyProperty.UnsetValue
                : Convert((ReserveType)value);
        }

        public object ConvertBack([CanBeNull] object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
