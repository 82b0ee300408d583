/*
 * Builds the API view of a cash-server order, choosing a delivery-order projection or a plain
 * order projection from the runtime type of the source. Before building, it looks up the order id
 * in the shared cache and returns the stored instance on a hit. On a miss it stores the new
 * instance in the cache first and only then fills it, so any nested CreateFrom call that looks up
 * this id during filling finds this same object. The caller supplies the order prices and the two
 * discount collections. These feed the computed sums, the discount lists and the per-item
 * projections, so they must describe this same order. The two branches repeat the shared order
 * fields separately, so a change to a common field has to be made in both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using F = IxteMex.Api.Data.Orders;
using BE = Brarovo.CashServer.Services.Data;
using System.Collections.Concurrent;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Reasons;
using BEV = Brarovo.CashServer.Services.Data.Schedule;
using CashServerDataPayments = Brarovo.CashServer.Services.Data.Payments;
using CashServerDataOrganization = Brarovo.CashServer.Services.Data.Organization;
using Brarovo.CashServer.Services.Data.Deliveries;

using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data.Cafe.Delivery;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.V9Preview2.Data.Cafe.Delivery;
using IxteMex.Api.V9Preview2.Extensions;
using Entity = IxteMex.Api.Data.Entity;
using IDeliveryOperator = IxteMex.Api.Data.Organization.IDeliveryOperator;
using IFiscalCheque = IxteMex.Api.Data.Orders.IFiscalCheque;
using IInternalSecurityUser = IxteMex.Api.Data.Security.IInternalSecurityUser;
using IOrderCheque = IxteMex.Api.Data.Orders.IOrderCheque;
using IProducerCheque = IxteMex.Api.V9Preview2.Data.Orders.IProducerCheque;
using IReserve = IxteMex.Api.Data.Orders.Reserves.IReserve;
using Order = IxteMex.Api.V9Preview2.Data.Orders.Order;
using OrderGuestAccountItem = IxteMex.Api.V9Preview2.Data.Orders.OrderGuestAccountItem;
using OrderItemCorrectionInfo = IxteMex.Api.V9Preview2.Data.Orders.OrderItemCorrectionInfo;
using IOrderType = IxteMex.Api.V9Preview2.Data.Orders.IOrderType;
using OrderType = IxteMex.Api.V9Preview2.Data.Orders.OrderType;
using Reserve = IxteMex.Api.V9Preview2.Data.Orders.Reserves.Reserve;
using IHall = IxteMex.Api.Data.Organization.Sections.IHall;
using ITable = IxteMex.Api.Data.Organization.Sections.ITable;
using Table = IxteMex.Api.V9Preview2.Data.Organization.Sections.Table;
using IDepartment = IxteMex.Api.Data.Organization.IDepartment;
using IOrderComboItem = IxteMex.Api.V9Preview2.Data.Orders.IOrderComboItem;
using OrderComboItem = IxteMex.Api.V9Preview2.Data.Orders.OrderComboItem;
using DeliveryOperator = IxteMex.Api.V9Preview2.Data.Organization.DeliveryOperator;

namespace IxteMex.Api.V9Preview2.Data
{
    sealed partial class Projector
    {
        /// <summary>
        /// Returns null for a null source. Otherwise it returns the cached projection for
        /// source.Id, or a new DeliveryOrder or Order filled from the source and the supplied
        /// prices, discounts and customer. orderDiscounts and orderPaymentDiscounts are enumerated
        /// with Select, so passing null for either makes LINQ throw ArgumentNullException.
        /// </summary>
        internal F.IOrder CreateFrom(BE.Orders.IBaseOrderEntity source, BE.PriceList.IOrderPrices orderPrices, IReadOnlyCollection<BE.Discounts.IAppliedDiscountItem> orderDiscounts,
            IReadOnlyCollection<BE.Discounts.IAppliedDiscountItem> orderPaymentDiscounts, BE.ICustomerEntity customer)
        {
            if (source == null)
            {
                return null;
            }
            Entity entityCacheable;
            // A cache hit skips all mapping and returns the earlier instance as it is, even if the
            // price or discount arguments now differ. The explicit cast throws
            // InvalidCastException if the entity stored under this id does not implement F.IOrder.
            if (cache.TryGetValue(source.Id, out entityCacheable)) return (F.IOrder) entityCacheable;
            // The branch is chosen by the runtime type: only sources implementing
            // IDeliveryOrderEntity get the delivery fields below.
            var deliveryOrder = source as IDeliveryOrderEntity;
            if (deliveryOrder != null)
            {
                var entity = new Orders.DeliveryOrder(deliveryOrder.Id);
                // Registration happens before any field is set. A lookup of this id during the
                // nested CreateFrom calls below therefore returns this partly filled instance.
                cache.Add(entity.Id, entity);
                entity.SourceId = deliveryOrder.Delivery.SourceId;
                entity.DeliveryId = deliveryOrder.Delivery.Id;
                // The client comes from the customer argument supplied by the caller, not from the
                // delivery data.
                entity.Client = CreateFrom(customer);
                entity.Courier = CreateFrom(deliveryOrder.Delivery.Courier);
                entity.ExternalCourierServiceData = CreateFrom(deliveryOrder.Delivery.ExternalCourierServiceData);
                entity.DeliveryOperator = CreateFrom(deliveryOrder.Delivery.DeliveryOperator);
                entity.IsCourierSelectedManually = deliveryOrder.Delivery.IsCourierSelectedManually;
                entity.DeliveryStatus = deliveryOrder.Delivery.Status.ToApiDeliveryStatus();
                entity.CancelCause = CreateFrom(deliveryOrder.Delivery.CancelCause);
                entity.CancelComment = deliveryOrder.Delivery.CancelComment;
                entity.CancelTime = deliveryOrder.Delivery.CancelTime;
                entity.Phone = deliveryOrder.Delivery.Phone;
                entity.Email = deliveryOrder.Delivery.Email;
                entity.ClientName = deliveryOrder.Delivery.CustomerName;
                // For delivery orders Comment is taken from the delivery's comment. The
                // plain-order branch reads source.Comment instead, and this branch never reads the
                // order-level comment.
                entity.Comment = deliveryOrder.Delivery.Comment;
                entity.Address = CreateFrom(deliveryOrder.Delivery.Address);
                entity.CreateTime = deliveryOrder.Delivery.CreateTime;
                entity.ExpectedDeliverTime = deliveryOrder.Delivery.DeliverTime;
                entity.ConfirmTime = deliveryOrder.Delivery.ConfirmTime;
                entity.CookingFinishTime = deliveryOrder.Delivery.CookingFinishTime;
                entity.PrintTime = deliveryOrder.Delivery.PrintTime;
                // SendTime is obtained by a method call on the delivery, unlike the neighbouring
                // timestamps, which are read directly as properties.
                entity.SendTime = deliveryOrder.Delivery.SendTime();
                entity.ActualDeliverTime = deliveryOrder.Delivery.ActualTime;
                entity.DeliveryCloseTime = deliveryOrder.Delivery.CloseTime;
                entity.PredictedCookingCompleteTime = deliveryOrder.Delivery.PredictedCookingCompleteTime;
                entity.PredictedDeliveryTime = deliveryOrder.Delivery.PredictedDeliveryTime;
                entity.IsPrintedBillActual = deliveryOrder.Delivery.IsPrintedBillActual;
                // A stored minute count becomes a TimeSpan, for example 45 becomes 00:45:00. A
                // missing value stays null rather than becoming zero.
                entity.Duration = deliveryOrder.Delivery.DeliveryDurationInMinutes.HasValue
                    ? TimeSpan.FromMinutes(deliveryOrder.Delivery.DeliveryDurationInMinutes.Value)
                    : (TimeSpan?) null;
                entity.FixedRestrictions = deliveryOrder.Delivery.FixedRestrictions;
                // The cafe address is read from the shared service configuration, so every
                // delivery order gets the same value whatever the order holds.
                entity.CafeAddress = Services.Config.CorporatedProps.Address;
                entity.HasProblem = deliveryOrder.Delivery.HasProblem;
                entity.ProblemComment = deliveryOrder.Delivery.ProblemComment;
                entity.SplitBetweenPersons = deliveryOrder.Delivery.SplitBetweenPersons;
                entity.MarketingSource = CreateFrom(deliveryOrder.Delivery.MarketingSource);
                entity.Latitude = deliveryOrder.Delivery.Latitude;
                entity.Longitude = deliveryOrder.Delivery.Longitude;
                entity.Zone = deliveryOrder.Delivery.Zone;
                entity.IndexInCourierRoute = deliveryOrder.Delivery.IndexInCourierRoute;
                entity.IsCustomerAuthorizedInBraratroBiz = deliveryOrder.Delivery.IsCustomerAuthorizedInBraratroBiz;
                entity.LastVerifiedDeliveryRestrictionsHash = deliveryOrder.Delivery.LastVerifiedDeliveryRestrictionsHash;
                entity.CustomApiData = deliveryOrder.Delivery.CustomApiData;
                // Uses the same minutes-to-TimeSpan conversion as Duration, applied to the last
                // default terminal delivery duration, with null preserved.
                entity.ExpectedDuration = deliveryOrder.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.HasValue
                    ? TimeSpan.FromMinutes(deliveryOrder.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value)
                    : (TimeSpan?) null;
                entity.MovedToDeliveryId = deliveryOrder.Delivery.MovedToDeliveryId;
                entity.MovedFromDeliveryId = deliveryOrder.Delivery.MovedFromDeliveryId;
                entity.MovedToTerminalGroupId = deliveryOrder.Delivery.MovedToTerminalGroupId;
                entity.MovedFromTerminalGroupId = deliveryOrder.Delivery.MovedFromTerminalGroupId;
                // Both sums are computed by the orders service from the supplied prices. Only the
                // result sum also takes orderDiscounts, so the two can differ by the discounts
                // applied.
                entity.FullSum = Services.Orders.GetFullSum(deliveryOrder, orderPrices);
                entity.ResultSum = Services.Orders.GetResultSum(deliveryOrder, orderDiscounts, orderPrices);
                // Discounts lists the order's own discount items. AppliedDiscounts and
                // PaymentDiscounts come from the caller's collections. Each item is projected with
                // the order as context.
                entity.Discounts = deliveryOrder.Discounts.Items.Select(item => CreateFrom(item, source)).ToList();
                entity.AppliedDiscounts = orderDiscounts.Select(item => CreateFrom(item, source)).ToList();
                entity.PaymentDiscounts = orderPaymentDiscounts.Select(item => CreateFrom(item, source)).ToList();
                entity.CustomerIds = deliveryOrder.CustomerIds;
                // Guests, removed items, tables and combos are each projected from the item alone,
                // while payments and donations also receive the order.
                entity.Guests = deliveryOrder.Guests.Select(item => CreateFrom(item)).ToList();
                // Each item is projected with the order, its prices and the applied discounts, so
                // item figures come from the same inputs as the order sums above.
                entity.Items = deliveryOrder.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts)).ToList();
                entity.RemovedItems = deliveryOrder.RemovedOrderItems.Select(item => CreateFrom(item)).ToList();
                entity.Payments = deliveryOrder.Payments.Select(item => CreateFrom(item, source)).ToList();
                entity.Donations = deliveryOrder.Donations.Select(item => CreateFrom(item, source)).ToList();
                entity.Status = deliveryOrder.Status.ToApiOrderStatus();
                entity.OpenTime = deliveryOrder.OpenTime;
                entity.BillTime = deliveryOrder.PrechequeTime;
                // CloseInfo is read through the null-conditional operator. When it is absent,
                // CloseTime is null and CreateFrom receives null for the cashier.
                entity.CloseTime = deliveryOrder.CloseInfo?.CloseTime;
                entity.RepeatBillNumber = deliveryOrder.RepeatBillNumber;
                // ToList takes a snapshot of the fiscal cheque numbers into a new list at
                // projection time.
                entity.FiscalChequeNumbers = deliveryOrder.FiscalChequeNumbers.ToList();
                entity.Number = deliveryOrder.Number;
                entity.Tables = deliveryOrder.Tables.Select(item => CreateFrom(item)).ToList();
                entity.Waiter = CreateFrom(deliveryOrder.Waiter);
                entity.Cashier = CreateFrom(deliveryOrder.CloseInfo?.Cashier);
                // The reserve, the banquet and fast-food flags and the processed payments sum are
                // all derived by calls on the order, not read as stored fields.
                entity.Reserve = CreateFrom(deliveryOrder.TryGetReserve());
                entity.IsBanquetOrder = deliveryOrder.IsBanquetOrder();
                entity.IsFastFoodOrder = deliveryOrder.IsFastFoodOrder();
                entity.ProcessedPaymentsSum = deliveryOrder.ProcessedPaymentsSum();
                // The estimated guest count is the order's initial guest amount, not the number of
                // entries in Guests.
                entity.EstimatedGuestsCount = deliveryOrder.InitialGuestsAmount;
                entity.OrderType = CreateFrom(deliveryOrder.OrderType);
                entity.OriginName = deliveryOrder.OriginName;
                entity.PricingTime = deliveryOrder.PricingTime;
                entity.Combos = deliveryOrder.Combos.Select(item => CreateFrom(item)).ToList();
                entity.BraratroCard51Info = CreateFrom( deliveryOrder.BraratroCard51Info );
                entity.WasPrepaid = deliveryOrder.WasPrepaid;
                entity.IsTopCookingPriority = deliveryOrder.IsTopCookingPriority;
                entity.CookingPriority = deliveryOrder.CookingPriority;
                // The price category is resolved through GetPriceCategory on the order and then
                // projected.
                entity.PriceCategory = CreateFrom(deliveryOrder.GetPriceCategory());
                entity.TabName = deliveryOrder.TabName;
                // StornedOrderId is the id from SourceOrderInfo and is null when that info is
                // absent. GroupOrderId below is derived the same way from GroupOrderInfo.
                entity.StornedOrderId = deliveryOrder.SourceOrderInfo?.OrderId;
                entity.LastChangedTerminalId = deliveryOrder.LastChangedTerminalId;
                entity.ExternalNumber = deliveryOrder.ExternalNumber;
                entity.ParentOrderId = deliveryOrder.ParentOrderId;
                entity.GroupOrderId = deliveryOrder.GroupOrderInfo?.OrderId;
                entity.ChequeAdditionalInfo = deliveryOrder.ChequeAdditionalInfo.ConvertToApi();
                // The projection's Revision is the source's SyncRevision.
                entity.Revision = deliveryOrder.SyncRevision;
                return entity;
            }
            else
            {
                // This is the plain-order branch for any source that is not a delivery order. It
                // maps the same shared order fields as the delivery branch, plus the order's own
                // Comment.
                var entity = new Order(source.Id);
                // As in the delivery branch, the instance is cached before it is filled, so nested
                // lookups of this id during filling find this object.
                cache.Add(entity.Id, entity);
                // Sums are computed exactly as for delivery orders: the full sum from prices
                // alone, and the result sum from prices together with orderDiscounts.
                entity.FullSum = Services.Orders.GetFullSum(source, orderPrices);
                entity.ResultSum = Services.Orders.GetResultSum(source, orderDiscounts, orderPrices);
                entity.Discounts = source.Discounts.Items.Select(item => CreateFrom(item, source)).ToList();
                entity.AppliedDiscounts = orderDiscounts.Select(item => CreateFrom(item, source)).ToList();
                entity.PaymentDiscounts = orderPaymentDiscounts.Select(item => CreateFrom(item, source)).ToList();
                entity.CustomerIds = source.CustomerIds;
                entity.Guests = source.Guests.Select(item => CreateFrom(item)).ToList();
                // Items receive the same prices and discounts that produced the sums above,
                // keeping the order totals and the item figures consistent.
                entity.Items = source.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts)).ToList();
                entity.RemovedItems = source.RemovedOrderItems.Select(item => CreateFrom(item)).ToList();
                entity.Payments = source.Payments.Select(item => CreateFrom(item, source)).ToList();
                entity.Donations = source.Donations.Select(item => CreateFrom(item, source)).ToList();
                entity.Status = source.Status.ToApiOrderStatus();
                entity.OpenTime = source.OpenTime;
                entity.BillTime = source.PrechequeTime;
                // Close time and cashier are null-safe against a missing CloseInfo, as in the
                // delivery branch.
                entity.CloseTime = source.CloseInfo?.CloseTime;
                entity.RepeatBillNumber = source.RepeatBillNumber;
                entity.FiscalChequeNumbers = source.FiscalChequeNumbers.ToList();
                entity.Number = source.Number;
                entity.Tables = source.Tables.Select(item => CreateFrom(item)).ToList();
                entity.Waiter = CreateFrom(source.Waiter);
                entity.Cashier = CreateFrom(source.CloseInfo?.Cashier);
                entity.Reserve = CreateFrom(source.TryGetReserve());
                entity.IsBanquetOrder = source.IsBanquetOrder();
                entity.IsFastFoodOrder = source.IsFastFoodOrder();
                entity.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
                entity.EstimatedGuestsCount = source.InitialGuestsAmount;
                entity.OrderType = CreateFrom(source.OrderType);
                entity.OriginName = source.OriginName;
                // Only this branch copies source.Comment. In the delivery branch the comment comes
                // from the delivery instead.
                entity.Comment = source.Comment;
                entity.PricingTime = source.PricingTime;
                entity.Combos = source.Combos.Select(item => CreateFrom(item)).ToList();
                entity.BraratroCard51Info = CreateFrom(source.BraratroCard51Info);
                entity.WasPrepaid = source.WasPrepaid;
                entity.IsTopCookingPriority = source.IsTopCookingPriority;
                entity.CookingPriority = source.CookingPriority;
                entity.PriceCategory = CreateFrom(source.GetPriceCategory());
                entity.TabName = source.TabName;
                entity.StornedOrderId = source.SourceOrderInfo?.OrderId;
                entity.LastChangedTerminalId = source.LastChangedTerminalId;
                entity.ExternalNumber = source.ExternalNumber;
                entity.ParentOrderId = source.ParentOrderId;
                entity.GroupOrderId = source.GroupOrderInfo?.OrderId;
                // Cheque additional info is converted with ConvertToApi, the same way as in the
                // delivery branch.
                entity.ChequeAdditionalInfo = source.ChequeAdditionalInfo.ConvertToApi();
                entity.Revision = source.SyncRevision;
                // The returned instance is the same object already stored in the cache under
                // source.Id.
                return entity;
            }
        }
    }
}
