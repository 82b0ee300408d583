/*
 * Picks the theme border brush for a message by its type. Info gets the normal front-status brush,
 * while Warning and Error share one error brush. Input that is not a MessageType, null included,
 * returns UnsetValue; a MessageType value outside the three handled members throws. The conversion
 * is one-way.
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
    /// Представляет конвертер, который конвертирует тип передаваемого сообщения в <see cref="Brush"/> цвета границ.
    /// </summary>
    [ValueConversion(typeof(MessageType), typeof(Brush))]
    internal sealed class MessageTypeToBorderBrushConverter : IValueConverter
    {
        #region IValueConverter members

        /// <summary>
        /// Конвертирует тип передаваемого сообщения в <see cref="Brush"/> цвета границ.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null fails this is test too, so it also yields UnsetValue rather than an exception.
            if (!(value is MessageType))
            {
                return DependencyProperty.UnsetValue;
            }

            switch ((MessageType)value)
            {
                case MessageType.Info:
                    return ThemeManager.FrontStatus_Normal;
                    
                // Warning returns the same brush as Error, so the two message types cannot be told
                // apart by their border.
                case MessageType.Warning:
                    return ThemeManager.FrontStatus_Error;
                    
                case MessageType.Error:
                    return ThemeManager.FrontStatus_Error;
                    
                default:
                    // Casting back to int puts the unhandled numeric value into the exception.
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
