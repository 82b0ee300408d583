/*
 * Maps a CorrectionReason value to a localized display string for one-way WPF bindings. The
 * instance Convert returns DependencyProperty.UnsetValue for null or unset input; otherwise it
 * unboxes the value and hands it to the static Convert, which knows two members.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(CorrectionReason), typeof(string))]
    public sealed class CorrectionChequeTypeToStringConverter : System.Windows.Data.IValueConverter
    {
        #region Converter method

        public static string Convert(CorrectionReason key)
        {
            switch (key)
            {
                case CorrectionReason.Independently:
                    return CashPageLocalResources.CorrectionChequeTypeIndependently;
                case CorrectionReason.ByInstruction:
                    return CashPageLocalResources.CorrectionChequeTypeByInstruction;
                // Unknown members fail with a message-only InvalidEnumArgumentException. Unlike
                // the document-type converter, this exception carries no parameter name or numeric
                // value.
                default: throw new InvalidEnumArgumentException(string.Format("CorrectionChequeType.{0} has no converter option.", key));
            }
        }

        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || object.Equals(value, DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;

            // A boxed value of an unrelated type, such as a string, makes this unboxing cast throw
            // InvalidCastException instead of yielding UnsetValue.
            return Convert((CorrectionReason)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
