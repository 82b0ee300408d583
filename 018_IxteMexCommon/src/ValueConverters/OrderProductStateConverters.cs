/*
 * Maps an order product's state to a theme brush for status colouring, in two one-way converters
 * that share all cases but one. Both read their brushes from ThemeManager and reject states they
 * do not list. They differ only for Served: the table converter shows it with the precheque brush,
 * while the other keeps the served-dishes brush.
 */
namespace IxteMex.Common.ValueConverters
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;

    using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

    using CashProductState = Brarovo.CashServer.Services.Data.OrderProductState;

    [ValueConversion(typeof(CashProductState), typeof(Brush))]
    internal sealed class OrderProductStateToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing cast: a null value throws NullReferenceException and a value of another
            // type throws InvalidCastException, so the binding must supply the state itself.
            var typedValue = (CashProductState)value;
            switch (typedValue)
            {
                case CashProductState.NotPrinted:
                    return ThemeManager.TableStatus_New;
                case CashProductState.Printed:
                // PrintedButDeleted falls through to the same brush as Printed, so these two
                // states look alike.
                case CashProductState.PrintedButDeleted:
                    return ThemeManager.TableStatus_HasPrintedDishes;
                case CashProductState.Ready:
                    return ThemeManager.TableStatus_HasReadyDishes;
                case CashProductState.Issued:
                case CashProductState.Served:
                    return ThemeManager.TableStatus_HasServedDishes;
                default:
                    // Any enum value not listed, such as a number cast to the enum, throws with
                    // its integer value in the message.
                    throw new InvalidEnumArgumentException("value", (int)typedValue, typeof(CashProductState));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: converting a brush back to a state always throws.
            throw new InvalidOperationException();
        }
    }

    [ValueConversion(typeof(CashProductState), typeof(Brush))]
    internal sealed class OrderProductStateToTableBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var typedValue = (CashProductState)value;
            switch (typedValue)
            {
                case CashProductState.NotPrinted:
                    return ThemeManager.TableStatus_New;
                case CashProductState.Printed:
                case CashProductState.PrintedButDeleted:
                    return ThemeManager.TableStatus_HasPrintedDishes;
                case CashProductState.Ready:
                    return ThemeManager.TableStatus_HasReadyDishes;
                case CashProductState.Issued:
                    return ThemeManager.TableStatus_HasServedDishes;
                // Only here do the two converters differ: Served maps to the precheque brush, not
                // the served-dishes brush used for Issued.
                case CashProductState.Served:
                    return ThemeManager.TableStatus_OrderPrecheque;
                default:
                    throw new InvalidEnumArgumentException("value", (int)typedValue, typeof(CashProductState));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException();
        }
    }
}
