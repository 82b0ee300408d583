/*
 * Maps a taxi delivery ride status to its localized display text for one-way bindings. The binding
 * entry point filters out null and UnsetValue, then hands the unboxed enum to a private switch
 * that picks one resource string per status. Several related statuses share one text, and a status
 * with no case throws instead of showing blank text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Framework.Model.Common.DataContracts;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертирует статус доставки от Такси в строку
    /// </summary>
    [ValueConversion(typeof(RideStatus), typeof(string))]
    public sealed class RideStatusToStringConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and UnsetValue both come back as UnsetValue so the binding uses its fallback
            // instead of failing on the unboxing cast below.
            if (value == DependencyProperty.UnsetValue || value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // The cast throws if the bound value is not a RideStatus; the call resolves to the
            // private static overload taking RideStatus, not back to this method.
            return Convert((RideStatus)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way conversion exists; any attempt to convert text back to a status throws.
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Конвертирует статус доставки от Такси в строку.
        /// </summary>
        /// <param name="key">Статус заказа.</param>
        private static string Convert(RideStatus key)
        {
            // Each status shown to the user needs a case here; a value without one reaches default
            // and throws, so a new RideStatus member needs a matching case or a mapping to a
            // shared text.
            switch (key)
            {
                // Claim-stage statuses each keep their own text.
                case RideStatus.ClaimDraft:
                    return BrdLocalResources.RideStatusClaimDraft;

                case RideStatus.ClaimWaiting:
                    return BrdLocalResources.RideStatusClaimWaiting;

                case RideStatus.ClaimCreated:
                    return BrdLocalResources.RideStatusClaimCreated;

                // Estimating and its failed outcome map to separate texts, as do the approval and
                // accepted steps below.
                case RideStatus.Estimating:
                    return BrdLocalResources.RideStatusEstimating;

                case RideStatus.EstimatingFailed:
                    return BrdLocalResources.RideStatusEstimatingFailed;

                case RideStatus.ReadyForApproval:
                    return BrdLocalResources.RideStatusReadyForApproval;

                case RideStatus.Accepted:
                    return BrdLocalResources.RideStatusAccepted;

                // PerformerDraft shows the same text as PerformerLookup.
                case RideStatus.PerformerLookup:
                case RideStatus.PerformerDraft:
                    return BrdLocalResources.RideStatusPerformerLookup;

                case RideStatus.PerformerFound:
                    return BrdLocalResources.RideStatusPerformerFound;

                case RideStatus.PerformerNotFound:
                    return BrdLocalResources.RideStatusPerformerNotFound;

                // ReadyForPickupConfirmation shows the same text as PickupArrived.
                case RideStatus.PickupArrived:
                case RideStatus.ReadyForPickupConfirmation:
                    return BrdLocalResources.RideStatusPickupArrived;

                case RideStatus.Pickuped:
                    return BrdLocalResources.RideStatusPickuped;

                // PayWaiting has its own text between the pickup and delivery groups.
                case RideStatus.PayWaiting:
                    return BrdLocalResources.RideStatusPayWaiting;

                // ReadyForDeliveryConfirmation is grouped with the delivered statuses and shows the
                // delivered text.
                case RideStatus.Delivered:
                case RideStatus.DeliveredFinish:
                case RideStatus.DeliveryArrived:
                case RideStatus.ReadyForDeliveryConfirmation:
                    return BrdLocalResources.RideStatusDelivered;

                // ReturnArrived is grouped with the return statuses and shows the returning text.
                case RideStatus.Returning:
                case RideStatus.ReadyForReturnConfirmation:
                case RideStatus.ReturnArrived:
                    return BrdLocalResources.RideStatusReturning;

                // ReturnedFinish shows the returned text.
                case RideStatus.Returned:
                case RideStatus.ReturnedFinish:
                    return BrdLocalResources.RideStatusReturned;

                // The four cancellation kinds each map to a distinct text, so the shown text tells
                // which kind of cancellation happened.
                case RideStatus.Cancelled:
                    return BrdLocalResources.RideStatusCancelled;

                case RideStatus.CancelledWithPayment:
                    return BrdLocalResources.RideStatusCancelledWithPayment;

                case RideStatus.CancelledByTaxi:
                    return BrdLocalResources.RideStatusCancelledByTaxi;

                case RideStatus.CancelledWithItemsOnHands:
                    return BrdLocalResources.RideStatusCancelledWithItemsOnHands;

                // Failed and Error also stay separate rather than sharing one failure text.
                case RideStatus.Failed:
                    return BrdLocalResources.RideStatusFailed;

                case RideStatus.Error:
                    return BrdLocalResources.RideStatusError;

                default:
                    // An integer cast to RideStatus outside its members also lands here; the
                    // exception message names the status value.
                    throw new InvalidEnumArgumentException($"Ride status {key} has no converter option.");
            }
        }
    }
}
