/*
 * Turns a reader device setup method into its localized display text, taken from the mask type
 * resources. The static Convert holds the mapping and the binding Convert forwards to it.
 * Conversion back is unsupported.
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
    /// Конвертер типа маски в строку
    /// </summary>
    [ValueConversion(typeof(ReaderDeviceSetupMethod), typeof(string))]
    public sealed class ReaderDeviceSetupMethodToStringConverter : IValueConverter
    {
        /// <summary>
        /// Three members are handled: mask filter, regex filter and prefix-suffix. Any other value
        /// throws InvalidEnumArgumentException whose message names the value.
        /// </summary>
        public static string Convert(ReaderDeviceSetupMethod key)
        {
            switch (key)
            {
                case ReaderDeviceSetupMethod.MaskFilter:
                    return ReaderDevicesSettingsLocalResources.MaskTypeMask;
                case ReaderDeviceSetupMethod.RegexFilter:
                    return ReaderDevicesSettingsLocalResources.MaskTypeRegex;
                case ReaderDeviceSetupMethod.PrefixSuffix:
                    return ReaderDevicesSettingsLocalResources.MaskTypePrefixSuffix;
            }
            throw new InvalidEnumArgumentException(
                $"{nameof(ReaderDeviceSetupMethod)}.{key} has no converter option.");
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or UnsetValue is returned as UnsetValue before the unbox, which would otherwise
            // throw on null.
            return value == null || ReferenceEquals(value, DependencyProperty.UnsetValue)
                ? DependencyProperty.UnsetValue
                : Convert((ReaderDeviceSetupMethod) value);
        }

        public object ConvertBack([CanBeNull] object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
