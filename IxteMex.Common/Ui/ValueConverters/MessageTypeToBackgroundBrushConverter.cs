/*
 * Maps a message type to the theme's background brush for that kind of message. Notification,
 * warning and error each get their own brush. A value that isn't a MessageType yields UnsetValue,
 * so the binding falls back to its other values. Any other MessageType value throws
 * InvalidEnumArgumentException. Converting back is not supported.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Brarovo.CashServer.Services.Data;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(MessageType), typeof(Brush))]
    internal sealed class MessageTypeToBackgroundBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is MessageType))
                return DependencyProperty.UnsetValue;

            switch ((MessageType) value)
            {
                case MessageType.Notification:
                    return ThemeManager.Message_Notify_Background;
                case MessageType.Warning:
                    return ThemeManager.Message_Warn_Background;
                case MessageType.Error:
                    return ThemeManager.Message_Error_Background;
                default:
                    // Any MessageType value not listed above, including an undefined number cast
                    // to the enum, ends here.
                    throw new InvalidEnumArgumentException("value", (int)(MessageType)value, typeof(MessageType));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
