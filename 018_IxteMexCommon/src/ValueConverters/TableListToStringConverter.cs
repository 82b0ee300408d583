/*
 * Turns a collection of tables into one line that lists table numbers grouped by their section, in
 * the form "Section: n, n; Section: n". The binding entry point handles null and unset values and
 * then hands off to the static overload for table models. A second static overload does the same
 * for service-side tables, finding each table's section in the current group's configured
 * restaurant sections.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(IEnumerable<ITableModel>), typeof(string))]
    public sealed class TableListToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or unset binding value yields UnsetValue so the target falls back, and any
            // other type fails at the cast below.
            if (DependencyProperty.UnsetValue.Equals(value) || value == null)
                return DependencyProperty.UnsetValue;
            return Convert((IEnumerable<ITableModel>)value);
        }

        public static string Convert(IEnumerable<ITableModel> tableList)
        {
            if (tableList == null)
                throw new ArgumentNullException("tableList");
            // GroupBy keeps the order in which each section first appears, so with tables 5 and 7
            // in Hall and 2 in Bar, listed 5, 2, 7, the result is "Hall: 5, 7; Bar: 2".
            var grouped =
                tableList.GroupBy(table => table.Section)
                         .Select(tables => tables.Key.Name + ": " + tables.Select(table => table.Number.ToString()).Join(", "))
                         .Join("; ");
            return grouped;
        }

        public static string Convert(IEnumerable<ITable> tableList)
        {
            if (tableList == null)
                throw new ArgumentNullException("tableList");
            var restaurantSections = ServiceFactory.Instance.Config.Group.Current.RestaurantSections;
            var grouped =
                tableList.GroupBy(table => restaurantSections.First(p => p.HasTable(table)))
                         .Select(tables => tables.Key.Name + ": " + tables.Select(table => table.Num.ToString()).Join(", "))
                         .Join("; ");
            return grouped;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
