/*
 * Converts a cash-server order entity into an API order object. Entities that are delivery orders
 * become a delivery-order shape with delivery details added, and all others become a plain order.
 * A shared cache keyed by order id is checked first. Each new object is registered in that cache
 * before any property is filled, so a lookup for the same id made while properties are being
 * filled finds the incomplete object instead of building a second one. Sums, items and discounts
 * are derived from the price, discount and tax data the caller passes in. That data is threaded
 * into the item and discount conversions done by other CreateFrom overloads of this partial class.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Customers;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.BraratroCard;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.Cache.CacheRootAggregate;
using Brarovo.Data.Deliveries.DeliveryCancelCauses;
using Brarovo.Data.BraratroCard;
using Brarovo.Data.Orders;
using IxteMex.Api.V10Preview2.Extensions;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Data;
using IBaseOrderGuest = Brarovo.CashServer.Services.Data.IBaseOrderGuest;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;

namespace IxteMex.Api.V10Preview2.Data
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Used to convert Brarovo.CashServer.Services.Data to Data
    /// </summary>
    internal sealed partial class Projector
    {
        /// <summary>
        /// Returns null for a null source. Otherwise it returns the cached object or a newly built
        /// one. orderDiscounts and orderPaymentDiscounts are enumerated with Select, so both must
        /// be non-null collections; empty collections simply yield empty lists. The customer
        /// argument is used only in the delivery branch, where it becomes Client.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder CreateFrom(IBaseOrderEntity source, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes, 
            IReadOnlyCollection<IAppliedDiscountItem> orderPaymentDiscounts, ICustomerEntity customer)
        {
            if (source == null)
            {
                return null;
            }

            // A cache hit is returned as-is, ignoring the prices, discounts, taxes and customer
            // passed in this call, so the first conversion of an id wins. The cast assumes
            // whatever is stored under this id is an order.
            if (cache.TryGetValue(source.Id, out var data))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder) data;
            }

            // The delivery check comes first; any entity that does not implement the delivery
            // interface falls through to the plain Order branch below.
            var deliveryOrder = source as IDeliveryOrderEntity;
            if (deliveryOrder != null)
            {
                Data.Orders.DeliveryOrder destination = new Data.Orders.DeliveryOrder(deliveryOrder.Id);
                // Registering before the property assignments is what lets nested conversions that
                // look up this id find the object, which is still being filled.
                cache.Add(destination.Id, destination);

                // Delivery-specific values are read from deliveryOrder.Delivery, while the
                // order-wide values further down come from the entity itself.
                destination.SourceId = deliveryOrder.Delivery.SourceId;
                destination.DeliveryId = deliveryOrder.Delivery.Id;
                // The client comes from the caller's customer argument, not from anything on the
                // delivery.
                destination.Client = CreateFrom(customer);
                destination.Courier = CreateFrom(deliveryOrder.Delivery.Courier);
                destination.ExternalCourierServiceData = CreateFrom(deliveryOrder.Delivery.ExternalCourierServiceData);
                destination.DeliveryOperator = CreateFrom(deliveryOrder.Delivery.DeliveryOperator);
                destination.IsCourierSelectedManually = deliveryOrder.Delivery.IsCourierSelectedManually;
                // The delivery status is computed by a method on the order rather than copied from
                // a stored field.
                destination.DeliveryStatus = deliveryOrder.CalculateDeliveryStatus();
                destination.CancelCause = CreateFrom(deliveryOrder.Delivery.CancelCause);
                destination.CancelComment = deliveryOrder.Delivery.CancelComment;
                destination.CancelTime = deliveryOrder.Delivery.CancelTime;
                destination.Phone = deliveryOrder.Delivery.Phone;
                destination.PhoneExtension = deliveryOrder.Delivery.PhoneExtension;
                destination.Email = deliveryOrder.Delivery.Email;
                destination.ClientName = deliveryOrder.Delivery.CustomerName;
                destination.Comment = deliveryOrder.Delivery.Comment;
                // Address, courier, operator, cancel cause and marketing source each go through
                // their own CreateFrom overload into API shapes.
                destination.Address = CreateFrom(deliveryOrder.Delivery.Address);
                destination.CreateTime = deliveryOrder.Delivery.CreateTime;
                destination.ExpectedDeliverTime = deliveryOrder.Delivery.DeliverTime;
                destination.ConfirmTime = deliveryOrder.Delivery.ConfirmTime;
                destination.CookingFinishTime = deliveryOrder.Delivery.CookingFinishTime;
                destination.PrintTime = deliveryOrder.Delivery.PrintTime;
                destination.PackedTime = deliveryOrder.Delivery.PackedTime;
                destination.SendTime = deliveryOrder.Delivery.SendTime();
                destination.ActualDeliverTime = deliveryOrder.Delivery.ActualTime;
                destination.DeliveryCloseTime = deliveryOrder.Delivery.CloseTime;
                destination.PredictedCookingCompleteTime = deliveryOrder.Delivery.PredictedCookingCompleteTime;
                destination.PredictedDeliveryTime = deliveryOrder.Delivery.PredictedDeliveryTime;
                destination.IsPrintedBillActual = deliveryOrder.Delivery.IsPrintedBillActual;
                // Minutes are turned into a TimeSpan and a missing value stays null; for example,
                // 45 becomes 00:45:00.
                destination.Duration = deliveryOrder.Delivery.DeliveryDurationInMinutes.HasValue
                    ? TimeSpan.FromMinutes(deliveryOrder.Delivery.DeliveryDurationInMinutes.Value) : null;
                destination.FixedRestrictions = deliveryOrder.Delivery.FixedRestrictions;
                // The cafe address is taken from the terminal configuration, so every delivery
                // order projected here carries the same value.
                destination.CafeAddress = Services.Config.CorporatedProps.Address;
                destination.HasProblem = deliveryOrder.Delivery.HasProblem;
                destination.ProblemComment = deliveryOrder.Delivery.ProblemComment;
                destination.SplitBetweenPersons = deliveryOrder.Delivery.SplitBetweenPersons;
                destination.MarketingSource = CreateFrom(deliveryOrder.Delivery.MarketingSource);
                destination.Latitude = deliveryOrder.Delivery.Latitude;
                destination.Longitude = deliveryOrder.Delivery.Longitude;
                destination.Zone = deliveryOrder.Delivery.Zone;
                destination.IndexInCourierRoute = deliveryOrder.Delivery.IndexInCourierRoute;
                destination.IsCustomerAuthorizedInBraratroBiz = deliveryOrder.Delivery.IsCustomerAuthorizedInBraratroBiz;
                destination.LastVerifiedDeliveryRestrictionsHash = deliveryOrder.Delivery.LastVerifiedDeliveryRestrictionsHash;
                destination.CustomApiData = deliveryOrder.Delivery.CustomApiData;
                // Same minutes-to-TimeSpan rule as Duration, applied to the last default terminal
                // delivery duration.
                destination.ExpectedDuration = deliveryOrder.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.HasValue
                    ? TimeSpan.FromMinutes(deliveryOrder.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value) : null;
                destination.MovedToDeliveryId = deliveryOrder.Delivery.MovedToDeliveryId;
                destination.MovedFromDeliveryId = deliveryOrder.Delivery.MovedFromDeliveryId;
                destination.MovedToTerminalGroupId = deliveryOrder.Delivery.MovedToTerminalGroupId;
                destination.MovedFromTerminalGroupId = deliveryOrder.Delivery.MovedFromTerminalGroupId;
                destination.IsAsap = deliveryOrder.Delivery.IsAsap;
                destination.EstimatedTimeOfArrival = deliveryOrder.Delivery.EstimatedTimeOfArrival;

                // Both sums are computed by the orders service from the caller's price snapshot;
                // the result sum also applies the passed discounts and taxes.
                destination.FullSum = Services.Orders.GetFullSum(deliveryOrder, orderPrices);
                destination.ResultSum = Services.Orders.GetResultSum(deliveryOrder, orderPrices, orderDiscounts, orderTaxes);
                // Discounts are the entity's own discount records, while AppliedDiscounts and
                // PaymentDiscounts come from the caller's collections; each item is converted with
                // the source order as context.
                destination.Discounts = deliveryOrder.Discounts.Items.Select(item => CreateFrom(item, source)).ToList();
                destination.AppliedDiscounts = orderDiscounts.Select(item => CreateFrom(item, source)).ToList();
                destination.PaymentDiscounts = orderPaymentDiscounts.Select(item => CreateFrom(item, source)).ToList();
                destination.CustomerIds = deliveryOrder.CustomerIds;
                // The method-group form relies on a CreateFrom overload that takes a single
                // element.
                destination.Guests = deliveryOrder.Guests.Select(CreateFrom).ToList();
                // Each item gets the full price, discount and tax context so that its per-item
                // figures match the order-level sums computed above.
                destination.Items = deliveryOrder.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
                destination.RemovedItems = deliveryOrder.RemovedOrderItems.Select(CreateFrom).ToList();
                destination.Payments = deliveryOrder.Payments.Select(item => CreateFrom(item, source)).ToList();
                destination.Donations = deliveryOrder.Donations.Select(item => CreateFrom(item, source)).ToList();
                destination.Status = deliveryOrder.Status.ToApiOrderStatus();
                destination.OpenTime = deliveryOrder.OpenTime;
                destination.BillTime = deliveryOrder.PrechequeTime;
                // CloseTime is null while the order has no close info; in that case Cashier below
                // receives null as well.
                destination.CloseTime = deliveryOrder.CloseInfo?.CloseTime;
                destination.RepeatBillNumber = deliveryOrder.RepeatBillNumber;
                destination.FiscalChequeNumbers = deliveryOrder.FiscalChequeNumbers.ToList();
                // Fiscalized-before-payment is true whenever any fiscal document sign is present,
                // regardless of its content.
                destination.IsFiscalizedBeforePayment = deliveryOrder.FiscalDocumentSign != null;
                destination.Number = deliveryOrder.Number;
                destination.Tables = deliveryOrder.Tables.Select(CreateFrom).ToList();
                destination.Waiter = CreateFrom(deliveryOrder.Waiter);
                destination.Cashier = CreateFrom(deliveryOrder.CloseInfo?.Cashier);
                // Guid.Empty means "not set" here and is exposed as null; the same rule applies to
                // the e-invoice organization id.
                destination.ReserveId = deliveryOrder.ReserveId != Guid.Empty ? deliveryOrder.ReserveId : null;
                destination.EInvoiceOrganizationId = deliveryOrder.EInvoiceOrganizationId != Guid.Empty ? deliveryOrder.EInvoiceOrganizationId : null;
                destination.IsBanquetOrder = deliveryOrder.IsBanquetOrder();
                destination.IsFastFoodOrder = deliveryOrder.IsFastFoodOrder();
                destination.ProcessedPaymentsSum = deliveryOrder.ProcessedPaymentsSum();
                destination.EstimatedGuestsCount = deliveryOrder.InitialGuestsAmount;
                destination.OrderType = CreateFrom(deliveryOrder.OrderType);
                destination.OriginName = deliveryOrder.OriginName;
                destination.PricingTime = deliveryOrder.PricingTime;
                destination.Combos = deliveryOrder.Combos.Select(CreateFrom).ToList();
                destination.BraratroCard51Info = CreateFrom(deliveryOrder.BraratroCard51Info);
                destination.WasPrepaid = deliveryOrder.WasPrepaid;
                destination.IsTopCookingPriority = deliveryOrder.IsTopCookingPriority;
                destination.CookingPriority = deliveryOrder.CookingPriority;
                // The price category is resolved through a method on the order and then converted.
                destination.PriceCategory = CreateFrom(deliveryOrder.GetPriceCategory());
                destination.TabName = deliveryOrder.TabName;
                // The storned order id is the id of the source order info, or null when there is
                // none.
                destination.StornedOrderId = deliveryOrder.SourceOrderInfo?.OrderId;
                destination.LastChangedTerminalId = deliveryOrder.LastChangedTerminalId;
                destination.ExternalNumber = deliveryOrder.ExternalNumber;
                destination.ParentOrderId = deliveryOrder.ParentOrderId;
                destination.GroupOrderId = deliveryOrder.GroupOrderInfo?.OrderId;
                // The cheque info and the VAT invoice parameters are converted with ConvertToApi.
                destination.ChequeAdditionalInfo = deliveryOrder.ChequeAdditionalInfo.ConvertToApi();
                destination.VatInvoiceParameters = deliveryOrder.VatInvoiceParameters.ConvertToApi();
                // A null detailed parameter map stays null; otherwise a new dictionary is built
                // with the same keys and converted values.
                destination.DetailedVatInvoiceParameters = deliveryOrder.DetailedVatInvoiceParameters?.ToDictionary(pair => pair.Key,
                    pair => pair.Value.ConvertToApi());
                // The API revision mirrors the entity's local revision.
                destination.Revision = deliveryOrder.LocalRevision;
                return destination;
            }

            // This branch sets the same order-wide properties as the delivery branch, taken from
            // source directly. It is cached before filling for the same reason.
            Data.Orders.Order ret = new Data.Orders.Order(source.Id);
            cache.Add(ret.Id, ret);
            ret.FullSum = Services.Orders.GetFullSum(source, orderPrices);
            // As in the delivery branch, the result sum uses the caller's discounts and taxes,
            // while the full sum uses prices only.
            ret.ResultSum = Services.Orders.GetResultSum(source, orderPrices, orderDiscounts, orderTaxes);
            ret.Discounts = source.Discounts.Items.Select(item => CreateFrom(item, source)).ToList();
            ret.AppliedDiscounts = orderDiscounts.Select(item => CreateFrom(item, source)).ToList();
            ret.PaymentDiscounts = orderPaymentDiscounts.Select(item => CreateFrom(item, source)).ToList();
            ret.CustomerIds = source.CustomerIds;
            ret.Guests = source.Guests.Select(CreateFrom).ToList();
            // Items receive the caller's prices, discounts and taxes, exactly as in the delivery
            // branch.
            ret.Items = source.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
            ret.RemovedItems = source.RemovedOrderItems.Select(CreateFrom).ToList();
            ret.Payments = source.Payments.Select(item => CreateFrom(item, source)).ToList();
            ret.Donations = source.Donations.Select(item => CreateFrom(item, source)).ToList();
            ret.Status = source.Status.ToApiOrderStatus();
            ret.OpenTime = source.OpenTime;
            ret.BillTime = source.PrechequeTime;
            ret.CloseTime = source.CloseInfo?.CloseTime;
            ret.RepeatBillNumber = source.RepeatBillNumber;
            ret.FiscalChequeNumbers = source.FiscalChequeNumbers.ToList();
            ret.IsFiscalizedBeforePayment = source.FiscalDocumentSign != null;
            ret.Number = source.Number;
            ret.Tables = source.Tables.Select(CreateFrom).ToList();
            ret.Waiter = CreateFrom(source.Waiter);
            // A null CloseInfo yields a null close time and passes null into the cashier
            // conversion.
            ret.Cashier = CreateFrom(source.CloseInfo?.Cashier);
            // An empty reserve or e-invoice organization id becomes null.
            ret.ReserveId = source.ReserveId != Guid.Empty ? source.ReserveId : null;
            ret.EInvoiceOrganizationId = source.EInvoiceOrganizationId != Guid.Empty ? source.EInvoiceOrganizationId : null;
            ret.IsBanquetOrder = source.IsBanquetOrder();
            ret.IsFastFoodOrder = source.IsFastFoodOrder();
            ret.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
            ret.EstimatedGuestsCount = source.InitialGuestsAmount;
            ret.OrderType = CreateFrom(source.OrderType);
            ret.OriginName = source.OriginName;
            // Only plain orders take Comment from the order entity; delivery orders take it from
            // the delivery instead.
            ret.Comment = source.Comment;
            ret.PricingTime = source.PricingTime;
            ret.Combos = source.Combos.Select(CreateFrom).ToList();
            ret.BraratroCard51Info = CreateFrom(source.BraratroCard51Info);
            ret.WasPrepaid = source.WasPrepaid;
            ret.IsTopCookingPriority = source.IsTopCookingPriority;
            ret.CookingPriority = source.CookingPriority;
            ret.PriceCategory = CreateFrom(source.GetPriceCategory());
            ret.TabName = source.TabName;
            ret.StornedOrderId = source.SourceOrderInfo?.OrderId;
            ret.LastChangedTerminalId = source.LastChangedTerminalId;
            ret.ExternalNumber = source.ExternalNumber;
            ret.ParentOrderId = source.ParentOrderId;
            ret.GroupOrderId = source.GroupOrderInfo?.OrderId;
            ret.ChequeAdditionalInfo = source.ChequeAdditionalInfo.ConvertToApi();
            ret.VatInvoiceParameters = source.VatInvoiceParameters.ConvertToApi();
            // Null stays null; otherwise each VAT parameter value is converted under its original
            // key.
            ret.DetailedVatInvoiceParameters = source.DetailedVatInvoiceParameters?.ToDictionary(pair => pair.Key,
                pair => pair.Value.ConvertToApi());
            // The revision is copied from the local revision, matching the delivery branch.
            ret.Revision = source.LocalRevision;
            return ret;
        }
    }
}
