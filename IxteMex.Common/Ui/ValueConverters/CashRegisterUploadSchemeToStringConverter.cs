/*
 * Maps UploadScheme to localized hardware-setup text. The static Convert holds the switch, and the
 * binding Convert guards against null and UnsetValue before delegating to it. ConvertBack is
 * unsupported.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертирует <see cref="UploadScheme"/> в строку.
    /// </summary>
    [ValueConversion(typeof(UploadScheme), typeof(string))]
    public sealed class CashRegisterUploadSchemeToStringConverter: IValueConverter
    {
        /// <summary>
        /// MainCash and FirstTerminal are the only mapped values; anything else throws
        /// InvalidEnumArgumentException naming the value.
        /// </summary>
        [SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
        public static string Convert(UploadScheme key)
        {
            switch (key)
            {
                case UploadScheme.MainCash:
                    return HardwareSetupLocalResources.UploadSchemeMainCash;
                case UploadScheme.FirstTerminal:
                    return HardwareSetupLocalResources.UploadSchemeFirstTerminal;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException(
                        string.Format("UploadScheme.{0} has no converter option.", key));
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed UploadScheme can pass the cast; null and UnsetValue short-circuit to
            // UnsetValue.
            return value != null && !object.Equals(value, DependencyProperty.UnsetValue)
                ? Convert((UploadScheme) value)
                : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws for any write-back, which limits bindings to one-way.
            throw new NotSupportedException();
        }
    }
}
