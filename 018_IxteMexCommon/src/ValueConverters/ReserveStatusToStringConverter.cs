/*
 * Builds a reservation's status caption from four bound values: a preformatted type-and-status
 * string, the type, the cancel cause and the status. The cancel cause is turned into localized
 * text before the status is looked at, so an undefined cause throws even for a reservation that is
 * not cancelled. Only a Cancelled status uses that text. Every result begins with a space, and
 * conversion runs one way only.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Reserves;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    internal sealed class ReserveStatusToStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            const string message = "Arguments for ReserveCancelCauseToStringConverter.Convert must be: " +
                                   "ReserveModel.ReserveTypeStatusString, ReserveModel.Type, ReserveModel.CancelCause, ReserveModel.Status";
            if (values.Length!=4)
            {
                throw new InvalidOperationException(message);
            }
            // A slot not yet resolved by WPF returns UnsetValue before the unchecked casts below
            // can fail on it.
            if (values.Any(v => Equals(v, DependencyProperty.UnsetValue)))
            {
                return DependencyProperty.UnsetValue;
            }
            // The casts are unchecked: a null or mistyped value in slots 1 to 3 throws from the
            // unboxing.
            var typeStatusString = (string)values[0];
            var type = (ReserveType)values[1];
            var cancelCause = (ReserveCancelCause)values[2];
            var status = (ReserveStatus)values[3];
            var causeString = string.Empty;
            switch (cancelCause)
            {
                case ReserveCancelCause.GuestLeft:
                    // The GuestLeft wording depends on the type: Reserve gets the reserve text and
                    // any other type gets the banquet text.
                    causeString = type==ReserveType.Reserve
                                      ? BrdLocalResources.ReserveGuestLeft
                                      : BrdLocalResources.BanquetGuestLeft;
                    break;
                case ReserveCancelCause.OverTime:
                    causeString = BrdLocalResources.GuestNotArrived;
                    break;
                case ReserveCancelCause.GuestRefused:
                    causeString = BrdLocalResources.GuestRefused;
                    break;
                case ReserveCancelCause.Other:
                    causeString = BrdLocalResources.OtherReserveCancelCause;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            if (status==ReserveStatus.Cancelled)
            {
                // Example: a cancellation with GuestRefused gives " <type-status> (<refused
                // text>)", while GuestLeft drops the type-status string and gives " <guest-left
                // text>".
                return cancelCause==ReserveCancelCause.GuestLeft
                           ? string.Format(" {0}", causeString)
                           : string.Format(" {0} ({1})", typeStatusString, causeString);
            }
            // Statuses other than Cancelled ignore the cause text computed above.
            return string.Format(" {0}", typeStatusString);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
