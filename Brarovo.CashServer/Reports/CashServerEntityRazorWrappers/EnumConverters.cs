/*
 * Maps the cash server's status and type enums to the print template model enums through one
 * overloaded Convert extension per enum, so wrappers can call status.Convert(). Every method lists
 * its known values explicitly and throws ArgumentOutOfRangeException for anything else, including
 * values added to the source enum later or raw integers cast to it. A new source value must be
 * added here before any template touches an entity carrying it.
 */
using Brarovo.CashServer.Services.Data;

using DeletionMethodType = Brarovo.CashServer.Services.Data.DeletionMethodType;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using DiscountSource = Brarovo.CashServer.Services.Data.Discounts.DiscountSource;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using ReserveCancelCause = Brarovo.CashServer.Services.Data.ReserveCancelCause;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

using WrapperModels = IxteMex.PrintTemplates.Reports.TemplateModels;

using System;

namespace Brarovo.CashServer.Reports.CashServerEntityRazorWrappers
{
    internal static class EnumConverters
    {
        /// <summary>
        /// Maps the three discount sources one to one by name.
        /// </summary>
        internal static WrapperModels.DiscountSource Convert(this DiscountSource discountSource)
        {
            switch (discountSource)
            {
                case DiscountSource.Webpages:
                    return WrapperModels.DiscountSource.Webpages;
                case DiscountSource.BonusCard:
                    return WrapperModels.DiscountSource.BonusCard;
                case DiscountSource.AccumulativeCard:
                    return WrapperModels.DiscountSource.AccumulativeCard;
            }
            // Reached only when no case above matched, since every case returns.
            throw new ArgumentOutOfRangeException(nameof(discountSource), discountSource, @"Invalid discount source");
        }

        /// <summary>
        /// Translates how an order item was removed into the template's wording, and the names
        /// differ between the two enums.
        /// </summary>
        internal static WrapperModels.OrderEntryDeletionType Convert(this DeletionMethodType deletionMethodType)
        {
            switch (deletionMethodType)
            {
                // Removal without a write-off is shown as a plain deletion.
                case DeletionMethodType.NonWriteoff:
                    return WrapperModels.OrderEntryDeletionType.Deleted;
                // A write-off charged to an employee is shown as Collected.
                case DeletionMethodType.WriteoffToEmployee:
                    return WrapperModels.OrderEntryDeletionType.Collected;
                // A write-off charged to the cafe is shown as WrittenOff.
                case DeletionMethodType.WriteoffToCafe:
                    return WrapperModels.OrderEntryDeletionType.WrittenOff;
            }
            throw new ArgumentOutOfRangeException(nameof(deletionMethodType), deletionMethodType, @"Invalid deletion method type");
        }

        /// <summary>
        /// Maps order states, turning the source's upper-case names NEW, BILL, CLOSED and DELETED
        /// into the template's Pascal-case names.
        /// </summary>
        internal static WrapperModels.OrderStatus Convert(this OrderStatus orderStatus)
        {
            switch (orderStatus)
            {
                case OrderStatus.NEW:
                    return WrapperModels.OrderStatus.New;
                case OrderStatus.BILL:
                    return WrapperModels.OrderStatus.Bill;
                case OrderStatus.CLOSED:
                    return WrapperModels.OrderStatus.Closed;
                case OrderStatus.DELETED:
                    return WrapperModels.OrderStatus.Deleted;
                case OrderStatus.Temporary:
                    return WrapperModels.OrderStatus.Temporary;
                case OrderStatus.Deferred:
                    return WrapperModels.OrderStatus.Deferred;
            }
            // Any order status not listed above, such as a newly added one, stops conversion here.
            throw new ArgumentOutOfRangeException(nameof(orderStatus), orderStatus, @"Invalid order status");
        }

        /// <summary>
        /// Maps all seven delivery stages one to one by name.
        /// </summary>
        internal static WrapperModels.DeliveryStatus Convert(this DeliveryStatus deliveryStatus)
        {
            switch (deliveryStatus)
            {
                case DeliveryStatus.New:
                    return WrapperModels.DeliveryStatus.New;
                case DeliveryStatus.Closed:
                    return WrapperModels.DeliveryStatus.Closed;
                case DeliveryStatus.Cooking:
                    return WrapperModels.DeliveryStatus.Cooking;
                case DeliveryStatus.Waiting:
                    return WrapperModels.DeliveryStatus.Waiting;
                case DeliveryStatus.OnWay:
                    return WrapperModels.DeliveryStatus.OnWay;
                case DeliveryStatus.Delivered:
                    return WrapperModels.DeliveryStatus.Delivered;
                case DeliveryStatus.Cancelled:
                    return WrapperModels.DeliveryStatus.Cancelled;
            }
            // Delivery wrappers reach this throw whenever a delivery carries a status outside the
            // seven listed.
            throw new ArgumentOutOfRangeException(nameof(deliveryStatus), deliveryStatus, @"Invalid delivery status");
        }

        /// <summary>
        /// Maps the four reservation cancel causes one to one by name.
        /// </summary>
        internal static WrapperModels.ReserveCancelCause Convert(this ReserveCancelCause reserveCancelCause)
        {
            switch (reserveCancelCause)
            {
                case ReserveCancelCause.NoSeatingAvailable:
                    return WrapperModels.ReserveCancelCause.NoSeatingAvailable;
                case ReserveCancelCause.ReservationDeleted:
                    return WrapperModels.ReserveCancelCause.ReservationDeleted;
                case ReserveCancelCause.NoReservationData:
                    return WrapperModels.ReserveCancelCause.NoReservationData;
                case ReserveCancelCause.ReservationExpired:
                    return WrapperModels.ReserveCancelCause.ReservationExpired;
            }
            throw new ArgumentOutOfRangeException(nameof(reserveCancelCause), reserveCancelCause, @"Invalid reserve cancel cause");
        }

        /// <summary>
        /// Maps only New, Confirmed and Closed; every other reservation status throws.
        /// </summary>
        internal static WrapperModels.ReserveStatus Convert(this ReserveStatus reserveStatus)
        {
            switch (reserveStatus)
            {
                case ReserveStatus.New:
                    return WrapperModels.ReserveStatus.New;
                case ReserveStatus.Confirmed:
                    return WrapperModels.ReserveStatus.Confirmed;
                case ReserveStatus.Closed:
                    return WrapperModels.ReserveStatus.Closed;
                // The default branch behaves like the throw after the switch in the other methods.
                default:
                    throw new ArgumentOutOfRangeException(nameof(reserveStatus), reserveStatus, @"Invalid reserve status");
            }
        }

    }
}
