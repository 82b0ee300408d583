/*
 * Chooses a table background brush from the theme for each table service state, one distinct brush
 * per state. Values that are not a TableServiceState give UnsetValue, and states outside the five
 * handled ones throw.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(TableServiceState), typeof(Brush))]
    internal sealed class TableServiceStateToTableBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The check calls GetType on the value, so the value must not be null; a boxed value
            // of any other type yields UnsetValue.
            if (value.GetType() != typeof(TableServiceState))
                return DependencyProperty.UnsetValue;

            var tableServiceState = (TableServiceState)value;

            switch (tableServiceState)
            {
                case TableServiceState.New:
                    return ThemeManager.TableStatus_New;
                case TableServiceState.CookingStarted:
                    return ThemeManager.TableStatus_HasPrintedDishes;
                case TableServiceState.CookingCompleted:
                    return ThemeManager.TableStatus_HasReadyDishes;
                case TableServiceState.ItemServed:
                    return ThemeManager.TableStatus_HasServedDishes;
                case TableServiceState.BillPrinted:
                    return ThemeManager.TableStatus_OrderPrecheque;
                // Any enum value not listed above, such as a cast integer, raises
                // InvalidEnumArgumentException carrying its numeric value.
                default:
                    throw new InvalidEnumArgumentException("value", (int)tableServiceState, typeof(TableServiceState));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
