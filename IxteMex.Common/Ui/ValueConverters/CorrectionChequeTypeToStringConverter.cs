/*
 * Turns a CorrectionReason into its localized display text for WPF bindings. The static Convert
 * maps each reason to a resource string, and the binding Convert calls it after filtering out null
 * and unset input. Conversion back is not supported.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер <see cref="CorrectionReason"/> a строку для него.
    /// </summary>
    [ValueConversion(typeof(CorrectionReason), typeof(string))]
    public sealed class CorrectionChequeTypeToStringConverter : IValueConverter
    {
        public static string Convert(CorrectionReason key)
        {
            switch (key)
            {
                case CorrectionReason.OwnInitiative:
                    return CashPageLocalResources.CorrectionChequeTypeIndependently;
                case CorrectionReason.Warrant:
                    return CashPageLocalResources.CorrectionChequeTypeByInstruction;
                default:
                    // Any other value throws instead of yielding empty text, for example an
                    // integer cast to CorrectionReason outside the two named members.
                    throw new InvalidEnumArgumentException(String.Format("CorrectionChequeType.{0} has no converter option.", key));
            }
        }

        public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Null and DependencyProperty.UnsetValue both come back as UnsetValue, so the binding
            // falls back to its own fallback. Any other value that is not a CorrectionReason fails
            // the cast with InvalidCastException.
            if ((value != null) && !Object.Equals(value, DependencyProperty.UnsetValue))
                return Convert((CorrectionReason) value);
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
