/*
 * Picks the brush that highlights a reservation's table from four bound values: reservation type,
 * reservation status, time status and an optional opened order. Input is checked before anything
 * else. An unset value in any slot yields UnsetValue, while a wrong count, a null in the first
 * three slots or a wrong type raises ArgumentException. A completed banquet gets a transparent
 * brush. Otherwise the time status picks the theme's not-near, near or late brush, and conversion
 * runs one way only.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Reserves;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.ValueConverters
{
    internal sealed class ReserveDataToTableNotificationBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The slots are positional: [0] ReserveType, [1] ReserveStatus, [2] ReserveTimeStatus,
            // [3] opened order or null.
            if (values.Length!=4)
            {
                throw new ArgumentException("Values length must be 4.", "values");
            }
            // This runs before the null checks because WPF passes UnsetValue while a source is
            // unresolved, and returning it lets the binding fall back instead of throwing.
            if (values.Any(v => v==DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }
            if (values[0]==null)
            {
                throw new ArgumentException("Values[0] is null.", "values");
            }
            if (values[1]==null)
            {
                throw new ArgumentException("Values[1] is null.", "values");
            }
            if (!(values[1] is ReserveStatus))
            {
                throw new ArgumentException(string.Format("Values[1] must be of type 'ReserveStatus' but actual type is '{0}'.", values[1].GetType()), "values");
            }
            if (values[2]==null)
            {
                throw new ArgumentException("Values[2] is null.", "values");
            }
            if (!(values[2] is ReserveTimeStatus))
            {
                throw new ArgumentException(string.Format("Values[2] must be of type 'ReserveTimeStatus' but actual type is '{0}'.", values[2].GetType()), "values");
            }
            // Null is allowed here and means no order is open on the table; only a non-null value
            // of another type is rejected.
            if (values[3]!=null && !(values[3] is IOpenedOrderInfoModel))
            {
                throw new ArgumentException(string.Format("Values[3] must be of type 'IOpenedOrderInfoModel' but actual type is '{0}'.", values[3].GetType()), "values");
            }
            // values[0] has no type check above, so a value that is not a ReserveType fails at
            // this unboxing cast with InvalidCastException rather than ArgumentException.
            var type = (ReserveType)values[0];
            var status = (ReserveStatus)values[1];
            var timeStatus = (ReserveTimeStatus)values[2];
            var openedOrder = values[3] as IOpenedOrderInfoModel;
            // This test comes before the time-status switch, so a completed banquet shows no
            // highlight whatever its time status.
            if (type==ReserveType.Banquet && status==ReserveStatus.Completed)
            {
                return Brushes.Transparent;
            }
            // EnoughTime and NotMuchTime share the not-near brush, and any value outside the four
            // cases throws.
            switch (timeStatus)
            {
                case ReserveTimeStatus.EnoughTime:
                    return ThemeManager.ReserveStatus_NotNear;
                case ReserveTimeStatus.NotMuchTime:
                    return ThemeManager.ReserveStatus_NotNear;
                case ReserveTimeStatus.TimeToPrepareTable:
                    // While the table should be prepared, a table with no opened order shows Near
                    // and a table that already has an opened order shows Late.
                    return openedOrder == null ? ThemeManager.ReserveStatus_Near : ThemeManager.ReserveStatus_Late;
                case ReserveTimeStatus.Overtime:
                    return ThemeManager.ReserveStatus_Late;
                default:
                    throw new ArgumentOutOfRangeException("values", timeStatus, "Invalid ReserveTimeStatus");
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
