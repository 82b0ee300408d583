/*
 * Attached RowsCount and ColumnsCount properties for a Grid. Setting either one adds star-sized
 * row or column definitions, or removes them from the end, until the count matches. Values must be
 * positive and default to 1. The getters report the grid's actual definition count rather than the
 * stored property value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

// ReSharper disable once CheckNamespace
namespace IxteMex.Common.AttachedServices
{
    /// <summary>
    /// Дополнительные свойства для задания количества строк и колонок грида одинакового размера
    /// </summary>
    public static class GridSize
    {
        public static readonly DependencyProperty RowsCountProperty =
            RegisterAttached(nameof(RowsCount), RowsCountChanged);

        public static readonly DependencyProperty ColumnsCountProperty =
            RegisterAttached(nameof(ColumnsCount), ColumnsCountChanged);

        /// <summary>
        /// Both properties share this registration: an int with default 1, the given change
        /// callback and the positivity check. Because the callback runs only when the effective
        /// value changes, explicitly setting 1 on a grid that has never had the property set adds
        /// nothing.
        /// </summary>
        private static DependencyProperty RegisterAttached(string name, PropertyChangedCallback propertyChanged)
        {
            return DependencyProperty.RegisterAttached(name, typeof(int), typeof(GridSize), new PropertyMetadata(1, propertyChanged), ValidateValueCallback);
        }

        /// <summary>
        /// Rejects zero and negative counts, so SetValue with such a value throws ArgumentException
        /// before any definitions change.
        /// </summary>
        private static bool ValidateValueCallback(object value)
        {
            return (int)value > 0;
        }

        private static void RowsCountChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            SetDimensionItemsCount(
                ((Grid)dependencyObject).RowDefinitions,
                (int)args.NewValue,
                heigth => new RowDefinition { Height = heigth });
        }

        private static void ColumnsCountChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            SetDimensionItemsCount(
                ((Grid)dependencyObject).ColumnDefinitions,
                (int)args.NewValue,
                width => new ColumnDefinition { Width = width });
        }

        /// <summary>
        /// Returns RowDefinitions.Count, so rows declared directly on the grid are counted too,
        /// even when RowsCount was never set.
        /// </summary>
        public static int GetRowsCount(Grid grid)
        {
            if (grid == null)
            {
                throw new ArgumentNullException(nameof(grid));
            }
            return grid.RowDefinitions.Count;
        }

        public static void SetRowsCount(Grid grid, int rowsCount)
        {
            if (grid == null)
            {
                throw new ArgumentNullException(nameof(grid));
            }

            grid.SetValue(RowsCountProperty, rowsCount);
        }


        public static int GetColumnsCount(Grid grid)
        {
            if (grid == null)
            {
                throw new ArgumentNullException(nameof(grid));
            }
            return grid.ColumnDefinitions.Count;
        }

        public static void SetColumnsCount(Grid grid, int columnsCount)
        {
            if (grid == null)
            {
                throw new ArgumentNullException(nameof(grid));
            }

            grid.SetValue(ColumnsCountProperty, columnsCount);
        }

        /// <summary>
        /// Brings the collection to the requested count. The definitions that are already there are
        /// kept.
        /// </summary>
        private static void SetDimensionItemsCount<T>(IList<T> items, int count, Func<GridLength, T> itemsFactory) where T: DefinitionBase
        {
            if (items.Count == count)
            {
                return;
            }

            if (items.Count < count)
            {
                var itemsToAdd = count - items.Count;
                for (var i = 0; i < itemsToAdd; i++)
                {
                    // Each new definition is one star, so added rows or columns share the space
                    // equally with any other star-sized definitions. For example, going from 2 to
                    // 5 adds 3 definitions.
                    items.Add(itemsFactory(new GridLength(1, GridUnitType.Star)));
                }
            }
            else
            {
                // Removes from the last index down to count, so earlier definitions and any custom
                // sizes they carry are kept. For example, going from 4 to 1 removes indices 3, 2
                // and 1.
                for (var i = items.Count - 1; i >= count; i--)
                {
                    items.RemoveAt(i);
                }
            }
        }
    }
}
