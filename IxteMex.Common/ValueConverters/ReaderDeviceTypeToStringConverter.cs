/*
 * Gives the localized name of a reader device type for display. The binding entry point screens
 * out null and UnsetValue, then calls a static Convert.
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

    [ValueConversion(typeof(ReaderDeviceType), typeof(string))]
    public sealed class ReaderDeviceTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue comes back for null or UnsetValue input. Other non-enum values throw
            // InvalidCastException in the cast.
            return (value == null || Equals(value, DependencyProperty.UnsetValue))
                ? DependencyProperty.UnsetValue 
                : Convert((ReaderDeviceType)value);
        }

        public static string Convert(ReaderDeviceType key)
        {
            switch (key)
            {
                case ReaderDeviceType.BarcodeScanner:
                    return ReaderDevicesSettingsLocalResources.ReaderDeviceTypeBarcode;
                case ReaderDeviceType.KeyboardPos:
                    return ReaderDevicesSettingsLocalResources.ReaderDeviceTypeKeyboard;
                // NativePos shows the magnetic card label and WaiterLockPort the waiter lock
                // label, so the display text differs from the enum names.
                case ReaderDeviceType.NativePos:
                    return ReaderDevicesSettingsLocalResources.ReaderDeviceTypeMagnetCard;
                case ReaderDeviceType.WaiterLockPort:
                    return ReaderDevicesSettingsLocalResources.ReaderDeviceTypeWaiterLock;
                default:
                    // Unlisted types throw, so a new enum member needs its own case and resource
                    // string here.
                    throw new InvalidEnumArgumentException(string.Format("ReaderDeviceType.{0} has no converter option.", key));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
