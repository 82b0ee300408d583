/*
 * Tells a binding whether a cash-server delivery status is still at its start. It returns a boxed
 * true for New or Unconfirmed and a boxed false for the waiting, time-to-cook and cooking stages.
 * It works on the DeliveryStatus enum from the services data namespace, not on
 * DeliveryOrderStatus.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.ValueConverters
{
    internal sealed class DeliveryStatusIsNewOrUnconfirmedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws on null, so the source must always supply a DeliveryStatus.
            var deliveryStatus = (DeliveryStatus)value;
            switch (deliveryStatus)
            {
                case DeliveryStatus.New:
                case DeliveryStatus.Unconfirmed:
                    return true.ToBoxedBool();
                case DeliveryStatus.WaitingTimeToCook:
                case DeliveryStatus.TimeToCook:
                case DeliveryStatus.TimeToCookExceeded:
                case DeliveryStatus.CookingStarted:
                case DeliveryStatus.CookingCompleted:
                    return false.ToBoxedBool();
                default:
                    // Values not listed, including any status past cooking completed, throw
                    // instead of yielding false.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
