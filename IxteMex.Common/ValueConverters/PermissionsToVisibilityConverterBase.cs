/*
 * Maps the bool from a derived class's permissions converter to Visible or Collapsed, leaving
 * every permission check to that converter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
    internal abstract class PermissionsToVisibilityConverterBase : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = PermissionsToBoolConverter.Convert(value, targetType, parameter, culture);
            
            // Any non-bool result, such as the UnsetValue the bool converter passes through,
            // becomes UnsetValue. False collapses the element rather than hiding it.
            if (result.GetType() != typeof(bool)) return DependencyProperty.UnsetValue;
            return (bool)result ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        protected abstract PermissionsToBoolConverterBase PermissionsToBoolConverter { get; }
    }
}
