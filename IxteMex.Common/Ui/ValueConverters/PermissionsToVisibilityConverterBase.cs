/*
 * Maps a permission check to visibility by delegating to the bool converter supplied by a derived
 * class. True becomes Visible and false becomes Collapsed, so a denied control takes no layout
 * space.
 */
#region

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.Framework.Attributes.JetBrains;

#endregion

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Value converter для проверок прав доступа.
    /// </summary>
    internal abstract class PermissionsToVisibilityConverterBase : IValueConverter
    {
        public object Convert(
            [NotNull] object value,
            [NotNull] Type targetType,
            [NotNull] object parameter,
            [NotNull] CultureInfo culture)
        {
            var resultOfCheck = PermissionsToBoolConverter.Convert(value, targetType, parameter, culture);
            // The bool converter returns UnsetValue for an unresolved binding, so any non-bool
            // result is passed on as UnsetValue rather than cast.
            if (resultOfCheck.GetType() != typeof(bool))
            {
                return DependencyProperty.UnsetValue;
            }
            return (bool)resultOfCheck ?  Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        protected abstract PermissionsToBoolConverterBase PermissionsToBoolConverter { get; }
    }
}
