/*
 * Turns cash-server delivery orders and their related delivery settings, workload and price
 * category entities into API V10 data objects. Each CreateFrom overload here returns null for null
 * input. The cached overloads first look up the source Id in the shared cache and return the
 * object already projected under it. Otherwise they create the object, register it in the cache
 * before filling its properties, and then copy the fields. The delivery order projection calls
 * many other CreateFrom overloads for nested objects, and order sums come from Services.Orders
 * using the prices, discounts and taxes passed in. Workload objects are never cached and are
 * rebuilt on each call.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V10Preview2.Extensions;

#pragma warning disable 1591

namespace IxteMex.Api.V10Preview2.Data
{
    using IxteMexApiV10::IxteMex.Api;
    internal sealed partial class Projector
    {
        #region Creators

        /// <summary>
        /// The caller supplies prices, discounts, taxes and the customer rather than having them
        /// read from the entity, and the same instances feed both the order sums and every item
        /// projection. Because of the cache, a second call with the same order Id returns the first
        /// projection, even if different prices or discounts are passed.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder CreateFrom(IDeliveryOrderEntity source, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> orderPaymentDiscounts, ICustomerEntity customer)
        {
            if (source == null)
            {
                return null;
            }

            {
                IxteMex.Api.Data.Entity result;
                // The cache is keyed only by Id, so the cast requires that whatever was cached
                // under this Id is a delivery order; a different projected type stored under the
                // same Id would make the cast throw.
                if (this.cache.TryGetValue(source.Id, out result))
                    return (IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder)result;
            }

            var entity = source;
            var deliveryOrder = new Data.Orders.DeliveryOrder(entity.Id);
            // Registering before the properties are filled means any nested CreateFrom call that
            // looks up this Id during the copy gets this same, partly filled object instead of
            // starting another projection.
            this.cache.Add(deliveryOrder.Id, deliveryOrder);
            deliveryOrder.SourceId = entity.Delivery.SourceId;
            deliveryOrder.DeliveryId = entity.Delivery.Id;
            // The client comes from the customer argument, not from the entity, so a null customer
            // gives whatever the customer overload returns for null.
            deliveryOrder.Client = this.CreateFrom(customer);
            deliveryOrder.Courier = this.CreateFrom(entity.Delivery.Courier);
            deliveryOrder.ExternalCourierServiceData = this.CreateFrom(entity.Delivery.ExternalCourierServiceData);
            deliveryOrder.DeliveryOperator = this.CreateFrom(entity.Delivery.DeliveryOperator);
            deliveryOrder.IsCourierSelectedManually = entity.Delivery.IsCourierSelectedManually;
            // The status is computed from the order by an extension method rather than copied from
            // a stored delivery field.
            deliveryOrder.DeliveryStatus = entity.CalculateDeliveryStatus();
            deliveryOrder.CancelCause = this.CreateFrom(entity.Delivery.CancelCause);
            deliveryOrder.CancelComment = entity.Delivery.CancelComment;
            deliveryOrder.CancelTime = entity.Delivery.CancelTime;
            deliveryOrder.Phone = entity.Delivery.Phone;
            deliveryOrder.PhoneExtension = entity.Delivery.PhoneExtension;
            deliveryOrder.Email = entity.Delivery.Email;
            deliveryOrder.ClientName = entity.Delivery.CustomerName;
            deliveryOrder.Comment = entity.Delivery.Comment;
            deliveryOrder.Address = this.CreateFrom(entity.Delivery.Address);
            deliveryOrder.CreateTime = entity.Delivery.CreateTime;
            deliveryOrder.ExpectedDeliverTime = entity.Delivery.DeliverTime;
            deliveryOrder.ConfirmTime = entity.Delivery.ConfirmTime;
            deliveryOrder.CookingFinishTime = entity.Delivery.CookingFinishTime;
            deliveryOrder.PrintTime = entity.Delivery.PrintTime;
            deliveryOrder.PackedTime = entity.Delivery.PackedTime;
            // SendTime is obtained through a method call on the delivery, unlike the neighbouring
            // times, which are plain properties.
            deliveryOrder.SendTime = entity.Delivery.SendTime();
            deliveryOrder.ActualDeliverTime = entity.Delivery.ActualTime;
            deliveryOrder.DeliveryCloseTime = entity.Delivery.CloseTime;
            deliveryOrder.PredictedCookingCompleteTime = entity.Delivery.PredictedCookingCompleteTime;
            deliveryOrder.PredictedDeliveryTime = entity.Delivery.PredictedDeliveryTime;
            deliveryOrder.IsPrintedBillActual = entity.Delivery.IsPrintedBillActual;
            // Minutes become a nullable TimeSpan, so 45 becomes 00:45:00, and a missing duration
            // stays null instead of turning into zero.
            deliveryOrder.Duration = entity.Delivery.DeliveryDurationInMinutes.HasValue
                ? new TimeSpan?(TimeSpan.FromMinutes(entity.Delivery.DeliveryDurationInMinutes.Value))
                : new TimeSpan?();
            deliveryOrder.FixedRestrictions = entity.Delivery.FixedRestrictions;
            // The cafe address comes from global configuration, so every projected order gets the
            // same value regardless of the entity.
            deliveryOrder.CafeAddress = Services.Config.CorporatedProps.Address;
            deliveryOrder.HasProblem = entity.Delivery.HasProblem;
            deliveryOrder.ProblemComment = entity.Delivery.ProblemComment;
            deliveryOrder.SplitBetweenPersons = entity.Delivery.SplitBetweenPersons;
            deliveryOrder.MarketingSource = this.CreateFrom(entity.Delivery.MarketingSource);
            deliveryOrder.Latitude = entity.Delivery.Latitude;
            deliveryOrder.Longitude = entity.Delivery.Longitude;
            deliveryOrder.Zone = entity.Delivery.Zone;
            deliveryOrder.IndexInCourierRoute = entity.Delivery.IndexInCourierRoute;
            deliveryOrder.IsCustomerAuthorizedInBraratroBiz = entity.Delivery.IsCustomerAuthorizedInBraratroBiz;
            deliveryOrder.LastVerifiedDeliveryRestrictionsHash = entity.Delivery.LastVerifiedDeliveryRestrictionsHash;
            deliveryOrder.CustomApiData = entity.Delivery.CustomApiData;
            // The same minutes-to-TimeSpan rule as Duration applies: 30 becomes 00:30:00, and no
            // value gives null.
            deliveryOrder.ExpectedDuration = entity.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.HasValue
                ? new TimeSpan?(TimeSpan.FromMinutes(entity.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value))
                : new TimeSpan?();
            deliveryOrder.MovedToDeliveryId = entity.Delivery.MovedToDeliveryId;
            deliveryOrder.MovedFromDeliveryId = entity.Delivery.MovedFromDeliveryId;
            deliveryOrder.MovedToTerminalGroupId = entity.Delivery.MovedToTerminalGroupId;
            deliveryOrder.MovedFromTerminalGroupId = entity.Delivery.MovedFromTerminalGroupId;
            deliveryOrder.IsAsap = entity.Delivery.IsAsap;
            deliveryOrder.EstimatedTimeOfArrival = entity.Delivery.EstimatedTimeOfArrival;
            // The full sum uses only the entity and prices, while the result sum below also takes
            // the discounts and taxes into account, so the two can differ by exactly those
            // adjustments.
            deliveryOrder.FullSum = Services.Orders.GetFullSum(entity, orderPrices);
            deliveryOrder.ResultSum = Services.Orders.GetResultSum(entity, orderPrices, orderDiscounts, orderTaxes);
            // Discounts comes from the entity's own discount items, while AppliedDiscounts and
            // PaymentDiscounts come from the caller's collections. Each item is projected with the
            // source order passed along.
            deliveryOrder.Discounts =
                entity.Discounts.Items.Select(item => this.CreateFrom(item, source))
                .ToList<IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountItem>();
            deliveryOrder.AppliedDiscounts =
                orderDiscounts.Select(item => this.CreateFrom(item, source))
                .ToList<IxteMexApiV10::IxteMex.Api.Data.Orders.IAppliedDiscountItem>();
            deliveryOrder.PaymentDiscounts =
                orderPaymentDiscounts.Select(item => this.CreateFrom(item, source))
                .ToList<IxteMexApiV10::IxteMex.Api.Data.Orders.IAppliedDiscountItem>();
            deliveryOrder.CustomerIds = entity.CustomerIds;
            // The explicit type arguments pick the guest overload of CreateFrom out of the many
            // overloads, so the method group can be used directly.
            deliveryOrder.Guests = entity.Guests.Select<IBaseOrderGuest, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderGuestItem>(this.CreateFrom).ToList<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderGuestItem>();
            // Items receive the same prices, discounts and taxes as the order sums, which keeps
            // per-item values consistent with FullSum and ResultSum.
            deliveryOrder.Items = entity.Items.Select(item => this.CreateFrom(item, entity, orderPrices, orderDiscounts, orderTaxes)).
                ToList<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem>();
            deliveryOrder.RemovedItems = entity.RemovedOrderItems.Select<IRemovedOrderItem, IxteMexApiV10::IxteMex.Api.Data.Orders.IRemovedOrderItem>(this.CreateFrom).
                ToList<IxteMexApiV10::IxteMex.Api.Data.Orders.IRemovedOrderItem>();
            deliveryOrder.Payments = entity.Payments.Select(item => this.CreateFrom(item, source)).
                ToList<IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem>();
            deliveryOrder.Donations = entity.Donations.Select(item => this.CreateFrom(item, source)).
                ToList<IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem>();
            deliveryOrder.Status = entity.Status.ToApiOrderStatus();
            deliveryOrder.OpenTime = entity.OpenTime;
            deliveryOrder.BillTime = entity.PrechequeTime;
            // An order without close info gets a null close time, and the cashier line below
            // likewise passes null to its overload.
            deliveryOrder.CloseTime = entity.CloseInfo?.CloseTime;
            deliveryOrder.RepeatBillNumber = entity.RepeatBillNumber;
            // ToList copies the cheque numbers into a new list at projection time, so later
            // changes to the entity's sequence are not seen here.
            deliveryOrder.FiscalChequeNumbers = entity.FiscalChequeNumbers.ToList<string>();
            // The order counts as fiscalized before payment exactly when it has a fiscal document
            // sign.
            deliveryOrder.IsFiscalizedBeforePayment = entity.FiscalDocumentSign != null;
            deliveryOrder.Number = entity.Number;
            deliveryOrder.Tables = entity.Tables.Select<Brarovo.CashServer.Services.Data.ITable, IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.ITable>(this.CreateFrom).ToList<IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.ITable>();
            deliveryOrder.Waiter = this.CreateFrom(entity.Waiter);
            deliveryOrder.Cashier = this.CreateFrom(entity.CloseInfo == null ? null : entity.CloseInfo.Cashier);
            // Guid.Empty stands for no reservation and maps to null; any other Id is wrapped. The
            // e-invoice organization on the next line follows the same rule.
            deliveryOrder.ReserveId = entity.ReserveId != Guid.Empty ? new Guid?(entity.ReserveId) : new Guid?();
            deliveryOrder.EInvoiceOrganizationId = entity.EInvoiceOrganizationId != Guid.Empty ? new Guid?(entity.EInvoiceOrganizationId) : new Guid?();
            deliveryOrder.IsBanquetOrder = entity.IsBanquetOrder();
            deliveryOrder.IsFastFoodOrder = entity.IsFastFoodOrder();
            deliveryOrder.ProcessedPaymentsSum = entity.ProcessedPaymentsSum();
            deliveryOrder.EstimatedGuestsCount = entity.InitialGuestsAmount;
            deliveryOrder.OrderType = this.CreateFrom(entity.OrderType);
            deliveryOrder.OriginName = entity.OriginName;
            deliveryOrder.PricingTime = entity.PricingTime;
            deliveryOrder.Combos = entity.Combos.Select<IOrderCombo, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCombo>(this.CreateFrom).ToList<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCombo>();
            deliveryOrder.BraratroCard51Info = this.CreateFrom(entity.BraratroCard51Info);
            deliveryOrder.WasPrepaid = entity.WasPrepaid;
            deliveryOrder.IsTopCookingPriority = entity.IsTopCookingPriority;
            deliveryOrder.CookingPriority = entity.CookingPriority;
            deliveryOrder.PriceCategory = this.CreateFrom(entity.GetPriceCategory());
            deliveryOrder.TabName = entity.TabName;
            // Null-conditional access yields a null storned order Id when there is no source order
            // info; the group order Id below works the same way.
            deliveryOrder.StornedOrderId = entity.SourceOrderInfo?.OrderId;
            deliveryOrder.LastChangedTerminalId = entity.LastChangedTerminalId;
            deliveryOrder.ExternalNumber = entity.ExternalNumber;
            deliveryOrder.ParentOrderId = entity.ParentOrderId;
            deliveryOrder.GroupOrderId = entity.GroupOrderInfo?.OrderId;
            deliveryOrder.ChequeAdditionalInfo = entity.ChequeAdditionalInfo.ConvertToApi();
            deliveryOrder.VatInvoiceParameters = entity.VatInvoiceParameters.ConvertToApi();
            var detailedVatParameters = entity.DetailedVatInvoiceParameters;
            // A null parameter dictionary stays null. Otherwise a new dictionary is built with the
            // same keys and each value converted to its API form.
            deliveryOrder.DetailedVatInvoiceParameters = detailedVatParameters == null ? null : detailedVatParameters.ToDictionary(pair => pair.Key, pair => pair.Value.ConvertToApi());
            // The projected revision is the entity's local revision.
            deliveryOrder.Revision = entity.LocalRevision;
            return deliveryOrder;
        }

        /// <summary>
        /// Cooking place types are cached by Id, so kitchen workloads and other callers that meet
        /// the same type share one projected object.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Orders.ICookingPlaceType CreateFrom(Brarovo.CashServer.Services.Data.ICookingPlaceType source)
        {
            if (source == null)
            {
                return null;
            }

            {
                IxteMex.Api.Data.Entity result;
                if (this.cache.TryGetValue(source.Id, out result))
                    return (IxteMexApiV10::IxteMex.Api.Data.Orders.ICookingPlaceType)result;
            }

            var entity = source;
            var cookingPlaceType = new Data.Orders.CookingPlaceType(entity.Id);
            this.cache.Add(cookingPlaceType.Id, cookingPlaceType);
            cookingPlaceType.Name = entity.Name;
            // A zero cooking time is treated as not set: a Normal of 00:00:00 becomes null, while
            // 00:15:00 is kept as 00:15:00. The peak time on the next line follows the same rule.
            cookingPlaceType.CookingTimeNormal = entity.CookingTime.Normal != TimeSpan.Zero ? new TimeSpan?(entity.CookingTime.Normal) : new TimeSpan?();
            cookingPlaceType.CookingTimePeak = entity.CookingTime.Peak != TimeSpan.Zero ? new TimeSpan?(entity.CookingTime.Peak) : new TimeSpan?();
            return cookingPlaceType;
        }

        /// <summary>
        /// Delivery settings are cached by Id like the other entities, and both durations are
        /// copied unchanged.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Orders.IFrontDeliverySettings CreateFrom(Brarovo.CashServer.Services.Data.IFrontDeliverySettings source)
        {
            if (source == null)
            {
                return null;
            }

            {
                IxteMex.Api.Data.Entity result;
                if (this.cache.TryGetValue(source.Id, out result))
                    return (IxteMexApiV10::IxteMex.Api.Data.Orders.IFrontDeliverySettings)result;
            }

            var entity = source;
            var deliverySettings = new Data.Orders.FrontDeliverySettings(entity.Id);
            this.cache.Add(deliverySettings.Id, deliverySettings);
            deliverySettings.CourierDeliveryDuration = entity.CourierDeliveryDuration;
            deliverySettings.SelfServiceDeliveryDuration = entity.SelfServiceDeliveryDuration;
            return deliverySettings;
        }

        internal IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryTerminalWorkload CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload source)
        {
            if (source == null)
            {
                return null;
            }

            // Workloads are not cached, so each call builds a fresh object. Null entries in either
            // source list come out as null entries, because both element overloads return null for
            // null.
            return new Data.Orders.DeliveryTerminalWorkload
            {
                KitchenWorkload = source.KitchenWorkload.Select<Brarovo.CashServer.Services.Data.IKitchenWorkload, IxteMexApiV10::IxteMex.Api.Data.Orders.IKitchenWorkload>(this.CreateFrom).ToList(),
                CourierWorkload = source.CourierWorkload.Select(value => CreateFrom(value)).ToList(),
                IsTimePeak = source.IsTimePeak
            };
        }

        internal IxteMexApiV10::IxteMex.Api.Data.Orders.IKitchenWorkload CreateFrom(Brarovo.CashServer.Services.Data.IKitchenWorkload source)
        {
            if (source == null)
            {
                return null;
            }

            // The cooking place type goes through the cached overload above, while the workload
            // minutes and cook count are copied unchanged.
            return new Data.Orders.KitchenWorkload
            {
                CookingPlaceType = this.CreateFrom(source.CookingPlaceType),
                KitchenWorkloadInMinutes = source.KitchenWorkloadInMinutes,
                CookCount = source.CookCount,
            };
        }

        internal IxteMexApiV10::IxteMex.Api.Data.Orders.ICourierWorkload CreateFrom(Brarovo.CashServer.Services.Data.ICourierWorkload source)
        {
            if (source == null)
            {
                return null;
            }

            // The courier is projected through its own overload, and the deliveries count is
            // copied unchanged.
            return new Data.Orders.CourierWorkload
            {
                Courier = this.CreateFrom(source.Courier),
                DeliveriesCount = source.DeliveriesCount
            };
        }

        /// <summary>
        /// Price categories are cached by Id. Deleted categories are still projected, with the flag
        /// copied, so callers must check Deleted themselves.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Orders.IPriceCategory CreateFrom(Brarovo.CashServer.Services.Data.IClientPriceCategory source)
        {
            if (source == null)
            {
                return null;
            }

            {
                IxteMex.Api.Data.Entity result;
                if (this.cache.TryGetValue(source.Id, out result))
                    return (IxteMexApiV10::IxteMex.Api.Data.Orders.IPriceCategory)result;
            }

            var entity = source;
            var priceCategory = new Data.Orders.PriceCategory(entity.Id);
            this.cache.Add(priceCategory.Id, priceCategory);
            priceCategory.Name = entity.Name;
            priceCategory.Deleted = entity.Deleted;
            priceCategory.Code = entity.Code;
            // The API flag CanApplyManually takes its value from the entity's AssignableManually
            // property.
            priceCategory.CanApplyManually = entity.AssignableManually;
            return priceCategory;
        }
        #endregion
    }
}
