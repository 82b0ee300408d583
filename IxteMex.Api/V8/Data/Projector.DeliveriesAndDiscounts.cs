/*
 * Converts cash-server delivery orders, discount types and cards, price categories, cooking place
 * types, delivery settings, workloads and allergen groups into the API's version-8 order objects.
 * Most converters follow one pattern: a null source gives null, an object already in the shared
 * cache under the source Id is returned as is, and otherwise a new object is built. That new
 * object is added to the cache before its properties are filled, and nested entities are filled by
 * calling the other CreateFrom overloads. The workload and allergen converters skip the cache and
 * build a new object on every call. Because the cached converters share one cache, every reference
 * to the same entity Id within this projector resolves to one object.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Logging;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMex.Api.V8.Extensions;

using DeliveryTerminalWorkload = IxteMex.Api.V8.Data.Orders.DeliveryTerminalWorkload;
using IAllergenGroup = IxteMexApiV8::IxteMex.Api.Data.Orders.IAllergenGroup;
using ICookingPlaceType = IxteMexApiV8::IxteMex.Api.Data.Orders.ICookingPlaceType;
using ICourierWorkload = IxteMexApiV8::IxteMex.Api.Data.Orders.ICourierWorkload;
using IDeliveryOrder = IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder;
using IDeliveryTerminalWorkload = IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryTerminalWorkload;
using IDiscountCard = IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountCard;
using IDiscountType = IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountType;
using IFrontDeliverySettings = IxteMexApiV8::IxteMex.Api.Data.Orders.IFrontDeliverySettings;
using IKitchenWorkload = IxteMexApiV8::IxteMex.Api.Data.Orders.IKitchenWorkload;
using IPriceCategory = IxteMexApiV8::IxteMex.Api.Data.Orders.IPriceCategory;

namespace IxteMex.Api.V8.Data {
	/// <summary>
	/// Is used for creating entity proxies.
	/// This is an internal class, its API may change without any notice.
	/// </summary>
    internal sealed partial class Projector {
        /// <summary>
        /// Builds the API delivery order from the entity, taking the price, discount and tax data
        /// as separate arguments. Order-level sums, applied discounts and per-item values are
        /// computed from those arguments rather than read from the entity. The customer is passed
        /// in as well and is not looked up from the source.
        /// </summary>
        internal IDeliveryOrder CreateFrom(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity source, IOrderPrices orderPrices, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts,
            IOrderTaxes orderTaxes, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderPaymentDiscounts, Brarovo.CashServer.Services.Data.ICustomerEntity customer)
        {
            // A null order gives null, so callers can pass an optional order straight through.
            if (source == null) return null;

            // On a cache hit the earlier object is returned without reading the source or the
            // price, discount and tax arguments again. A second call for the same Id with other
            // prices therefore still returns the sums computed on the first call.
            if (cache.TryGetValue(source.Id, out var cachedEntity)) {
                return (IDeliveryOrder) cachedEntity;
            }

            var deliveryOrder = new Orders.DeliveryOrder(source.Id);
            // Caching before any property is set means a nested conversion that reaches this same
            // Id gets this object back instead of building a second one.
            cache.Add(deliveryOrder.Id, deliveryOrder);
            deliveryOrder.SourceId = source.Delivery.SourceId;
            deliveryOrder.DeliveryId = source.Delivery.Id;
            // The client is converted from the customer argument, not from anything on the
            // delivery.
            deliveryOrder.Client = CreateFrom(customer);
            deliveryOrder.Courier = CreateFrom(source.Delivery.Courier);
            deliveryOrder.ExternalCourierServiceData = CreateFrom(source.Delivery.ExternalCourierServiceData);
            deliveryOrder.DeliveryOperator = CreateFrom(source.Delivery.DeliveryOperator);
            deliveryOrder.IsCourierSelectedManually = source.Delivery.IsCourierSelectedManually;
            deliveryOrder.DeliveryStatus = source.Delivery.Status.ToApiDeliveryStatus();
            deliveryOrder.CancelCause = CreateFrom(source.Delivery.CancelCause);
            deliveryOrder.CancelComment = source.Delivery.CancelComment;
            deliveryOrder.CancelTime = source.Delivery.CancelTime;
            deliveryOrder.Phone = source.Delivery.Phone;
            deliveryOrder.Email = source.Delivery.Email;
            deliveryOrder.ClientName = source.Delivery.CustomerName;
            deliveryOrder.Comment = source.Delivery.Comment;
            deliveryOrder.Address = CreateFrom(source.Delivery.Address);
            deliveryOrder.CreateTime = source.Delivery.CreateTime;
            deliveryOrder.ExpectedDeliverTime = source.Delivery.DeliverTime;
            deliveryOrder.ConfirmTime = source.Delivery.ConfirmTime;
            deliveryOrder.CookingFinishTime = source.Delivery.CookingFinishTime;
            deliveryOrder.PrintTime = source.Delivery.PrintTime;
            // The send time is derived by the cash-server delivery extension from the delivery as
            // a whole, not copied from a stored field.
            deliveryOrder.SendTime = Brarovo.CashServer.Services.Extensions.DeliveryExtensions.SendTime(source.Delivery);
            deliveryOrder.ActualDeliverTime = source.Delivery.ActualTime;
            deliveryOrder.DeliveryCloseTime = source.Delivery.CloseTime;
            deliveryOrder.PredictedCookingCompleteTime = source.Delivery.PredictedCookingCompleteTime;
            deliveryOrder.PredictedDeliveryTime = source.Delivery.PredictedDeliveryTime;
            // Whole minutes become a TimeSpan, so 45 gives 45 minutes, and a missing duration
            // stays null instead of becoming zero.
            deliveryOrder.Duration = source.Delivery.DeliveryDurationInMinutes == null ? null : TimeSpan.FromMinutes(source.Delivery.DeliveryDurationInMinutes.Value);
            deliveryOrder.IsPrintedBillActual = source.Delivery.IsPrintedBillActual;
            // The cafe address comes from the organization configuration, so every delivery order
            // gets the same value.
            deliveryOrder.CafeAddress = Services.Config.CorporatedProps.Address;
            deliveryOrder.HasProblem = source.Delivery.HasProblem;
            deliveryOrder.ProblemComment = source.Delivery.ProblemComment;
            deliveryOrder.SplitBetweenPersons = source.Delivery.SplitBetweenPersons;
            deliveryOrder.MarketingSource = CreateFrom(source.Delivery.MarketingSource);
            deliveryOrder.Latitude = source.Delivery.Latitude;
            deliveryOrder.Longitude = source.Delivery.Longitude;
            deliveryOrder.Zone = source.Delivery.Zone;
            deliveryOrder.IndexInCourierRoute = source.Delivery.IndexInCourierRoute;
            deliveryOrder.IsCustomerAuthorizedInBraratroBiz = source.Delivery.IsCustomerAuthorizedInBraratroBiz;
            deliveryOrder.LastVerifiedDeliveryRestrictionsHash = source.Delivery.LastVerifiedDeliveryRestrictionsHash;
            deliveryOrder.CustomApiData = source.Delivery.CustomApiData;
            // Same minutes-to-TimeSpan conversion as Duration, applied to the last default
            // terminal delivery duration.
            deliveryOrder.ExpectedDuration = source.Delivery.LastDefaultTerminalDeliveryDurationInMinutes == null ? null : TimeSpan.FromMinutes(source.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value);
            deliveryOrder.MovedToDeliveryId = source.Delivery.MovedToDeliveryId;
            deliveryOrder.MovedFromDeliveryId = source.Delivery.MovedFromDeliveryId;
            deliveryOrder.MovedToTerminalGroupId = source.Delivery.MovedToTerminalGroupId;
            deliveryOrder.MovedFromTerminalGroupId = source.Delivery.MovedFromTerminalGroupId;
            // The full sum needs only the order and its prices, while the result sum on the next
            // line also takes the applied discounts and taxes.
            deliveryOrder.FullSum = Services.Orders.GetFullSum(source, orderPrices);
            deliveryOrder.ResultSum = Services.Orders.GetResultSum(source, orderPrices, orderDiscounts, orderTaxes);
            // Three discount lists come from different places: Discounts from the order's own
            // discount items, AppliedDiscounts from the orderDiscounts argument, and
            // PaymentDiscounts from orderPaymentDiscounts. The order is passed as context to each
            // item conversion.
            deliveryOrder.Discounts = source.Discounts.Items.Select<Brarovo.CashServer.Services.Data.Discounts.IDiscountItem, IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountItem>(item => CreateFrom(item, source)).ToList();
            deliveryOrder.AppliedDiscounts = orderDiscounts.Select<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem, IxteMexApiV8::IxteMex.Api.Data.Orders.IAppliedDiscountItem>(item => CreateFrom(item, source)).ToList();
            deliveryOrder.PaymentDiscounts = orderPaymentDiscounts.Select<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem, IxteMexApiV8::IxteMex.Api.Data.Orders.IAppliedDiscountItem>(item => CreateFrom(item, source)).ToList();
            deliveryOrder.CustomerIds = source.CustomerIds;
            // Each collection is materialized with ToList, so the API order holds lists built
            // during this call rather than lazy queries over the entity.
            deliveryOrder.Guests = source.Guests.Select<Brarovo.CashServer.Services.Data.IBaseOrderGuest, IOrderGuestItem>(item => CreateFrom(item)).ToList();
            // Root items get the same prices, discounts and taxes as the order, so their per-item
            // values agree with the order sums above.
            deliveryOrder.Items = source.Items.Select<Brarovo.CashServer.Services.Data.Orders.IRootOrderItem, IOrderRootItem>(item => CreateFrom(item, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
            deliveryOrder.RemovedItems = source.RemovedOrderItems.Select<Brarovo.CashServer.Services.Data.Orders.IRemovedOrderItem, IRemovedOrderItem>(item => CreateFrom(item)).ToList();
            deliveryOrder.Payments = source.Payments.Select<Brarovo.CashServer.Services.Data.IPaymentItem, IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem>(item => CreateFrom(item, source)).ToList();
            deliveryOrder.Donations = source.Donations.Select<Brarovo.CashServer.Services.Data.IPaymentItem, IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem>(item => CreateFrom(item, source)).ToList();
            deliveryOrder.Status = source.Status.ToApiOrderStatus();
            deliveryOrder.OpenTime = source.OpenTime;
            deliveryOrder.BillTime = source.PrechequeTime;
            // CloseInfo is absent until the order is closed, so CloseTime stays null for an open
            // order.
            deliveryOrder.CloseTime = source.CloseInfo?.CloseTime;
            deliveryOrder.RepeatBillNumber = source.RepeatBillNumber;
            deliveryOrder.FiscalChequeNumbers = source.FiscalChequeNumbersInt.ToList();
            deliveryOrder.Number = source.Number;
            deliveryOrder.Tables = source.Tables.Select<Brarovo.CashServer.Services.Data.ITable, IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable>(item => CreateFrom(item)).ToList();
            deliveryOrder.Waiter = CreateFrom(source.Waiter);
            // With no CloseInfo the converter receives null and returns null, leaving Cashier
            // unset on an unclosed order.
            deliveryOrder.Cashier = CreateFrom(source.CloseInfo == null ? null : source.CloseInfo.Cashier);
            deliveryOrder.Reserve = CreateFrom(source.TryGetReserve());
            deliveryOrder.IsBanquetOrder = source.IsBanquetOrder();
            deliveryOrder.IsFastFoodOrder = source.IsFastFoodOrder();
            deliveryOrder.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
            deliveryOrder.EstimatedGuestsCount = source.InitialGuestsAmount;
            // Values from OriginName down to Revision are mostly plain copies from the order
            // entity, with a few looked up through extensions or nested info objects.
            deliveryOrder.OrderType = CreateFrom(source.OrderType);

            deliveryOrder.OriginName = source.OriginName;
            deliveryOrder.PricingTime = source.PricingTime;
            deliveryOrder.Combos = source.Combos.Select<Brarovo.CashServer.Services.Data.Orders.IOrderCombo, IOrderCombo>(item => CreateFrom(item)).ToList();
            deliveryOrder.BraratroCard51Info = CreateFrom(source.BraratroCard51Info);
            deliveryOrder.WasPrepaid = source.WasPrepaid;
            deliveryOrder.IsTopCookingPriority = source.IsTopCookingPriority;
            deliveryOrder.CookingPriority = source.CookingPriority;
            // The price category is looked up through an extension on the order and then converted
            // with the cached price category converter below.
            deliveryOrder.PriceCategory = CreateFrom(source.GetPriceCategory());
            deliveryOrder.TabName = source.TabName;
            // The storned order Id is taken from SourceOrderInfo and is null when that info is
            // absent; GroupOrderId below follows the same rule with GroupOrderInfo.
            deliveryOrder.StornedOrderId = source.SourceOrderInfo?.OrderId;
            deliveryOrder.LastChangedTerminalId = source.LastChangedTerminalId;
            deliveryOrder.ExternalNumber = source.ExternalNumber;
            deliveryOrder.ParentOrderId = source.ParentOrderId;
            deliveryOrder.GroupOrderId = source.GroupOrderInfo?.OrderId;
            deliveryOrder.ChequeAdditionalInfo = source.ChequeAdditionalInfo.ConvertToApi();
            // The revision is the order's sync revision.
            deliveryOrder.Revision = source.SyncRevision;

            return deliveryOrder;
        }

        /// <summary>
        /// Cached per Id; only the name is copied, so a later change to the source name does not
        /// reach an object already in the cache.
        /// </summary>
        internal ICookingPlaceType CreateFrom(Brarovo.CashServer.Services.Data.ICookingPlaceType source) {
            if (source == null) return null;

            if (cache.TryGetValue(source.Id, out var cachedEntity)) {
                return (ICookingPlaceType) cachedEntity;
            }

            var cookingPlaceType = new Orders.CookingPlaceType(source.Id);
            cache.Add(cookingPlaceType.Id, cookingPlaceType);
            cookingPlaceType.Name = source.Name;
            return cookingPlaceType;
        }

        /// <summary>
        /// Cached per Id; both delivery durations are copied unchanged, with no unit conversion.
        /// </summary>
        internal IFrontDeliverySettings CreateFrom(Brarovo.CashServer.Services.Data.IFrontDeliverySettings source) {
            if (source == null) return null;

            if (cache.TryGetValue(source.Id, out var cachedEntity)) {
                return (IFrontDeliverySettings) cachedEntity;
            }

            var frontDeliverySettings = new Orders.FrontDeliverySettings(source.Id);
            cache.Add(frontDeliverySettings.Id, frontDeliverySettings);
            frontDeliverySettings.CourierDeliveryDuration = source.CourierDeliveryDuration;
            frontDeliverySettings.SelfServiceDeliveryDuration = source.SelfServiceDeliveryDuration;
            return frontDeliverySettings;
        }

        /// <summary>
        /// Not cached and carries no Id, so each call gives a new workload object. Its kitchen and
        /// courier lists are built through the per-item overloads below.
        /// </summary>
        internal IDeliveryTerminalWorkload CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload source) {
            if (source == null) return null;
            return new DeliveryTerminalWorkload() {
                KitchenWorkload = source.KitchenWorkload.Select<Brarovo.CashServer.Services.Data.IKitchenWorkload, IKitchenWorkload>(item => CreateFrom(item)).ToList(),
                CourierWorkload = source.CourierWorkload.Select<Brarovo.CashServer.Services.Data.ICourierWorkload, ICourierWorkload>(item => CreateFrom(item)).ToList(),
                IsTimePeak = source.IsTimePeak
            };
        }

        /// <summary>
        /// A new kitchen workload is created on each call, but its cooking place type goes through
        /// the cached converter. Workloads for the same kitchen therefore point to one cooking
        /// place type object.
        /// </summary>
        internal IKitchenWorkload CreateFrom(Brarovo.CashServer.Services.Data.IKitchenWorkload source) {
            if (source == null) return null;
            return new Orders.KitchenWorkload() {
                CookingPlaceType = CreateFrom(source.CookingPlaceType),
                KitchenWorkloadInMinutes = source.KitchenWorkloadInMinutes,
                CookCount = source.CookCount
            };
        }

        /// <summary>
        /// A new courier workload is created on each call; the courier is converted by the courier
        /// overload and the delivery count is copied.
        /// </summary>
        internal ICourierWorkload CreateFrom(Brarovo.CashServer.Services.Data.ICourierWorkload source) {
            if (source == null) return null;
            return new Orders.CourierWorkload() {
                Courier = CreateFrom(source.Courier),
                DeliveriesCount = source.DeliveriesCount
            };
        }

        /// <summary>
        /// Cached per Id. CanApplyManually is filled from the source's AssignableManually flag.
        /// </summary>
        internal IPriceCategory CreateFrom(Brarovo.CashServer.Services.Data.IClientPriceCategory source) {
            if (source == null) return null;

            if (cache.TryGetValue(source.Id, out var cachedEntity)) {
                return (IPriceCategory) cachedEntity;
            }

            var priceCategory = new Orders.PriceCategory(source.Id);
            cache.Add(priceCategory.Id, priceCategory);
            priceCategory.Name = source.Name;
            priceCategory.Deleted = source.Deleted;
            priceCategory.Code = source.Code;
            priceCategory.CanApplyManually = source.AssignableManually;
            return priceCategory;
        }

        /// <summary>
        /// Cached per Id. Most flags are copied directly, and the last three are worked out by
        /// extension methods on the source type.
        /// </summary>
        internal IDiscountType CreateFrom(Brarovo.CashServer.Services.Data.IBaseDiscountType source) {
            if (source == null) return null;

            if (cache.TryGetValue(source.Id, out var cachedEntity)) {
                return (IDiscountType) cachedEntity;
            }

            var discountType = new Orders.DiscountType(source.Id);
            cache.Add(discountType.Id, discountType);
            discountType.Name = source.Name;
            discountType.Deleted = source.Deleted;
            discountType.IsActive = source.IsActive;
            discountType.IsAutomatic = source.IsAutomatic;
            discountType.CanApplyManually = source.IsManual;
            // Applying by card number needs both flags: a type that allows card-number entry but
            // is not a card type gives false.
            discountType.CanApplyByCardNumber = source.IsCard && source.CanApplyByCardNumber;
            discountType.DiscountByFlexibleSum = source.DiscountByFlexibleSum();
            discountType.CanApplyByDiscountCard = source.CanApplyByDiscountCard();
            discountType.CanApplySelectively = source.CanApplySelectively();
            return discountType;
        }

        /// <summary>
        /// Cached per Id. Its discount type and price category go through the cached converters, so
        /// cards sharing a type or category share those objects.
        /// </summary>
        internal IDiscountCard CreateFrom(Brarovo.CashServer.Services.Data.IDiscountCard source) {
            if (source == null) return null;

            if (cache.TryGetValue(source.Id, out var cachedEntity)) {
                return (IDiscountCard) cachedEntity;
            }

            var discountCard = new Orders.DiscountCard(source.Id);
            cache.Add(discountCard.Id, discountCard);
            discountCard.OwnerName = source.OwnerName;
            discountCard.DiscountType = CreateFrom(source.Type);
            discountCard.PriceCategory = CreateFrom(source.PriceCategory);
            // The card number comes from the source's Card property.
            discountCard.CardNumber = source.Card;
            return discountCard;
        }

        /// <summary>
        /// Not cached: each call returns a new allergen group holding only the code and the name.
        /// </summary>
        internal IAllergenGroup CreateFrom(Brarovo.CashServer.Services.Data.IAllergenGroup source) {
            if (source == null) return null;

            return new Orders.AllergenGroup() {
                Code = source.Code,
                Name = source.Name
            };
        }
    }
}
