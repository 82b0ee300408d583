/*
 * Maps the state of an ordered dish to one of the theme's table-status brushes. Added and
 * printed-not-cooking each get their own brush, and the cooking-related states share the ready
 * brush. Served and in-bill share the served brush. Converting back throws
 * InvalidOperationException.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Brarovo.CashServer.Services.Data;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(OrderProductState), typeof(Brush))]
    internal sealed class OrderProductStateToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct cast throws on null or on a value that isn't an OrderProductState, so the
            // binding must supply the enum.
            var orderProductState = (OrderProductState)value;

            switch (orderProductState) {
                case OrderProductState.Added:
                    return ThemeManager.TableStatus_New;
                case OrderProductState.PrintedNotCooking:
                    return ThemeManager.TableStatus_HasPrintedDishes;
                // Cooking, cooked and packed all use the ready colour here.
                case OrderProductState.CookingStarted:
                case OrderProductState.CookingCompleted:
                case OrderProductState.Packed:
                    return ThemeManager.TableStatus_HasReadyDishes;
                // Served and InBill share one brush in this converter.
                case OrderProductState.Served:
                case OrderProductState.InBill:
                    return ThemeManager.TableStatus_HasServedDishes;
                default:
                    // Any state not listed above, including an undefined number cast to the enum,
                    // throws InvalidEnumArgumentException.
                    throw new InvalidEnumArgumentException("value", (int)orderProductState, typeof(OrderProductState));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException();
        }
    }
}
