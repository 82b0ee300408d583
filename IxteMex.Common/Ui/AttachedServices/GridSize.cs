/*
 * Sets the number of rows and columns of a Grid from two attached integers. Each has default 1 and
 * must be positive; a change resizes the matching definition collection to the new count, adding
 * star-sized entries at the end or removing entries from the end, while existing entries keep
 * their sizes. The getters report the grid's actual definition counts.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.AttachedServices {
    /// <summary>
    /// <para>Класс предоставляет прицепляемые свойства для упрощённого задания количества строк и столбцов в <see cref="System.Windows.Controls.Grid"/>.</para>
    /// <para>Для доступа к прицепляемым свойствам подключаем пространство имен aps (Attached Services) <code>xmlns:aps="clr-namespace:IxteMex.Common.Ui.AttachedServices;assembly=IxteMex.Common.Ui"</code></para>
    /// </summary>
    [PublicAPI]
    public static class GridSize {
        public static readonly DependencyProperty RowsCountProperty = RegisterAttached("RowsCount", RowsCountChanged);
        public static readonly DependencyProperty ColumnsCountProperty = RegisterAttached("ColumnsCount", ColumnsCountChanged);

        private static DependencyProperty RegisterAttached(string name, PropertyChangedCallback propertyChanged) {
            // Both properties share the default 1 and the positivity check; a value of zero or
            // less makes SetValue throw an ArgumentException.
            return DependencyProperty.RegisterAttached(name, typeof(int), typeof(GridSize), new PropertyMetadata(1, propertyChanged), ValidateValueCallback);
        }

        private static bool ValidateValueCallback(object value) {
            return (int)value > 0;
        }

        private static void RowsCountChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args) {
            var grid = (Grid)dependencyObject;
            SetDimensionItemsCount(grid.RowDefinitions, (int)args.NewValue, heigth => new RowDefinition { Height = heigth });
        }

        private static void ColumnsCountChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args) {
            var grid = (Grid)dependencyObject;
            SetDimensionItemsCount(grid.ColumnDefinitions, (int)args.NewValue, width => new ColumnDefinition { Width = width });
        }

        public static int GetRowsCount(Grid grid) {
            if (grid == null) {
                throw new System.ArgumentNullException(nameof(grid));
            }
            // Reads the collection, not the property, so rows declared directly in XAML are
            // counted too. Example: a grid with three RowDefinitions and no RowsCount set returns
            // 3.
            return grid.RowDefinitions.Count;
        }

        public static void SetRowsCount(Grid grid, int rowsCount) {
            if (grid == null) {
                throw new System.ArgumentNullException(nameof(grid));
            }
            grid.SetValue(RowsCountProperty, rowsCount);
        }

        public static int GetColumnsCount(Grid grid) {
            if (grid == null) {
                throw new System.ArgumentNullException(nameof(grid));
            }
            return grid.ColumnDefinitions.Count;
        }

        public static void SetColumnsCount(Grid grid, int columnsCount) {
            if (grid == null) {
                throw new System.ArgumentNullException(nameof(grid));
            }
            grid.SetValue(ColumnsCountProperty, columnsCount);
        }

        /// <summary>
        /// Shared by rows and columns; the factory builds the right definition type from a length.
        /// </summary>
        private static void SetDimensionItemsCount<T>(System.Collections.Generic.IList<T> items, int count, System.Func<GridLength, T> itemsFactory) where T : DefinitionBase {
            if (items.Count == count) {
                return;
            }

            if (items.Count < count) {
                // Example: three items and a count of five add two entries, each sized 1*.
                var numberOfItemsToAdd = count - items.Count;

                for (var i = 0; i < numberOfItemsToAdd; i++) {
                    items.Add(itemsFactory.Invoke(new GridLength(1, GridUnitType.Star)));
                }

                return;
            }

            // Removing from the highest index down keeps the lower indices valid: five items and a
            // count of two remove indices 4, 3 and 2.
            for (var i = items.Count - 1; i >= count; i--) {
                items.RemoveAt(i);
            }
        }
    }
}
