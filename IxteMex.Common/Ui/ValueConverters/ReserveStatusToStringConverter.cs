/*
 * Builds the status text of a reservation from four bound values in fixed order: the status
 * string, the reserve type, the cancel cause and the reserve status. Reservations that are not
 * closed show only the status string. Closed ones add the localized cancel cause to it or show the
 * cause in its place. Each result starts with a space.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер значений ReserveModel.ReservedSession (ReserveModel.ReserveTypeStatusString, ReserveModel.Type, ReserveModel.CancelCause, ReserveModel.Status) -> ReserveModel.ReserveTypeStatusString
    /// </summary>
    internal sealed class ReserveStatusToStringConverter : IMultiValueConverter
    {
        public object Convert(
            object[] values,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // A wrong count throws InvalidOperationException whose message lists the four expected
            // model properties in order.
            if (values.Length != 4)
            {
                throw new InvalidOperationException(
                    $"Arguments for {nameof(ReserveStatusToStringConverter)}.{nameof(Convert)} must be: {nameof(IReserveModel)}.{nameof(IReserveModel.ReserveTypeStatusString)}, {nameof(IReserveModel)}.{nameof(IReserveModel.Type)}, {nameof(IReserveModel)}.{nameof(IReserveModel.CancelCause)}, {nameof(IReserveModel)}.{nameof(IReserveModel.Status)}");
            }
            if (values.Any(v => Equals(v, DependencyProperty.UnsetValue)))
            {
                return DependencyProperty.UnsetValue;
            }

            // The first value may be null because it is cast to string. The other three are
            // unboxed and throw on null.
            var reserveStatus = (string)values[0];
            var reserveType = (ReserveType)values[1];
            var reserveCancelCause = (ReserveCancelCause)values[2];
            var status = (ReserveStatus)values[3];

            string cancelCauseString;
            // The cancel cause is resolved before the status is checked, so an unhandled cause
            // throws ArgumentOutOfRangeException even for a reservation that is not closed. For
            // Left, the text depends on the type: Reserve uses the reserve wording and any other
            // type uses the banquet wording.
            switch (reserveCancelCause)
            {
                case ReserveCancelCause.Left:
                    cancelCauseString = reserveType == ReserveType.Reserve
                        ? BrdLocalResources.ReserveGuestLeft
                        : BrdLocalResources.BanquetGuestLeft;
                    break;
                case ReserveCancelCause.NotArrived:
                    cancelCauseString = BrdLocalResources.GuestNotArrived;
                    break;
                case ReserveCancelCause.Refused:
                    cancelCauseString = BrdLocalResources.GuestRefused;
                    break;
                case ReserveCancelCause.Other:
                    cancelCauseString = BrdLocalResources.OtherReserveCancelCause;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Example, for status string S: a reservation that is not closed gives " S". A closed
            // reservation refused by the guest gives " S (" plus the refused text plus ")". A
            // closed reservation the guest left gives only a space followed by the left text.
            if (status != ReserveStatus.Closed) return $" {reserveStatus}";
            if (reserveCancelCause != ReserveCancelCause.Left)
            {
                return $" {reserveStatus} ({cancelCauseString})";
            }
            return $" {cancelCauseString}";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
