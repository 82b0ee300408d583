/*
 * Maps a delivery ride status to a localized caption for display. The mapping is many-to-one.
 * Draft and lookup performer stages both show the lookup text, and all four delivery stages show
 * the delivered text. Null or unset input gives UnsetValue. A status with no case throws
 * InvalidEnumArgumentException, so a new enum member needs its own case here. Conversion runs one
 * way only.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(RideStatus), typeof(string))]
    public sealed class RideStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is folded into UnsetValue because unboxing it in the cast below would throw.
            if (value == DependencyProperty.UnsetValue || value==null)
            {
                return DependencyProperty.UnsetValue;
            }
            // This calls the private static overload; a boxed value of another type throws
            // InvalidCastException at the cast.
            return Convert((RideStatus) value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static string Convert(RideStatus key)
        {
            switch (key)
            {
                case RideStatus.ClaimDraft:
                    return BrdLocalResources.RideStatusClaimDraft;
                case RideStatus.ClaimWaiting:
                    return BrdLocalResources.RideStatusClaimWaiting;
                case RideStatus.ClaimCreated:
                    return BrdLocalResources.RideStatusClaimCreated;
                case RideStatus.Estimating:
                    return BrdLocalResources.RideStatusEstimating;
                case RideStatus.EstimatingFailed:
                    return BrdLocalResources.RideStatusEstimatingFailed;
                case RideStatus.ReadyForApproval:
                    return BrdLocalResources.RideStatusReadyForApproval;
                case RideStatus.Accepted:
                    return BrdLocalResources.RideStatusAccepted;
                // PerformerDraft falls through to the lookup caption, so a draft performer search
                // reads the same as an active one.
                case RideStatus.PerformerDraft:
                case RideStatus.PerformerLookup:
                    return BrdLocalResources.RideStatusPerformerLookup;
                case RideStatus.PerformerFound:
                    return BrdLocalResources.RideStatusPerformerFound;
                case RideStatus.PerformerNotFound:
                    return BrdLocalResources.RideStatusPerformerNotFound;
                // Pickup falls through, so the ride reads as arrived for pickup even while the
                // courier is still on the way.
                case RideStatus.Pickup:
                case RideStatus.PickupArrived:
                    return BrdLocalResources.RideStatusPickupArrived;
                case RideStatus.Pickuped:
                    return BrdLocalResources.RideStatusPickuped;
                case RideStatus.PayWaiting:
                    return BrdLocalResources.RideStatusPayWaiting;
                // All four stages, from Delivery through Delivered, show the delivered caption, so
                // a ride still en route already displays as delivered.
                case RideStatus.Delivery:
                case RideStatus.NearDestination:
                case RideStatus.DeliveryArrived:
                case RideStatus.Delivered:
                    return BrdLocalResources.RideStatusDelivered;
                // Return, Returning and ReturnArrived share the returning caption.
                case RideStatus.Return:
                case RideStatus.Returning:
                case RideStatus.ReturnArrived:
                    return BrdLocalResources.RideStatusReturning;
                // Finished is shown with the returned caption.
                case RideStatus.Returned:
                case RideStatus.Finished:
                    return BrdLocalResources.RideStatusReturned;
                case RideStatus.Cancelled:
                    return BrdLocalResources.RideStatusCancelled;
                case RideStatus.CancelledWithPayment:
                    return BrdLocalResources.RideStatusCancelledWithPayment;
                case RideStatus.CancelledWithoutPayment:
                    // CancelledWithoutPayment is shown with the cancelled-by-taxi resource rather
                    // than a without-payment text.
                    return BrdLocalResources.RideStatusCancelledByTaxi;
                case RideStatus.CancelledWithItemsOnHands:
                    return BrdLocalResources.RideStatusCancelledWithItemsOnHands;
                case RideStatus.Failed:
                    return BrdLocalResources.RideStatusFailed;
                case RideStatus.Error:
                    return BrdLocalResources.RideStatusError;
                default:
                    // The message embeds the status by its enum name, or by its number when it is
                    // not a defined member.
                    throw new InvalidEnumArgumentException(string.Format("Ride status {0} has no converter option.", key));
            }
        }
    }
}
