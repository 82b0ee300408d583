/*
 * Shows a single table model as "Section: Number", for example "Hall: 12". It gives UnsetValue for
 * null or unset input and whenever the configured cash server routine is Komanda.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using IxteMex.Common.MVCFramework.ModelInterfaces;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(ITableModel), typeof(string))]
    internal sealed class TableToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return DependencyProperty.UnsetValue;
            if (DependencyProperty.UnsetValue.Equals(value))
                return DependencyProperty.UnsetValue;
            // This routine check runs only after the null and unset checks and before the cast, so
            // under Komanda no text is produced for any value.
            if (ServiceFactory.Instance.Config.Routine == CashServerRoutine.Komanda)
                return DependencyProperty.UnsetValue;

            var tableModel = (ITableModel)value;
            return string.Format("{0}: {1}", tableModel.Section.Name, tableModel.Number);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
