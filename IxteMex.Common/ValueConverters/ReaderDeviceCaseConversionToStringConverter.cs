/*
 * Turns a card reader case-conversion setting into its localized label. A static Convert can be
 * called directly from code, and the binding entry point wraps it.
 */
namespace IxteMex.Common.ValueConverters
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Brarovo.Framework.Common.CardProcessor;
    using IxteMex.Localization.Resources;

    [ValueConversion(typeof(ReaderDeviceCaseConversion), typeof(string))]
    public sealed class ReaderDeviceCaseConversionToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or UnsetValue yields UnsetValue, so the binding uses its fallback rather than
            // throwing. A value of another type throws InvalidCastException.
            return (value == null || Equals(value, DependencyProperty.UnsetValue))
                ? DependencyProperty.UnsetValue
                : Convert((ReaderDeviceCaseConversion)value);
        }

        /// <summary>
        /// Each of the four listed options maps to one resource string. This static overload does
        /// no null or type checks of its own.
        /// </summary>
        public static string Convert(ReaderDeviceCaseConversion key)
        {
            switch (key)
            {
                case ReaderDeviceCaseConversion.ToUpper:
                    return
                        ReaderDevicesSettingsLocalResources.ReaderDeviceCaseConversionUpper;
                case ReaderDeviceCaseConversion.ToLower:
                    return
                        ReaderDevicesSettingsLocalResources.ReaderDeviceCaseConversionLower;
                case ReaderDeviceCaseConversion.NoConversion:
                    return
                        ReaderDevicesSettingsLocalResources.ReaderDeviceCaseConversionNoConversion;
                case ReaderDeviceCaseConversion.AutoDetect:
                    return
                        ReaderDevicesSettingsLocalResources.ReaderDeviceCaseConversionAutoDetect;
                default:
                    // The message names the unlisted value. This constructor takes only a message,
                    // so no argument name or type is attached.
                    throw new InvalidEnumArgumentException(string.Format("ReaderDeviceCaseConversion.{0} has no converter option.", key));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
