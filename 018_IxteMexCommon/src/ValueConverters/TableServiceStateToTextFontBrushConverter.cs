/*
 * Chooses a text brush from the theme for each table service state. It uses fewer distinct brushes
 * than the table background converter, because three of the states share one brush.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(TableServiceState), typeof(Brush))]
    internal sealed class TableServiceStateToTextFontBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // No type check comes first, so a value that is not a TableServiceState throws here at
            // the cast.
            var orderStatus = (TableServiceState)value;
            switch (orderStatus)
            {
                case TableServiceState.New:
                    return ThemeManager.TableStatus_New;
                // Cooking started, cooking completed and item served all fall through to the
                // printed-dishes brush.
                case TableServiceState.CookingStarted:
                case TableServiceState.CookingCompleted:
                case TableServiceState.ItemServed:
                    return ThemeManager.TableStatus_HasPrintedDishes;
                case TableServiceState.BillPrinted:
                    return ThemeManager.TableStatus_OrderPrecheque;
            }
            throw new InvalidEnumArgumentException("value", (int)orderStatus, typeof(TableServiceState));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
