/*
 * Renders a list of tables as text grouped by section, each group written as the section name, a
 * colon and its table numbers. The binding entry works on table models, whose section is read
 * directly. A second static overload takes plain table records and finds each table's section in
 * the current group's restaurant section configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Globalization;
using System.Windows.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Список столов в строку
    /// </summary>
    [ValueConversion(typeof (IEnumerable<ITableModel>), typeof (string))]
    public sealed class TableListToStringConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and UnsetValue pass through as UnsetValue; other values must be
            // IEnumerable<ITableModel> for the cast.
            if (Equals(value, DependencyProperty.UnsetValue) || value == null)
                return DependencyProperty.UnsetValue;

            return Convert((IEnumerable<ITableModel>)value);
        }

        public static string Convert(IEnumerable<ITableModel> tableList)
        {
            if (tableList == null)
                throw new ArgumentNullException(nameof(tableList));

            // Groups keep first-appearance order: tables 1 and 2 in section Hall and table 5 in
            // section Terrace give "Hall: 1, 2; Terrace: 5". Grouping relies on the section
            // object's equality, and an empty list gives an empty string.
            return tableList.GroupBy(table => table.Section).
                Select(tables => tables.Key.Name + ": " + tables.Select(table => table.Number.ToString()).Join(", ")).
                Join("; ");
        }

        public static string Convert(IEnumerable<ITable> tableList)
        {
            if (tableList == null)
                throw new ArgumentNullException(nameof(tableList));

            // Sections come from the shared service configuration, so this overload depends on
            // that configuration being available.
            var sections = ServiceFactory.Instance.Config.Group.Current.RestaurantSections;

            // Each table goes to the first configured section that has it; a table that belongs to
            // no section makes First throw InvalidOperationException.
            return tableList.GroupBy(table => sections.First(p => p.HasTable(table))).
                Select(tables => tables.Key.Name + ": " + tables.Select(table => table.Num.ToString()).Join(", ")).
                Join("; ");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
