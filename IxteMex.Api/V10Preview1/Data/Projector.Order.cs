/*
 * Converts an internal order entity, together with the allocated prices, discounts, taxes, payment
 * discounts and customer passed alongside it, into an API order object. Delivery entities become a
 * DeliveryOrder that carries the delivery record's fields plus the common order fields, and any
 * other entity becomes a plain Order. Each new result is stored in the shared cache under the
 * order id before its fields are filled, and a cached entry for that id is returned as is. Nested
 * parts such as items, payments, guests, tables and discounts are converted by other CreateFrom
 * overloads of this partial class, and many of them receive the source order. Both sums come from
 * the order service, using the same price, discount and tax data that is also passed to each item.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IDiscountItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountItem;
using IDiscountable = Brarovo.CashServer.Services.Data.Discounts.IDiscountItem;
using IRemovedOrderItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovedOrderItem;
using ITable = Brarovo.CashServer.Services.Data.ITable;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMex.Api.V10Preview1.Data.Orders;
using IxteMex.Api.V10Preview1.Extensions;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

namespace IxteMex.Api.V10Preview1.Data {
	using IxteMexApiV10Preview1::IxteMex.Api;

    /// <summary>
    /// Содержит методы преобразования данных между типами Api и внутренними для вызовов AdvancedRpc.
    /// </summary>
    internal sealed partial class Projector {

        #region Корзины и заказы

        /// <summary>
        /// Преобразует внутренний тип в IApi объект.
        /// </summary>
        /// <param name="source">Внутренний тип.</param>
        /// <param name="orderPrices">Цены аллоцированные на блюда и модификаторы заказа.</param>
        /// <param name="orderDiscounts">Скидки заказа.</param>
        /// <param name="orderPaymentDiscounts">Скидки способов оплаты заказа.</param>
        /// <param name="orderTaxes">Налоги заказа.</param>
        /// <param name="customer">Гость в заказе</param>
        /// <returns>Заказ с данными.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "Экономим на спичах")]
        internal IOrder CreateFrom(
            [CanBeNull] IBaseOrderEntity source,
            [CanBeNull] IOrderPrices orderPrices,
            [CanBeNull] IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts,
            [CanBeNull] IOrderTaxes orderTaxes,
            [CanBeNull] IReadOnlyCollection<IAppliedDiscountItem> orderPaymentDiscounts,
            [CanBeNull] ICustomerEntity customer) {
            // A null source gives null, and nothing is added to the cache.
            if (source is null) return null;
            // A cached object for this id is returned without reading the other arguments, so
            // prices, discounts, taxes or a customer passed in a later call for the same id do not
            // change what is returned.
            if (cache.TryGetValue(source.Id, out var cachedRawData))
                return (IOrder)cachedRawData;
            // Delivery entities are matched first because they need the extra delivery fields, and
            // every other entity goes to the else branch.
            if (source is IDeliveryOrderEntity deliveryOrder) {
                var deliveryOrderApi = new DeliveryOrder(deliveryOrder.Id);
                // The object is cached before any field is set, so a cache lookup for this id
                // while nested parts are being converted finds this same instance.
                cache.Add(deliveryOrderApi.Id, deliveryOrderApi);

                deliveryOrderApi.SourceId = deliveryOrder.Delivery.SourceId;
                deliveryOrderApi.DeliveryId = deliveryOrder.Delivery.Id;
                // The client comes from the customer argument, not from the delivery record, and a
                // null customer is passed to the overload unchanged.
                deliveryOrderApi.Client = CreateFrom(customer);
                deliveryOrderApi.Courier = CreateFrom(deliveryOrder.Delivery.Courier);
                deliveryOrderApi.ExternalCourierServiceData = CreateFrom(
                    deliveryOrder.Delivery.ExternalCourierServiceData
                );
                deliveryOrderApi.DeliveryOperator = CreateFrom(deliveryOrder.Delivery.DeliveryOperator);
                deliveryOrderApi.IsCourierSelectedManually = deliveryOrder.Delivery.IsCourierSelectedManually;
                // The delivery status is calculated from the whole order by an extension method,
                // not copied from a stored field.
                deliveryOrderApi.DeliveryStatus = deliveryOrder.CalculateDeliveryStatus();
                deliveryOrderApi.CancelCause = CreateFrom(deliveryOrder.Delivery.CancelCause);
                deliveryOrderApi.CancelComment = deliveryOrder.Delivery.CancelComment;
                deliveryOrderApi.CancelTime = deliveryOrder.Delivery.CancelTime;
                deliveryOrderApi.Phone = deliveryOrder.Delivery.Phone;
                deliveryOrderApi.PhoneExtension = deliveryOrder.Delivery.PhoneExtension;
                deliveryOrderApi.Email = deliveryOrder.Delivery.Email;
                deliveryOrderApi.ClientName = deliveryOrder.Delivery.CustomerName;
                deliveryOrderApi.Comment = deliveryOrder.Delivery.Comment;
                deliveryOrderApi.Address = CreateFrom(deliveryOrder.Delivery.Address);
                deliveryOrderApi.CreateTime = deliveryOrder.Delivery.CreateTime;
                deliveryOrderApi.ExpectedDeliverTime = deliveryOrder.Delivery.DeliverTime;
                deliveryOrderApi.ConfirmTime = deliveryOrder.Delivery.ConfirmTime;
                deliveryOrderApi.CookingFinishTime = deliveryOrder.Delivery.CookingFinishTime;
                deliveryOrderApi.PrintTime = deliveryOrder.Delivery.PrintTime;
                deliveryOrderApi.PackedTime = deliveryOrder.Delivery.PackedTime;
                // The send time is obtained through a method call on the delivery, unlike the
                // neighbouring times, which are read from properties.
                deliveryOrderApi.SendTime = deliveryOrder.Delivery.SendTime();
                deliveryOrderApi.ActualDeliverTime = deliveryOrder.Delivery.ActualTime;
                deliveryOrderApi.DeliveryCloseTime = deliveryOrder.Delivery.CloseTime;
                deliveryOrderApi.PredictedCookingCompleteTime = deliveryOrder.Delivery
                    .PredictedCookingCompleteTime;
                deliveryOrderApi.PredictedDeliveryTime = deliveryOrder.Delivery.PredictedDeliveryTime;
                deliveryOrderApi.IsPrintedBillActual = deliveryOrder.Delivery.IsPrintedBillActual;
                // The stored duration is a nullable number of minutes. For example, 45 becomes a
                // TimeSpan of 00:45:00, and no value gives a null Duration.
                deliveryOrderApi.Duration = deliveryOrder.Delivery.DeliveryDurationInMinutes.HasValue
                    ? TimeSpan.FromMinutes(deliveryOrder.Delivery.DeliveryDurationInMinutes.Value)
                    : default(TimeSpan?);
                deliveryOrderApi.FixedRestrictions = deliveryOrder.Delivery.FixedRestrictions;
                // The cafe address comes from the corporate configuration, not from the order, so
                // every delivery order converted here gets the same value.
                deliveryOrderApi.CafeAddress = Services.Config.CorporatedProps.Address;
                deliveryOrderApi.HasProblem = deliveryOrder.Delivery.HasProblem;
                deliveryOrderApi.ProblemComment = deliveryOrder.Delivery.ProblemComment;
                deliveryOrderApi.SplitBetweenPersons = deliveryOrder.Delivery.SplitBetweenPersons;
                deliveryOrderApi.MarketingSource = CreateFrom(deliveryOrder.Delivery.MarketingSource);
                deliveryOrderApi.Latitude = deliveryOrder.Delivery.Latitude;
                deliveryOrderApi.Longitude = deliveryOrder.Delivery.Longitude;
                deliveryOrderApi.Zone = deliveryOrder.Delivery.Zone;
                deliveryOrderApi.IndexInCourierRoute = deliveryOrder.Delivery.IndexInCourierRoute;
                deliveryOrderApi.IsCustomerAuthorizedInBraratroBiz = deliveryOrder.Delivery
                    .IsCustomerAuthorizedInBraratroBiz;
                deliveryOrderApi.LastVerifiedDeliveryRestrictionsHash = deliveryOrder.Delivery
                    .LastVerifiedDeliveryRestrictionsHash;
                deliveryOrderApi.CustomApiData = deliveryOrder.Delivery.CustomApiData;
                // The expected duration uses the last default terminal delivery duration, with the
                // same minutes-to-TimeSpan rule. For example, 30 gives 00:30:00, and a missing
                // value gives null.
                deliveryOrderApi.ExpectedDuration = deliveryOrder.Delivery
                                                                .LastDefaultTerminalDeliveryDurationInMinutes
                                                                .HasValue
                    ? TimeSpan.FromMinutes(deliveryOrder.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value)
                    : default(TimeSpan?);
                deliveryOrderApi.MovedToDeliveryId = deliveryOrder.Delivery.MovedToDeliveryId;
                deliveryOrderApi.MovedFromDeliveryId = deliveryOrder.Delivery.MovedFromDeliveryId;
                deliveryOrderApi.MovedToTerminalGroupId = deliveryOrder.Delivery.MovedToTerminalGroupId;
                deliveryOrderApi.MovedFromTerminalGroupId = deliveryOrder.Delivery.MovedFromTerminalGroupId;
                deliveryOrderApi.IsAsap = deliveryOrder.Delivery.IsAsap;
                deliveryOrderApi.EstimatedTimeOfArrival = deliveryOrder.Delivery.EstimatedTimeOfArrival;
                // The full sum needs only the order and its allocated prices. The result sum below
                // also takes the order discounts and taxes into account.
                deliveryOrderApi.FullSum = Services.Orders.GetFullSum(deliveryOrder, orderPrices);
                deliveryOrderApi.ResultSum = Services.Orders.GetResultSum(
                    deliveryOrder,
                    orderPrices,
                    orderDiscounts,
                    orderTaxes
                );
                // Discounts lists the discounts held on the order, while AppliedDiscounts and
                // PaymentDiscounts are built from the passed collections; a null collection is
                // treated as empty.
                deliveryOrderApi.Discounts = deliveryOrder.Discounts.Items
                    .Select(item => CreateFrom(item, source))
                    .ToList();
                deliveryOrderApi.AppliedDiscounts = (orderDiscounts ?? Enumerable.Empty<IAppliedDiscountItem>())
                    .Select(item => CreateFrom(item, source)).ToList();
                deliveryOrderApi.PaymentDiscounts = (orderPaymentDiscounts ?? Enumerable.Empty<IAppliedDiscountItem>())
                    .Select(item => CreateFrom(item, source))
                    .ToList();
                deliveryOrderApi.CustomerIds = deliveryOrder.CustomerIds;
                // Guests, removed items, tables and combos use the single-argument overloads
                // through method groups, so they are converted without the source order.
                deliveryOrderApi.Guests = deliveryOrder.Guests.Select(CreateFrom).ToList();
                // Each item receives the source order and the same prices, discounts and taxes
                // used for FullSum and ResultSum above, so item values and order totals come from
                // one set of data.
                deliveryOrderApi.Items = deliveryOrder.Items
                    .Select(item => CreateFrom(
                            item,
                            source,
                            orderPrices,
                            orderDiscounts,
                            orderTaxes
                        )
                    )
                    .ToList();
                deliveryOrderApi.RemovedItems = deliveryOrder.RemovedOrderItems.Select(CreateFrom).ToList();
                deliveryOrderApi.Payments = deliveryOrder.Payments
                    .Select(item => CreateFrom(item, source))
                    .ToList();
                deliveryOrderApi.Donations = deliveryOrder.Donations
                    .Select(item => CreateFrom(item, source))
                    .ToList();
                // The internal status is mapped to the API enumeration by the ToApiOrderStatus
                // extension.
                deliveryOrderApi.Status = deliveryOrder.Status.ToApiOrderStatus();
                deliveryOrderApi.OpenTime = deliveryOrder.OpenTime;
                // The API's BillTime is the internal precheque time.
                deliveryOrderApi.BillTime = deliveryOrder.PrechequeTime;
                // The close time and the cashier both come from CloseInfo, and both are null when
                // CloseInfo is null.
                deliveryOrderApi.CloseTime = deliveryOrder.CloseInfo?.CloseTime;
                deliveryOrderApi.RepeatBillNumber = deliveryOrder.RepeatBillNumber;
                // ToList copies the fiscal cheque numbers into a new list owned by the API object.
                deliveryOrderApi.FiscalChequeNumbers = deliveryOrder.FiscalChequeNumbers.ToList();
                // The order counts as fiscalized before payment whenever a fiscal document sign is
                // present, whatever its content.
                deliveryOrderApi.IsFiscalizedBeforePayment = deliveryOrder.FiscalDocumentSign != null;
                deliveryOrderApi.Number = deliveryOrder.Number;
                deliveryOrderApi.Tables = deliveryOrder.Tables.Select(CreateFrom).ToList();
                deliveryOrderApi.Waiter = CreateFrom(deliveryOrder.Waiter);
                deliveryOrderApi.Cashier = CreateFrom(deliveryOrder.CloseInfo?.Cashier);
                // Guid.Empty stands for "no reserve" in the entity and is turned into null for the
                // API. EInvoiceOrganizationId on the next line follows the same rule.
                deliveryOrderApi.ReserveId = deliveryOrder.ReserveId != Guid.Empty ? deliveryOrder.ReserveId : default(Guid?);
                deliveryOrderApi.EInvoiceOrganizationId = deliveryOrder.EInvoiceOrganizationId != Guid.Empty
                    ? deliveryOrder.EInvoiceOrganizationId
                    : default(Guid?);
                deliveryOrderApi.IsBanquetOrder = deliveryOrder.IsBanquetOrder();
                deliveryOrderApi.IsFastFoodOrder = deliveryOrder.IsFastFoodOrder();
                deliveryOrderApi.ProcessedPaymentsSum = deliveryOrder.ProcessedPaymentsSum();
                // The API's estimated guest count is the initial guest amount recorded on the
                // order.
                deliveryOrderApi.EstimatedGuestsCount = deliveryOrder.InitialGuestsAmount;
                deliveryOrderApi.OrderType = CreateFrom(deliveryOrder.OrderType);
                deliveryOrderApi.OriginName = deliveryOrder.OriginName;
                deliveryOrderApi.PricingTime = deliveryOrder.PricingTime;
                deliveryOrderApi.Combos = deliveryOrder.Combos.Select(CreateFrom).ToList();
                deliveryOrderApi.BraratroCard51Info = CreateFrom(deliveryOrder.BraratroCard51Info);
                deliveryOrderApi.WasPrepaid = deliveryOrder.WasPrepaid;
                deliveryOrderApi.IsTopCookingPriority = deliveryOrder.IsTopCookingPriority;
                deliveryOrderApi.CookingPriority = deliveryOrder.CookingPriority;
                // The price category is resolved through GetPriceCategory on the order before it
                // is converted.
                deliveryOrderApi.PriceCategory = CreateFrom(deliveryOrder.GetPriceCategory());
                deliveryOrderApi.TabName = deliveryOrder.TabName;
                // The storned order id is the order id from SourceOrderInfo, and it is null when
                // SourceOrderInfo is null. GroupOrderId below is taken from GroupOrderInfo in the
                // same way.
                deliveryOrderApi.StornedOrderId = deliveryOrder.SourceOrderInfo?.OrderId;
                deliveryOrderApi.LastChangedTerminalId = deliveryOrder.LastChangedTerminalId;
                deliveryOrderApi.ExternalNumber = deliveryOrder.ExternalNumber;
                deliveryOrderApi.ParentOrderId = deliveryOrder.ParentOrderId;
                deliveryOrderApi.GroupOrderId = deliveryOrder.GroupOrderInfo?.OrderId;
                // ChequeAdditionalInfo and VatInvoiceParameters are converted without a
                // null-conditional operator, unlike the detailed VAT parameters below.
                deliveryOrderApi.ChequeAdditionalInfo = deliveryOrder.ChequeAdditionalInfo.ConvertToApi();
                deliveryOrderApi.VatInvoiceParameters = deliveryOrder.VatInvoiceParameters.ConvertToApi();

                // Each value is converted while its key is kept. A null dictionary gives null
                // rather than an empty dictionary.
                deliveryOrderApi.DetailedVatInvoiceParameters = 
                    deliveryOrder.DetailedVatInvoiceParameters?.ToDictionary(pair => pair.Key,
                        pair => pair.Value.ConvertToApi());
                // The API revision is the entity's local revision.
                deliveryOrderApi.Revision = deliveryOrder.LocalRevision;
                return deliveryOrderApi;
            } else {
                // The plain order sets the same common fields as the delivery branch and also sets
                // Comment from the order entity. On the delivery path, Comment is set from the
                // delivery record instead.
                var order = new Order(source.Id);
                // As on the delivery path, the object is cached under its id before any nested
                // conversion runs.
                cache.Add(order.Id, order);

                // The sums are computed in the same way as for delivery orders: the full sum from
                // prices alone, and the result sum also using discounts and taxes.
                order.FullSum = Services.Orders.GetFullSum(source, orderPrices);
                order.ResultSum = Services.Orders.GetResultSum(source, orderPrices, orderDiscounts, orderTaxes);
                // Discounts lists the discounts held on the order entity itself, each converted
                // together with the source order.
                order.Discounts = source.Discounts.Items.Select(item => CreateFrom(item, source)).ToList();
                // orderDiscounts and orderPaymentDiscounts are treated as empty when null on this
                // path too.
                order.AppliedDiscounts = (orderDiscounts ?? Enumerable.Empty<IAppliedDiscountItem>())
                    .Select(item => CreateFrom(item, source)).ToList();
                order.PaymentDiscounts = (orderPaymentDiscounts ?? Enumerable.Empty<IAppliedDiscountItem>())
                    .Select(item => CreateFrom(item, source)).ToList();
                order.CustomerIds = source.CustomerIds;
                order.Guests = source.Guests.Select(CreateFrom).ToList();
                // Items get the source order and the same price, discount and tax data used for
                // the sums above.
                order.Items = source.Items.Select(item => CreateFrom(
                                         item,
                                         source,
                                         orderPrices,
                                         orderDiscounts,
                                         orderTaxes
                                         )
                                     )
                                     .ToList();
                // Removed items are converted without the source order, unlike payments and
                // donations on the following lines.
                order.RemovedItems = source.RemovedOrderItems.Select(CreateFrom).ToList();
                order.Payments = source.Payments.Select(item => CreateFrom(item, source)).ToList();
                order.Donations = source.Donations.Select(item => CreateFrom(item, source)).ToList();
                order.Status = source.Status.ToApiOrderStatus();
                order.OpenTime = source.OpenTime;
                order.BillTime = source.PrechequeTime;
                // The close time and the cashier are null when CloseInfo is null.
                order.CloseTime = source.CloseInfo?.CloseTime;
                order.RepeatBillNumber = source.RepeatBillNumber;
                order.FiscalChequeNumbers = source.FiscalChequeNumbers.ToList();
                // The flag is true whenever a fiscal document sign exists on the entity.
                order.IsFiscalizedBeforePayment = source.FiscalDocumentSign != null;
                order.Number = source.Number;
                order.Tables = source.Tables.Select(CreateFrom).ToList();
                order.Waiter = CreateFrom(source.Waiter);
                order.Cashier = CreateFrom(source.CloseInfo?.Cashier);
                // A Guid.Empty reserve id or e-invoice organization id becomes null in the API
                // object.
                order.ReserveId = source.ReserveId != Guid.Empty ? source.ReserveId : default(Guid?);
                order.EInvoiceOrganizationId = source.EInvoiceOrganizationId != Guid.Empty
                                                   ? source.EInvoiceOrganizationId
                                                   : default(Guid?);
                order.IsBanquetOrder = source.IsBanquetOrder();
                order.IsFastFoodOrder = source.IsFastFoodOrder();
                order.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
                order.EstimatedGuestsCount = source.InitialGuestsAmount;
                order.OrderType = CreateFrom(source.OrderType);
                order.OriginName = source.OriginName;
                // Only this branch copies Comment from the order entity.
                order.Comment = source.Comment;
                order.PricingTime = source.PricingTime;
                order.Combos = source.Combos.Select(CreateFrom).ToList();
                order.BraratroCard51Info = CreateFrom(source.BraratroCard51Info);
                order.WasPrepaid = source.WasPrepaid;
                order.IsTopCookingPriority = source.IsTopCookingPriority;
                order.CookingPriority = source.CookingPriority;
                order.PriceCategory = CreateFrom(source.GetPriceCategory());
                order.TabName = source.TabName;
                // The storned and group order ids are null when their info objects are null.
                order.StornedOrderId = source.SourceOrderInfo?.OrderId;
                order.LastChangedTerminalId = source.LastChangedTerminalId;
                order.ExternalNumber = source.ExternalNumber;
                order.ParentOrderId = source.ParentOrderId;
                order.GroupOrderId = source.GroupOrderInfo?.OrderId;
                order.ChequeAdditionalInfo = source.ChequeAdditionalInfo.ConvertToApi();
                order.VatInvoiceParameters = source.VatInvoiceParameters.ConvertToApi();
                // A null detailed VAT dictionary stays null. Otherwise each value is converted and
                // its key is kept.
                order.DetailedVatInvoiceParameters = 
                    source.DetailedVatInvoiceParameters?.ToDictionary(pair => pair.Key,
                        pair => pair.Value.ConvertToApi());
                // The local revision is copied last, and the now complete object is returned. It
                // is the same instance already held in the cache.
                order.Revision = source.LocalRevision;
                return order;
            }
        }
        #endregion // Корзины и заказы
    }
}
