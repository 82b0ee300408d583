/*
 * Builds a table label of the form "Section: Number", so table 5 in section Hall reads "Hall: 5".
 * A null value, the unset marker and the FastFood routine of the cash server config all give
 * DependencyProperty.UnsetValue. Converting back is not supported.
 */
using System;

using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(ITableModel), typeof(string))]
    internal sealed class TableToStringConverter: IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // Returning UnsetValue instead of null lets the binding use its FallbackValue.
                return DependencyProperty.UnsetValue;
            }

            if (Equals(value, DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            // In the FastFood routine no label is produced and the binding falls back to
            // its default value.
            if (ServiceFactory.Instance.Config.Routine == CashServerRoutine.FastFood)
            {
                return DependencyProperty.UnsetValue;
            }

            // Any value that is not an ITableModel makes this cast throw, and the section is read
            // without a null check.
            var table = (ITableModel)value;
            return $"{table.Section.Name}: {table.Number}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
