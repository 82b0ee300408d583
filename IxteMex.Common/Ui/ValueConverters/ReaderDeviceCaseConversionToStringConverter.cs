/*
 * Turns a reader device case-conversion setting into its localized display text. The static
 * Convert holds the mapping and can be called from code. The binding Convert only guards and
 * unboxes the value before calling it, and ConvertBack is unsupported, so bindings are one-way.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер кейса строки с кодом в строку
    /// </summary>
    [ValueConversion(typeof(ReaderDeviceCaseConversion), typeof(string))]
    public sealed class ReaderDeviceCaseConversionToStringConverter : IValueConverter
    {
        /// <summary>
        /// Each of the four handled members maps to its own resource string. Any other value, such
        /// as an undefined number cast to the enum, throws InvalidEnumArgumentException naming the
        /// enum and the value.
        /// </summary>
        public static string Convert(ReaderDeviceCaseConversion key)
        {
            switch (key)
            {
                case ReaderDeviceCaseConversion.AutoDetect:
                    return ReaderDevicesSettingsLocalResources.ReaderDeviceCaseConversionAutoDetect;
                case ReaderDeviceCaseConversion.ToLower:
                    return ReaderDevicesSettingsLocalResources.ReaderDeviceCaseConversionLower;
                case ReaderDeviceCaseConversion.NoConversion:
                    return ReaderDevicesSettingsLocalResources.ReaderDeviceCaseConversionNoConversion;
                case ReaderDeviceCaseConversion.ToUpper:
                    return ReaderDevicesSettingsLocalResources.ReaderDeviceCaseConversionUpper;
            }
            throw new InvalidEnumArgumentException(
                $"{nameof(ReaderDeviceCaseConversion)}.{key} has no converter option.");
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and UnsetValue both give UnsetValue, so an unresolved binding shows the
            // target's fallback instead of failing on the unbox.
            return value == null || ReferenceEquals(value, DependencyProperty.UnsetValue)
                ? DependencyProperty.UnsetValue
                : Convert((ReaderDeviceCaseConversion)value);
        }

        public object ConvertBack([CanBeNull] object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
