using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Brarovo.CashServer.Services.Data;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер статуса блюда в цвет, отображаемый как статуса заказа
    /// </summary>
    [ValueConversion(typeof(OrderProductState), typeof(Brush))]
    internal sealed class OrderProductStateToTableBrushConverter : IValueConverter
    {
        /// <summary>
        /// Same mapping as the dish-state brush converter except for InBill; the cast throws
        /// on null or a non-enum value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var orderProductState = (OrderProductState)value;

            switch (orderProductState) {
                case OrderProductState.Added:
                    return ThemeManager.TableStatus_New;
                case OrderProductState.PrintedNotCooking:
                    return ThemeManager.TableStatus_HasPrintedDishes;
                case OrderProductState.CookingStarted:
                case OrderProductState.CookingCompleted:
                case OrderProductState.Packed:
                    return ThemeManager.TableStatus_HasReadyDishes;
                case OrderProductState.Served:
                    return ThemeManager.TableStatus_HasServedDishes;
                // Here InBill gets the precheque order colour rather than the served one,
                // which is how this converter tells the two apart.
                case OrderProductState.InBill:
                    return ThemeManager.TableStatus_OrderPrecheque;
                // An unknown state throws, so any new state needs a case here.
                default:
                    throw new InvalidEnumArgumentException("value", (int)orderProductState, typeof(OrderProductState));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException();
        }
    }
}
