/*
 * Chooses the brush that marks a table's reservation timing from four bound values in fixed order:
 * reserve type, reserve status, reserve time status and the associated opened order. Input is
 * checked in stages: count first, then unresolved bindings, then the null state and type of each
 * value. New banquets get a transparent brush. Otherwise the time status picks a theme brush, and
 * an opened order turns the preparation window into the late colour.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.Resources.Theme;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер данных в столик (ReserveModel.Type, ReserveModel.Status, ReserveModel.LateMinutesStr, ReserveModel.ReservedSession.AssociatedOpenedOrder) -> цвет оповещения об опозданиях
    /// </summary>
    internal sealed class ReserveDataToTableNotificationBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The count is checked before anything else, so a binding with the wrong number of
            // sources fails even while its values are unresolved.
            if (values.Length != 4)
                throw new ArgumentException("Values length must be 4.", nameof(values));

            // Any still unresolved source makes the whole result UnsetValue. This runs before the
            // null checks so that a binding that is still loading does not throw.
            if (values.Any(v => v == DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }
            if (values[0] == null)
            {
                throw new ArgumentException("Values[0] is null.", nameof(values));
            }
            if (values[1] == null)
            {
                throw new ArgumentException("Values[1] is null.", nameof(values));
            }
            if (!(values[1] is ReserveStatus))
            {
                throw new ArgumentException($"Values[1] must be of type 'ReserveStatus' but actual type is '{values[1].GetType()}'.", nameof(values));
            }
            if (values[2] == null)
            {
                throw new ArgumentException("Values[2] is null.", nameof(values));
            }
            if (!(values[2] is ReserveTimeStatus))
            {
                throw new ArgumentException($"Values[2] must be of type 'ReserveTimeStatus' but actual type is '{values[2].GetType()}'.", nameof(values));
            }
            // The fourth value may be null, meaning there is no associated order; only a non-null
            // value of the wrong type is rejected.
            if (values[3] != null && !(values[3] is IOpenedOrderInfoModel))
            {
                throw new ArgumentException($"Values[3] must be of type 'IOpenedOrderInfoModel' but actual type is '{values[3].GetType()}'.", nameof(values));
            }

            var type = (ReserveType)values[0];
            var status = (ReserveStatus)values[1];
            var reserveTimeStatus = (ReserveTimeStatus)values[2];
            var associatedOrder = values[3] as IOpenedOrderInfoModel;

            // A new banquet shows no notification at all, whatever its time status.
            if (type == ReserveType.Banquet && status == ReserveStatus.New)
            {
                return Brushes.Transparent;
            }

            switch (reserveTimeStatus)
            {
                // Enough time and not much time share the same not-near brush.
                case ReserveTimeStatus.EnoughTime:
                    return ThemeManager.ReserveStatus_NotNear;
                case ReserveTimeStatus.NotMuchTime:
                    return ThemeManager.ReserveStatus_NotNear;
                case ReserveTimeStatus.TimeToPrepareTable:
                    // In the preparation window, an existing opened order gives the late brush and
                    // no order gives the near brush. For example, TimeToPrepareTable with a null
                    // fourth value returns ReserveStatus_Near.
                    return associatedOrder == null ? ThemeManager.ReserveStatus_Near : ThemeManager.ReserveStatus_Late;
                case ReserveTimeStatus.Overtime:
                    return ThemeManager.ReserveStatus_Late;
                default:
                    throw new ArgumentOutOfRangeException(nameof(values), reserveTimeStatus, "Invalid ReserveTimeStatus");
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
