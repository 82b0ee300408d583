/*
 * Maps a table's service state to the theme brush used for its text in a one-way binding. A new
 * table gets one brush, and the packed, served, cooking-started and cooking-completed states share
 * a second brush. A printed bill gets a third brush, and converting back is not supported.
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
    [ValueConversion(typeof (TableServiceState), typeof (Brush))]
    internal sealed class TableServiceStateToTextFontBrushConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing needs a TableServiceState, so a null or differently typed value throws
            // here.
            var state = (TableServiceState)value;

            switch (state)
            {
                case TableServiceState.New:
                    return ThemeManager.TableStatus_New;
                case TableServiceState.Packed:
                case TableServiceState.ItemServed:
                case TableServiceState.CookingStarted:
                case TableServiceState.CookingCompleted:
                    return ThemeManager.TableStatus_HasPrintedDishes;
                case TableServiceState.BillPrinted:
                    return ThemeManager.TableStatus_OrderPrecheque;
                default:
                    // An enum value not listed above, such as an integer cast to the enum, throws
                    // instead of falling back to a default brush.
                    throw new InvalidEnumArgumentException("value", (int)state, typeof (TableServiceState));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
