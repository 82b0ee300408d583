/*
 * Picks the theme background brush for a message by its type, with Info, Warning and Error each
 * mapped to its own ThemeManager brush. A value that is not a MessageType, including UnsetValue,
 * yields UnsetValue, so the binding uses its fallback instead of failing. A MessageType value
 * outside the three handled members throws. The conversion is one-way.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Brarovo.CashServer.Services.Data;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Представляет конвертер, который конвертирует тип передаваемого сообщения в <see cref="Brush"/> цвета фона.
    /// </summary>
    [ValueConversion(typeof(MessageType), typeof(Brush))]
    internal sealed class MessageTypeToBackgroundBrushConverter : IValueConverter
    {
        #region IValueConverter members

        /// <summary>
        /// Конвертирует тип передаваемого сообщения в <see cref="Brush"/> цвета фона.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The is test also fails for null, because a null reference is never a MessageType, so
            // null yields UnsetValue rather than an exception.
            if (!(value is MessageType))
            {
                return DependencyProperty.UnsetValue;
            }

            switch ((MessageType)value)
            {
                case MessageType.Info:
                    return ThemeManager.Message_Notify_Background;

                case MessageType.Warning:
                    return ThemeManager.Message_Warn_Background;

                case MessageType.Error:
                    return ThemeManager.Message_Error_Background;

                default:
                    // Reached by any integer cast to MessageType that has no case here; the
                    // exception reports that integer value.
                    throw new InvalidEnumArgumentException("value", (int)(MessageType)value, typeof(MessageType));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
