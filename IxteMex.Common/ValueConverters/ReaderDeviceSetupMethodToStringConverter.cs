/*
 * Gives the localized label for a reader device setup method, through a static Convert that also
 * serves as the body of the binding's Convert.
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

    [ValueConversion(typeof(ReaderDeviceSetupMethod), typeof(string))]
    public sealed class ReaderDeviceSetupMethodToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or UnsetValue returns UnsetValue and skips the cast, which would otherwise
            // throw on null.
            return (value == null || Equals(value, DependencyProperty.UnsetValue))
                ? DependencyProperty.UnsetValue
                : Convert((ReaderDeviceSetupMethod)value);
        }

        public static string Convert(ReaderDeviceSetupMethod key)
        {
            // Three methods are listed: mask, regex and prefix-suffix filters, each with its own
            // resource string.
            switch (key)
            {
                case ReaderDeviceSetupMethod.MaskFilter:
                    return ReaderDevicesSettingsLocalResources.MaskTypeMask;
                case ReaderDeviceSetupMethod.RegexFilter:
                    return ReaderDevicesSettingsLocalResources.MaskTypeRegex;
                case ReaderDeviceSetupMethod.PrefixSuffix:
                    return ReaderDevicesSettingsLocalResources.MaskTypePrefixSuffix;
                default:
                    // Any other value, for example a number cast to the enum, throws with the
                    // value in the message.
                    throw new InvalidEnumArgumentException(string.Format("ReaderDeviceSetupMethod.{0} has no converter option.", key));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
