/*
 * Converts a cash-server order entity into a V9 API order object. Delivery order entities become a
 * DeliveryOrder and every other entity becomes a plain Order. The single method checks a shared
 * cache keyed by entity id before building anything, and it registers the new object in that cache
 * immediately after constructing it, before any nested projection runs. Nested parts such as
 * discounts, items, payments, guests, tables and combos are built by other CreateFrom overloads of
 * this partial class. Totals come from the Orders service, which receives the prices, discounts
 * and taxes supplied by the caller. Both branches fill the common order fields, and the delivery
 * branch also copies fields from the associated Delivery.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.V9.Extensions;
using Brarovo.CashServer.Services.Extensions;
using Entity = IxteMex.Api.Data.Entity;
using DeliveryOrder = IxteMex.Api.V9.Data.Orders.DeliveryOrder;
using Order = IxteMex.Api.V9.Data.Orders.Order;

namespace IxteMex.Api.V9.Data {
    internal sealed partial class Projector {
        /// <summary>
        /// A null source returns null. Otherwise orderDiscounts and orderPaymentDiscounts are
        /// enumerated directly, so they must be non-null whenever the order is not already cached.
        /// The customer argument is read only in the delivery branch. The price, discount and tax
        /// arguments reach both the order-level sums and every item projection, so items and totals
        /// are computed from the same figures.
        /// </summary>
        internal IOrder CreateFrom(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity source, IOrderPrices orderPrices, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderPaymentDiscounts, Brarovo.CashServer.Services.Data.ICustomerEntity customer) {
            if (source == null) {
                return null;
            }

            Entity existing;
            // On a cache hit, the previously built object is returned without using any of the
            // other arguments. A call with different prices or discounts therefore still receives
            // the figures from the first projection of this id. The cast assumes that whatever is
            // cached under an order id is an IOrder.
            if (cache.TryGetValue(source.Id, out existing)) {
                return (IOrder)existing;
            }

            // The runtime type of the entity decides the branch. Only entities implementing the
            // delivery interface get the delivery-specific fields below.
            var deliveryOrder = source as Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
            if (deliveryOrder != null) {
                var result = new DeliveryOrder(deliveryOrder.Id);
                // Caching happens before any property is filled, so a lookup of this id during the
                // nested projections below finds this same instance instead of building a second
                // one. The TryGetValue check above ensures the id is absent when Add is called.
                cache.Add(result.Id, result);

                result.SourceId = deliveryOrder.Delivery.SourceId;
                result.DeliveryId = deliveryOrder.Delivery.Id;
                // Client is built from the customer parameter, not from the delivery record
                // itself.
                result.Client = CreateFrom(customer);
                result.Courier = CreateFrom(deliveryOrder.Delivery.Courier);
                result.ExternalCourierServiceData = CreateFrom(deliveryOrder.Delivery.ExternalCourierServiceData);
                result.DeliveryOperator = CreateFrom(deliveryOrder.Delivery.DeliveryOperator);
                result.IsCourierSelectedManually = deliveryOrder.Delivery.IsCourierSelectedManually;
                // The delivery status is calculated by an extension over the order rather than
                // copied from a stored field.
                result.DeliveryStatus = deliveryOrder.CalculateDeliveryStatus();
                result.CancelCause = CreateFrom(deliveryOrder.Delivery.CancelCause);
                result.CancelComment = deliveryOrder.Delivery.CancelComment;
                result.CancelTime = deliveryOrder.Delivery.CancelTime;
                result.Phone = deliveryOrder.Delivery.Phone;
                result.PhoneExtension = deliveryOrder.Delivery.PhoneExtension;
                result.Email = deliveryOrder.Delivery.Email;
                result.ClientName = deliveryOrder.Delivery.CustomerName;
                result.Comment = deliveryOrder.Delivery.Comment;
                result.Address = CreateFrom(deliveryOrder.Delivery.Address);
                result.CreateTime = deliveryOrder.Delivery.CreateTime;
                result.ExpectedDeliverTime = deliveryOrder.Delivery.DeliverTime;
                result.ConfirmTime = deliveryOrder.Delivery.ConfirmTime;
                result.CookingFinishTime = deliveryOrder.Delivery.CookingFinishTime;
                result.PrintTime = deliveryOrder.Delivery.PrintTime;
                result.PackedTime = deliveryOrder.Delivery.PackedTime;
                // The send time is obtained from a method on the delivery, unlike the neighbouring
                // times, which are read directly as properties.
                result.SendTime = deliveryOrder.Delivery.SendTime();
                result.ActualDeliverTime = deliveryOrder.Delivery.ActualTime;
                result.DeliveryCloseTime = deliveryOrder.Delivery.CloseTime;
                result.PredictedCookingCompleteTime = deliveryOrder.Delivery.PredictedCookingCompleteTime;
                result.PredictedDeliveryTime = deliveryOrder.Delivery.PredictedDeliveryTime;
                result.IsPrintedBillActual = deliveryOrder.Delivery.IsPrintedBillActual;
                // The stored minutes are turned into a TimeSpan, so 45 becomes 00:45:00, and a
                // missing value stays null instead of becoming zero.
                result.Duration = deliveryOrder.Delivery.DeliveryDurationInMinutes != null
                    ? TimeSpan.FromMinutes(deliveryOrder.Delivery.DeliveryDurationInMinutes.Value)
                    : null;
                result.FixedRestrictions = deliveryOrder.Delivery.FixedRestrictions;
                // The cafe address comes from global configuration, so every delivery projected by
                // this process carries the same value whatever the order contains.
                result.CafeAddress = Services.Config.CorporatedProps.Address; 
                result.HasProblem = deliveryOrder.Delivery.HasProblem;
                result.ProblemComment = deliveryOrder.Delivery.ProblemComment;
                result.SplitBetweenPersons = deliveryOrder.Delivery.SplitBetweenPersons;
                result.MarketingSource = CreateFrom(deliveryOrder.Delivery.MarketingSource);
                result.Latitude = deliveryOrder.Delivery.Latitude;
                result.Longitude = deliveryOrder.Delivery.Longitude;
                result.Zone = deliveryOrder.Delivery.Zone;
                result.IndexInCourierRoute = deliveryOrder.Delivery.IndexInCourierRoute;
                result.IsCustomerAuthorizedInBraratroBiz = deliveryOrder.Delivery.IsCustomerAuthorizedInBraratroBiz;

                result.LastVerifiedDeliveryRestrictionsHash = deliveryOrder.Delivery.LastVerifiedDeliveryRestrictionsHash;
                result.CustomApiData = deliveryOrder.Delivery.CustomApiData;
                // This uses the same minutes-to-TimeSpan conversion as Duration, but reads the
                // last default terminal duration, so the two values can differ for one delivery.
                result.ExpectedDuration = deliveryOrder.Delivery.LastDefaultTerminalDeliveryDurationInMinutes != null
                    ? TimeSpan.FromMinutes(deliveryOrder.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value)
                    : null;

                result.MovedToDeliveryId = deliveryOrder.Delivery.MovedToDeliveryId;
                result.MovedFromDeliveryId = deliveryOrder.Delivery.MovedFromDeliveryId;
                
                result.MovedToTerminalGroupId = deliveryOrder.Delivery.MovedToTerminalGroupId;
                result.MovedFromTerminalGroupId = deliveryOrder.Delivery.MovedFromTerminalGroupId;
                result.IsAsap = deliveryOrder.Delivery.IsAsap;
                result.EstimatedTimeOfArrival = deliveryOrder.Delivery.EstimatedTimeOfArrival;

                // The full sum uses only the prices. The result sum also applies the supplied
                // discounts and taxes, so both values depend on the caller's figures rather than
                // on anything recalculated here.
                result.FullSum = Services.Orders.GetFullSum(deliveryOrder, orderPrices);
                result.ResultSum = Services.Orders.GetResultSum(deliveryOrder, orderPrices, orderDiscounts, orderTaxes);
                // Discounts come from the entity's own discount list, while AppliedDiscounts and
                // PaymentDiscounts come from the caller's collections. Each discount is projected
                // with source as its owning order.
                result.Discounts = deliveryOrder.Discounts.Items.Select(item => CreateFrom(item, source)).ToList();
                result.AppliedDiscounts = orderDiscounts.Select(item => CreateFrom(item, source)).ToList();
                result.PaymentDiscounts = orderPaymentDiscounts.Select(item => CreateFrom(item, source)).ToList();
                result.CustomerIds = deliveryOrder.CustomerIds; 
                result.Guests = deliveryOrder.Guests.Select(CreateFrom).ToList();
                // Each item receives the full pricing context, so per-item amounts are derived
                // from the same prices, discounts and taxes as the order totals above.
                result.Items = deliveryOrder.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
                result.RemovedItems = deliveryOrder.RemovedOrderItems.Select(CreateFrom).ToList();
                result.Payments = deliveryOrder.Payments.Select(item => CreateFrom(item, source)).ToList();
                result.Donations = deliveryOrder.Donations.Select(item => CreateFrom(item, source)).ToList();
                result.Status = deliveryOrder.Status.ToApiOrderStatus();
                result.OpenTime = deliveryOrder.OpenTime;
                result.BillTime = deliveryOrder.PrechequeTime;
                result.CloseTime = deliveryOrder.CloseInfo?.CloseTime;
                result.RepeatBillNumber = deliveryOrder.RepeatBillNumber;
                result.FiscalChequeNumbers = deliveryOrder.FiscalChequeNumbers.ToList();
                // The flag is true whenever a fiscal document sign is present, regardless of its
                // content.
                result.IsFiscalizedBeforePayment = deliveryOrder.FiscalDocumentSign != null;
                result.Number = deliveryOrder.Number;
                result.Tables = deliveryOrder.Tables.Select(CreateFrom).ToList();
                result.Waiter = CreateFrom(deliveryOrder.Waiter);
                // When the order has no close info, null is passed in place of a cashier.
                result.Cashier = CreateFrom(deliveryOrder.CloseInfo == null ? null : deliveryOrder.CloseInfo.Cashier);
                // Guid.Empty means that no reservation is linked. It is exposed as null, so a
                // caller sees either a real id or nothing.
                result.ReserveId = deliveryOrder.ReserveId != Guid.Empty ? deliveryOrder.ReserveId : null;
                result.EInvoiceOrganizationId = deliveryOrder.EInvoiceOrganizationId != Guid.Empty ? deliveryOrder.EInvoiceOrganizationId : null;
                result.IsBanquetOrder = deliveryOrder.IsBanquetOrder();
                result.IsFastFoodOrder = deliveryOrder.IsFastFoodOrder();
                result.ProcessedPaymentsSum = deliveryOrder.ProcessedPaymentsSum();								
                result.EstimatedGuestsCount = deliveryOrder.InitialGuestsAmount;
                result.OrderType = CreateFrom(deliveryOrder.OrderType);
                result.OriginName = deliveryOrder.OriginName;
                result.PricingTime = deliveryOrder.PricingTime;
                result.Combos = deliveryOrder.Combos.Select(CreateFrom).ToList();
                result.BraratroCard51Info = CreateFrom(deliveryOrder.BraratroCard51Info);
                result.WasPrepaid = deliveryOrder.WasPrepaid;
                result.IsTopCookingPriority = deliveryOrder.IsTopCookingPriority;
                result.CookingPriority = deliveryOrder.CookingPriority;
                result.PriceCategory = CreateFrom(deliveryOrder.GetPriceCategory());
                result.TabName = deliveryOrder.TabName;
                // The stornoed order id and the group order id below are null when the
                // corresponding info object is absent.
                result.StornedOrderId = deliveryOrder.SourceOrderInfo?.OrderId;
                result.LastChangedTerminalId = deliveryOrder.LastChangedTerminalId;
                result.ExternalNumber = deliveryOrder.ExternalNumber;
                result.ParentOrderId = deliveryOrder.ParentOrderId;
                result.GroupOrderId = deliveryOrder.GroupOrderInfo?.OrderId;
                result.ChequeAdditionalInfo = deliveryOrder.ChequeAdditionalInfo.ConvertToApi();
                result.VatInvoiceParameters = deliveryOrder.VatInvoiceParameters.ConvertToApi();
                // A missing parameter map yields null. Otherwise each value is converted to its
                // API form under the same key.
                result.DetailedVatInvoiceParameters = deliveryOrder.DetailedVatInvoiceParameters?.ToDictionary(pair => pair.Key, pair => pair.Value.ConvertToApi());
                // Revision is the entity's local revision, letting consumers compare snapshots of
                // the same order.
                result.Revision = deliveryOrder.LocalRevision;
                       
                return result;
            } else {
                // Non-delivery orders have no client, courier, address or delivery times, so only
                // the common order fields are filled here.
                var result = new Order(source.Id);
                // As in the delivery branch, the object is cached before its fields are populated,
                // so nested projections that look up this id reuse this instance.
                cache.Add(result.Id, result);

                // The sums are computed by the same service calls as the delivery branch, using
                // the caller's prices, discounts and taxes.
                result.FullSum = Services.Orders.GetFullSum(source, orderPrices);
                result.ResultSum = Services.Orders.GetResultSum(source, orderPrices, orderDiscounts, orderTaxes);
                result.Discounts = source.Discounts.Items.Select(item => CreateFrom(item, source)).ToList();
                result.AppliedDiscounts = orderDiscounts.Select(item => CreateFrom(item, source)).ToList();
                result.PaymentDiscounts = orderPaymentDiscounts.Select(item => CreateFrom(item, source)).ToList();
                result.CustomerIds = source.CustomerIds;
                result.Guests = source.Guests.Select(CreateFrom).ToList();
                // Items receive the full pricing context so that their amounts line up with the
                // order totals above.
                result.Items = source.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
                result.RemovedItems = source.RemovedOrderItems.Select(CreateFrom).ToList();
                result.Payments = source.Payments.Select(item => CreateFrom(item, source)).ToList();
                result.Donations = source.Donations.Select(item => CreateFrom(item, source)).ToList();								
                result.Status = source.Status.ToApiOrderStatus();
                result.OpenTime = source.OpenTime;
                result.BillTime = source.PrechequeTime;
                result.CloseTime = source.CloseInfo?.CloseTime;
                result.RepeatBillNumber = source.RepeatBillNumber;
                result.FiscalChequeNumbers = source.FiscalChequeNumbers.ToList();
                result.IsFiscalizedBeforePayment = source.FiscalDocumentSign != null;
                result.Number = source.Number;
                result.Tables = source.Tables.Select(CreateFrom).ToList();
                result.Waiter = CreateFrom(source.Waiter);
                result.Cashier = CreateFrom(source.CloseInfo == null ? null : source.CloseInfo.Cashier);
                // An empty reservation id or an empty e-invoice organization id is exposed as
                // null, mirroring the delivery branch.
                result.ReserveId = source.ReserveId != Guid.Empty ? source.ReserveId : null;
                result.EInvoiceOrganizationId = source.EInvoiceOrganizationId != Guid.Empty
                    ? source.EInvoiceOrganizationId
                    : null;
                result.IsBanquetOrder = source.IsBanquetOrder();
                result.IsFastFoodOrder = source.IsFastFoodOrder();
                result.ProcessedPaymentsSum = source.ProcessedPaymentsSum();								
                result.EstimatedGuestsCount = source.InitialGuestsAmount;
                result.OrderType = CreateFrom(source.OrderType);
                result.OriginName = source.OriginName;
                // Here the comment is taken from the order itself. In the delivery branch, Comment
                // is instead taken from the delivery record.
                result.Comment = source.Comment;
                result.PricingTime = source.PricingTime;
                result.Combos = source.Combos.Select(CreateFrom).ToList();
                result.BraratroCard51Info = CreateFrom(source.BraratroCard51Info);
                result.WasPrepaid = source.WasPrepaid;
                result.IsTopCookingPriority = source.IsTopCookingPriority;
                result.CookingPriority = source.CookingPriority;
                result.PriceCategory = CreateFrom(source.GetPriceCategory());
                result.TabName = source.TabName;
                result.StornedOrderId = source.SourceOrderInfo?.OrderId;
                result.LastChangedTerminalId = source.LastChangedTerminalId;
                result.ExternalNumber = source.ExternalNumber;
                result.ParentOrderId = source.ParentOrderId;
                result.GroupOrderId = source.GroupOrderInfo?.OrderId;
                result.ChequeAdditionalInfo = source.ChequeAdditionalInfo.ConvertToApi();
                result.VatInvoiceParameters = source.VatInvoiceParameters.ConvertToApi();
                // A missing parameter map stays null. Otherwise each value is converted to its API
                // form under the same key.
                result.DetailedVatInvoiceParameters = source.DetailedVatInvoiceParameters?.ToDictionary(pair => pair.Key, pair => pair.Value.ConvertToApi());
                // As with delivery orders, the revision is copied from the entity's local
                // revision.
                result.Revision = source.LocalRevision;
                
                return result;
            }
        }

    }
}
