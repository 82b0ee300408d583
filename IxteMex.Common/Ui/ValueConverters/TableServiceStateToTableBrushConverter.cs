/*
 * Maps a table's service state to the theme brush that highlights that table, taking the brushes
 * from the theme manager. Values of another type yield UnsetValue, and a state with no case
 * throws.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертирует состояние стола в цвет подсветки!
    /// </summary>
    [ValueConversion(typeof(TableServiceState), typeof(Brush))]
    internal sealed class TableServiceStateToTableBrushConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The exact type check lets only a boxed TableServiceState through; null and any other
            // type yield UnsetValue before the cast.
            if (value == null || value.GetType() != typeof(TableServiceState))
                return DependencyProperty.UnsetValue;

            var key1 = (TableServiceState) value;

            switch (key1)
            {
                case TableServiceState.New:
                    return ThemeManager.TableStatus_New;

                case TableServiceState.CookingStarted:
                    return ThemeManager.TableStatus_HasPrintedDishes;

                // Packed shares the ready-dishes brush with CookingCompleted.
                case TableServiceState.CookingCompleted:
                case TableServiceState.Packed:
                    return ThemeManager.TableStatus_HasReadyDishes;

                case TableServiceState.ItemServed:
                    return ThemeManager.TableStatus_HasServedDishes;

                case TableServiceState.BillPrinted:
                    return ThemeManager.TableStatus_OrderPrecheque;

                default:
                    // An unlisted state, or an integer cast to the enum outside its members,
                    // throws InvalidEnumArgumentException.
                    throw new InvalidEnumArgumentException(nameof(value), (int) key1, typeof(TableServiceState));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
