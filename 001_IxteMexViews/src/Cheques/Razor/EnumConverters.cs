/*
 * Maps cash-server order, payment, discount, delivery, deletion and kitchen values onto the enums
 * used by the cheque print templates. Each method is an extension on the source value. It returns
 * the matching template value or throws for a value it has no case for, so a new source member
 * needs a case here before it can be printed. GetProductItemState differs from the rest: it works
 * out an item's state from service status, timestamps and the order's status rather than from a
 * single enum.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using TemplateModels = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor
{
    internal static class EnumConverters
    {
        /// <summary>
        /// Works out the item's printed state, and both arguments must be non-null. Items without
        /// service info, or whose service status is None, go through the timestamp checks below.
        /// Service items with any other status go through the switch.
        /// </summary>
        internal static ProductItemState GetProductItemState(this ICookingOrderItem orderItem, IBaseOrder order)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");
            if (order == null)
                throw new ArgumentNullException("order");

            var orderItemServiceInfo = orderItem as IServiceOrderItem;
            if (orderItemServiceInfo == null || orderItemServiceInfo.Status == ServiceOrderItemState.None)
            {
                // Serve time is checked first, so a served item is reported as served whatever its
                // print or cooking times are. ServedPaid is chosen while the order is not yet
                // closed.
                if (orderItem.ServeTime != null)
                    return order.Status != OrderStatus.CLOSED ? ProductItemState.ServedPaid : ProductItemState.Served;

                // Without a print time the result is None, even if cooking times are set, because
                // this check returns before they are read.
                if (orderItem.PrintTime == null)
                    return ProductItemState.None;
                if (orderItem.CookingStartTime == null)
                    return ProductItemState.Printed;

                // A closed order turns any started but unserved item into Served. Example: an item
                // is printed and cooking has started but not finished. It is InCooking while the
                // order is open and Served once the order is closed.
                if (order.Status == OrderStatus.CLOSED)
                    return ProductItemState.Served;

                if (orderItem.CookingFinishTime == null)
                    return ProductItemState.InCooking;

                // Reached only when the item is printed, cooking has both started and finished,
                // there is no serve time, and the order is open.
                return ProductItemState.WaitingForServing;
            }

            // Only service statuses other than None reach here, because None was sent to the
            // timestamp path above.
            switch (orderItemServiceInfo.Status)
            {
                case ServiceOrderItemState.OnWay:
                case ServiceOrderItemState.WaitingToControl:
                case ServiceOrderItemState.DeliveredNotPaid:
                    return ProductItemState.Served;

                // As with a served non-service item, ServedPaid is returned while the order is
                // still open and Served once it is closed.
                case ServiceOrderItemState.CompletedOrPaid:
                    return order.Status != OrderStatus.CLOSED ? ProductItemState.ServedPaid : ProductItemState.Served;

                // Any status not listed, including a value with no named member, is rejected with
                // the status in the message.
                default:
                    throw new ArgumentException(string.Format("Invalid service order item status: '{0}'", orderItemServiceInfo.Status));
            }
        }

        /// <summary>
        /// Maps the data-layer payment status one to one, by member name, onto the template payment
        /// status. An unlisted value throws ArgumentOutOfRangeException carrying that value.
        /// </summary>
        internal static PaymentItemStatus Convert(this Brarovo.Data.PaymentItemStatus paymentItemStatus)
        {
            switch (paymentItemStatus)
            {
                case Brarovo.Data.PaymentItemStatus.New:
                    return PaymentItemStatus.New;
                case Brarovo.Data.PaymentItemStatus.Bill:
                    return PaymentItemStatus.Bill;
                case Brarovo.Data.PaymentItemStatus.Processed:
                    return PaymentItemStatus.Processed;
                case Brarovo.Data.PaymentItemStatus.Withdrawn:
                    return PaymentItemStatus.Withdrawn;
                case Brarovo.Data.PaymentItemStatus.Printed:
                    return PaymentItemStatus.Printed;
                case Brarovo.Data.PaymentItemStatus.ErrorPaymentSystem:
                    return PaymentItemStatus.ErrorPaymentSystem;
                case Brarovo.Data.PaymentItemStatus.ExportSuccess:
                    return PaymentItemStatus.ExportSuccess;
                case Brarovo.Data.PaymentItemStatus.ErrorExternalPaymentSystem:
                    return PaymentItemStatus.ErrorExternalPaymentSystem;
                case Brarovo.Data.PaymentItemStatus.Discarded:
                    return PaymentItemStatus.Discarded;
                case Brarovo.Data.PaymentItemStatus.Fiscalized:
                    return PaymentItemStatus.Fiscalized;
                default:
                    throw new ArgumentOutOfRangeException("paymentItemStatus", paymentItemStatus, "Invalid payment item status");
            }
        }

        /// <summary>
        /// Maps the three discount sources one to one, and any other value throws.
        /// </summary>
        internal static DiscountSource Convert(this Brarovo.CashServer.Services.Data.Discounts.DiscountSource discountSource)
        {
            switch (discountSource)
            {
                case Brarovo.CashServer.Services.Data.Discounts.DiscountSource.Order:
                    return DiscountSource.Order;
                case Brarovo.CashServer.Services.Data.Discounts.DiscountSource.Item:
                    return DiscountSource.Item;
                case Brarovo.CashServer.Services.Data.Discounts.DiscountSource.DeliveryCharge:
                    return DiscountSource.DeliveryCharge;
                default:
                    throw new ArgumentOutOfRangeException("discountSource", discountSource, "Invalid discount source");
            }
        }

        /// <summary>
        /// Конвертирует статус доставки
        /// </summary>
        /// <param name="deliveryStatus">Статус</param>
        internal static TemplateModels.DeliveryStatus Convert(this Brarovo.CashServer.Services.Data.DeliveryStatus deliveryStatus)
        {
            // Each of the seven delivery statuses maps to the template member of the same name,
            // and any other value throws.
            switch (deliveryStatus)
            {
                case Brarovo.CashServer.Services.Data.DeliveryStatus.AwaitingPayment:
                    return TemplateModels.DeliveryStatus.AwaitingPayment;
                case Brarovo.CashServer.Services.Data.DeliveryStatus.AwaitingConfirmation:
                    return TemplateModels.DeliveryStatus.AwaitingConfirmation;
                case Brarovo.CashServer.Services.Data.DeliveryStatus.Confirmed:
                    return TemplateModels.DeliveryStatus.Confirmed;
                case Brarovo.CashServer.Services.Data.DeliveryStatus.OnWay:
                    return TemplateModels.DeliveryStatus.OnWay;
                case Brarovo.CashServer.Services.Data.DeliveryStatus.Canceled:
                    return TemplateModels.DeliveryStatus.Canceled;
                case Brarovo.CashServer.Services.Data.DeliveryStatus.Delivered:
                    return TemplateModels.DeliveryStatus.Delivered;
                case Brarovo.CashServer.Services.Data.DeliveryStatus.Disagree:
                    return TemplateModels.DeliveryStatus.Disagree;
                default:
                    throw new ArgumentOutOfRangeException("deliveryStatus", deliveryStatus, "Invalid delivery status");
            }
        }

        /// <summary>
        /// Конвертирует тип удаления номенклатуры в кухонном чеке
        /// </summary>
        /// <param name="deletionMethodType">Тип удаления номенклатуры</param>
        /// <returns>Тип удаления номенклатуры для шаблонов</returns>
        internal static OrderEntryDeletionType Convert(this Brarovo.CashServer.Services.Data.DeletionMethodType deletionMethodType)
        {
            // Deleted, Temporary and Isolated map to the template values of the same name, and
            // anything else throws.
            switch (deletionMethodType)
            {
                case Brarovo.CashServer.Services.Data.DeletionMethodType.Deleted:
                    return OrderEntryDeletionType.Deleted;
                case Brarovo.CashServer.Services.Data.DeletionMethodType.Temporary:
                    return OrderEntryDeletionType.Temporary;
                case Brarovo.CashServer.Services.Data.DeletionMethodType.Isolated:
                    return OrderEntryDeletionType.Isolated;
                default:
                    throw new ArgumentOutOfRangeException("deletionMethodType", deletionMethodType, "Invalid deletion method type");
            }
        }

        /// <summary>
        /// Конвертирует статус группы блюд в очереди на выдачу в статус для кухонного чека
        /// </summary>
        /// <param name="productProcessingStatus">Статус группы блюд в очереди на выдачу</param>
        /// <returns>Статус для кухонного чека</returns>
        internal static KitchenProcessingStatus ConvertToKitchenProcessingStatus(this ProductProcessingStatus productProcessingStatus)
        {
            // Collapses the kitchen steps into a coarse status. Printed, IsCooking, AboutToFinish
            // and IsReady all become IsCooking, so a template using this status cannot tell a
            // just-printed dish from a ready one. ConvertToKitchenProcessingStatusExtended keeps
            // them apart.
            switch (productProcessingStatus)
            {
                case ProductProcessingStatus.None:
                    return KitchenProcessingStatus.None;
                case ProductProcessingStatus.Printed:
                case ProductProcessingStatus.IsCooking:
                case ProductProcessingStatus.AboutToFinish:
                case ProductProcessingStatus.IsReady:
                    return KitchenProcessingStatus.IsCooking;
                case ProductProcessingStatus.Served:
                    return KitchenProcessingStatus.Served;
                case ProductProcessingStatus.Deleted:
                    return KitchenProcessingStatus.Deleted;
                default:
                    throw new ArgumentOutOfRangeException("productProcessingStatus", productProcessingStatus, "Invalid product processing status");
            }
        }

        /// <summary>
        /// Конвертирует статус группы блюд в очереди на выдачу в статус для кухонного чека с расширенными статусами
        /// </summary>
        /// <param name="productProcessingStatus">Статус группы блюд в очереди на выдачу</param>
        /// <returns>Статус для кухонного чека</returns>
        internal static KitchenProcessingStatusExtended ConvertToKitchenProcessingStatusExtended(this ProductProcessingStatus productProcessingStatus)
        {
            // Keeps every processing status distinct by mapping each to the extended value of the
            // same name. Unlisted values throw, as in the coarse version.
            switch (productProcessingStatus)
            {
                case ProductProcessingStatus.None:
                    return KitchenProcessingStatusExtended.None;
                case ProductProcessingStatus.Printed:
                    return KitchenProcessingStatusExtended.Printed;
                case ProductProcessingStatus.IsCooking:
                    return KitchenProcessingStatusExtended.IsCooking;
                case ProductProcessingStatus.AboutToFinish:
                    return KitchenProcessingStatusExtended.AboutToFinish;
                case ProductProcessingStatus.IsReady:
                    return KitchenProcessingStatusExtended.IsReady;
                case ProductProcessingStatus.Served:
                    return KitchenProcessingStatusExtended.Served;
                case ProductProcessingStatus.Deleted:
                    return KitchenProcessingStatusExtended.Deleted;
                default:
                    throw new ArgumentOutOfRangeException("productProcessingStatus", productProcessingStatus, "Invalid product processing status");
            }
        }

    }
}
