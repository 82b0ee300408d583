/*
 * Turns a reader device type into its localized display name. The static Convert maps the enum and
 * can be used without a binding. The instance Convert guards unresolved input and forwards to it,
 * and ConvertBack is unsupported.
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
    /// Конвертер устройства считывания ключей в строку
    /// </summary>
    [ValueConversion(typeof(ReaderDeviceType), typeof(string))]
    public sealed class ReaderDeviceTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// The four handled types are barcode scanner, keyboard POS, native POS and waiter lock
        /// port, with native POS shown using the magnet card resource. Any other value throws
        /// InvalidEnumArgumentException.
        /// </summary>
        public static string Convert(ReaderDeviceType key)
        {
            switch (key)
            {
                case ReaderDeviceType.BarcodeScanner:
                    return ReaderDevicesSettingsLocalResources.ReaderDeviceTypeBarcode;
                case ReaderDeviceType.KeyboardPos:
                    return ReaderDevicesSettingsLocalResources.ReaderDeviceTypeKeyboard;
                case ReaderDeviceType.NativePos:
                    return ReaderDevicesSettingsLocalResources.ReaderDeviceTypeMagnetCard;
                case ReaderDeviceType.WaiterLockPort:
                    return ReaderDevicesSettingsLocalResources.ReaderDeviceTypeWaiterLock;
            }
            throw new InvalidEnumArgumentException(
                $"{nameof(ReaderDeviceType)}.{key} has no converter option.");
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue is returned for null or unresolved input, so the cast below is only
            // reached with a boxed value.
            return value == null || ReferenceEquals(value, DependencyProperty.UnsetValue)
                ? DependencyProperty.UnsetValue
                : Convert((ReaderDeviceType) value);
        }

        public object ConvertBack([CanBeNull] object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
