/*
 * Builds an API order object from a cash-server order entity plus the prices, applied discounts,
 * taxes, payment discounts and customer passed in alongside it. A delivery order gets a delivery
 * projection, which fills all order fields plus the delivery's own data; any other order gets a
 * plain order projection. Each result is stored in the projector's shared cache under the entity
 * id, so a later call with the same id returns the same instance. The instance is cached before
 * its fields are filled, so a nested projection that comes back to this method with the same id
 * gets the partly filled object instead of building a second one.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.Data {
    
    #region Using Directives
    
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Framework.Data;
    using IxteMexApiV8::IxteMex.Api.Data.Orders;
    using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
    using IxteMex.Api.Extensions;
    using IxteMexApiV8::IxteMex.Api.Extensions;
    using IxteMex.Api.V8.Extensions;
    
    using DeliveryOrderEntity = IxteMex.Api.V8.Data.Orders.DeliveryOrder;
    using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
    using IOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
    using OrderEntity = IxteMex.Api.V8.Data.Orders.Order;
    
    using ICustomerEntity = Brarovo.CashServer.Services.Data.ICustomerEntity;
    
    #endregion
    
    internal sealed partial class Projector
    {
        internal IOrder CreateFrom( 
            IOrderEntity source, 
            Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices,
            IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts, 
            Brarovo.CashServer.Services.Data.PriceList.IOrderTaxes orderTaxes,
            IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderPaymentDiscounts,
            ICustomerEntity customer)
        {
            // A null source yields null before the cache is consulted, so the cache is never
            // looked up with a null entity.
            if (source == null)
            {
                return null;
            }
            Api.Data.Entity cachedEntity;
            // A cache hit returns the earlier projection unchanged: the prices, discounts, taxes
            // and customer of this call are not applied to it, so its sums reflect whichever
            // arguments built it first.
            if (this.cache.TryGetValue(source.Id, out cachedEntity))
            {
                // The cast throws InvalidCastException if the cached entry under this id is not an
                // IOrder.
                return (IOrder)cachedEntity;
            }
            
            // A delivery order is also an order entity, so this type test must come before the
            // plain branch, which would otherwise accept it and drop every delivery field.
            var deliveryOrder = source as IDeliveryOrderEntity;
            if (deliveryOrder != null)
            {
                // Доставочный заказ
                var order = new DeliveryOrderEntity(deliveryOrder.Id);

                // Cached right after construction and before any nested CreateFrom call below, so
                // those calls can find this id in the cache.
                this.cache.Add(order.Id, order);

                // Everything down to the moved-delivery ids reads from deliveryOrder.Delivery, so
                // this block expects Delivery to be non-null.
                order.SourceId = deliveryOrder.Delivery.SourceId;
                order.DeliveryId = deliveryOrder.Delivery.Id;
                // The client comes from the customer argument, not from the delivery entity; the
                // plain branch never uses that argument.
                order.Client = this.CreateFrom(customer);
                order.Courier = this.CreateFrom(deliveryOrder.Delivery.Courier);
                order.ExternalCourierServiceData = this.CreateFrom(deliveryOrder.Delivery.ExternalCourierServiceData);
                order.DeliveryOperator = this.CreateFrom(deliveryOrder.Delivery.DeliveryOperator);
                order.IsCourierSelectedManually = deliveryOrder.Delivery.IsCourierSelectedManually;

                order.DeliveryStatus = deliveryOrder.Delivery.Status.ToApiDeliveryStatus();
                order.CancelCause = this.CreateFrom(deliveryOrder.Delivery.CancelCause);
                order.CancelComment = deliveryOrder.Delivery.CancelComment;
                order.CancelTime = deliveryOrder.Delivery.CancelTime;
                order.Phone = deliveryOrder.Delivery.Phone;
                order.Email = deliveryOrder.Delivery.Email;
                order.ClientName = deliveryOrder.Delivery.CustomerName;
                order.Comment = deliveryOrder.Delivery.Comment;
                order.Address = this.CreateFrom(deliveryOrder.Delivery.Address);
                order.CreateTime = deliveryOrder.Delivery.CreateTime;
                order.ExpectedDeliverTime = deliveryOrder.Delivery.DeliverTime;
                order.ConfirmTime = deliveryOrder.Delivery.ConfirmTime;
                order.CookingFinishTime = deliveryOrder.Delivery.CookingFinishTime;
                order.PrintTime = deliveryOrder.Delivery.PrintTime;
                order.SendTime = deliveryOrder.Delivery.SendTime();
                order.ActualDeliverTime = deliveryOrder.Delivery.ActualTime;
                order.DeliveryCloseTime = deliveryOrder.Delivery.CloseTime;
                order.PredictedCookingCompleteTime = deliveryOrder.Delivery.PredictedCookingCompleteTime;
                order.PredictedDeliveryTime = deliveryOrder.Delivery.PredictedDeliveryTime;
                order.IsPrintedBillActual = deliveryOrder.Delivery.IsPrintedBillActual;
                // The minute count becomes a TimeSpan, so 45 gives 00:45:00, and a missing value
                // stays null instead of becoming zero.
                order.Duration = deliveryOrder.Delivery.DeliveryDurationInMinutes != null
                    ? TimeSpan.FromMinutes(deliveryOrder.Delivery.DeliveryDurationInMinutes.Value)
                    : null;
                // Taken from the terminal's configuration, so every delivery order projected here
                // gets the same cafe address whatever the delivery says.
                order.CafeAddress = Services.Config.CorporatedProps.Address;
                order.HasProblem = deliveryOrder.Delivery.HasProblem;
                order.ProblemComment = deliveryOrder.Delivery.ProblemComment;
                order.SplitBetweenPersons = deliveryOrder.Delivery.SplitBetweenPersons;
                order.MarketingSource = this.CreateFrom(deliveryOrder.Delivery.MarketingSource);
                order.Latitude = deliveryOrder.Delivery.Latitude;
                order.Longitude = deliveryOrder.Delivery.Longitude;
                order.Zone = deliveryOrder.Delivery.Zone;
                order.IndexInCourierRoute = deliveryOrder.Delivery.IndexInCourierRoute;
                order.IsCustomerAuthorizedInBraratroBiz = deliveryOrder.Delivery.IsCustomerAuthorizedInBraratroBiz;
                order.LastVerifiedDeliveryRestrictionsHash = deliveryOrder.Delivery.LastVerifiedDeliveryRestrictionsHash;
                order.CustomApiData = deliveryOrder.Delivery.CustomApiData;
                // Same conversion as Duration, from the last default terminal duration, so 30
                // becomes 00:30:00 and null stays null.
                order.ExpectedDuration = deliveryOrder.Delivery.LastDefaultTerminalDeliveryDurationInMinutes != null
                    ? TimeSpan.FromMinutes(deliveryOrder.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value)
                    : null;
                order.MovedToDeliveryId = deliveryOrder.Delivery.MovedToDeliveryId;
                order.MovedFromDeliveryId = deliveryOrder.Delivery.MovedFromDeliveryId;
                order.MovedToTerminalGroupId = deliveryOrder.Delivery.MovedToTerminalGroupId;
                order.MovedFromTerminalGroupId = deliveryOrder.Delivery.MovedFromTerminalGroupId;

                // Both sums come from the orders service using the prices passed in; ResultSum
                // also subtracts or adds the passed discounts and taxes, so the caller must supply
                // values computed for this same order.
                order.FullSum = Services.Orders.GetFullSum(deliveryOrder, orderPrices);
                order.ResultSum = Services.Orders.GetResultSum(deliveryOrder, orderPrices, orderDiscounts, orderTaxes);

                // Discounts are read from the entity's own discount list, while AppliedDiscounts
                // and PaymentDiscounts come from the caller's collections; every item projection
                // gets source as its owning order.
                order.Discounts = deliveryOrder.Discounts.Items.Select(item => this.CreateFrom(item, source))
                    .ToList<IDiscountItem>();

                // orderDiscounts and orderPaymentDiscounts are enumerated without a null check, so
                // the caller must pass empty collections rather than null.
                order.AppliedDiscounts = orderDiscounts.Select(item => this.CreateFrom(item, source)).ToList();
                order.PaymentDiscounts = orderPaymentDiscounts.Select(item => this.CreateFrom(item, source)).ToList();

                order.CustomerIds = deliveryOrder.CustomerIds;

                // ToList runs each projection now, so the API object holds finished lists instead
                // of lazy queries over the entity; order items also receive the price, discount
                // and tax context so their own sums match the order's.
                order.Guests = deliveryOrder.Guests.Select(item => this.CreateFrom(item)).ToList<IOrderGuestItem>();
                order.Items = deliveryOrder.Items.Select(item => this.CreateFrom(item, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
                order.RemovedItems = deliveryOrder.RemovedOrderItems.Select(item => this.CreateFrom(item)).ToList();
                order.Payments = deliveryOrder.Payments.Select(item => this.CreateFrom(item, source)).ToList();
                order.Donations = deliveryOrder.Donations.Select(item => this.CreateFrom(item, source)).ToList();
                order.Status = deliveryOrder.Status.ToApiOrderStatus();
                order.OpenTime = deliveryOrder.OpenTime;
                order.BillTime = deliveryOrder.PrechequeTime;
                // CloseTime is null while the order has no close info; the cashier below follows
                // the same rule by passing null into CreateFrom.
                order.CloseTime = deliveryOrder.CloseInfo?.CloseTime;
                order.RepeatBillNumber = deliveryOrder.RepeatBillNumber;
                // The integer fiscal cheque numbers are copied into a new list, so later changes
                // to the entity's sequence do not reach the projection.
                order.FiscalChequeNumbers = deliveryOrder.FiscalChequeNumbersInt.ToList();
                order.Number = deliveryOrder.Number;

                order.Tables = deliveryOrder.Tables.Select(item => this.CreateFrom(item)).ToList<ITable>();
                order.Waiter = this.CreateFrom(deliveryOrder.Waiter);
                order.Cashier = this.CreateFrom(deliveryOrder.CloseInfo == null ? null : deliveryOrder.CloseInfo.Cashier);

                // TryGetReserve may yield nothing; the result goes through CreateFrom whether or
                // not a reserve is present.
                order.Reserve = this.CreateFrom(deliveryOrder.TryGetReserve());
                order.IsBanquetOrder = deliveryOrder.IsBanquetOrder();
                order.IsFastFoodOrder = deliveryOrder.IsFastFoodOrder();
                // Banquet, fast-food and processed-payments values are derived through extension
                // methods on the entity at projection time, not stored fields.
                order.ProcessedPaymentsSum = deliveryOrder.ProcessedPaymentsSum();

                order.EstimatedGuestsCount = deliveryOrder.InitialGuestsAmount;
                order.OrderType = this.CreateFrom(deliveryOrder.OrderType);
                order.OriginName = deliveryOrder.OriginName;
                order.PricingTime = deliveryOrder.PricingTime;

                order.Combos = deliveryOrder.Combos.Select(item => this.CreateFrom(item)).ToList();
                order.BraratroCard51Info = this.CreateFrom(deliveryOrder.BraratroCard51Info);
                order.WasPrepaid = deliveryOrder.WasPrepaid;

                order.IsTopCookingPriority = deliveryOrder.IsTopCookingPriority;
                order.CookingPriority = deliveryOrder.CookingPriority;
                // The price category is resolved through GetPriceCategory on the entity and then
                // projected.
                order.PriceCategory = this.CreateFrom(deliveryOrder.GetPriceCategory());
                order.TabName = deliveryOrder.TabName;

                // Storned, group and parent ids stay null when the entity has no matching source
                // or group info.
                order.StornedOrderId = deliveryOrder.SourceOrderInfo?.OrderId;
                order.LastChangedTerminalId = deliveryOrder.LastChangedTerminalId;
                order.ExternalNumber = deliveryOrder.ExternalNumber;
                order.ParentOrderId = deliveryOrder.ParentOrderId;
                order.GroupOrderId = deliveryOrder.GroupOrderInfo?.OrderId;
                order.ChequeAdditionalInfo = deliveryOrder.ChequeAdditionalInfo.ConvertToApi();
                // The entity's sync revision is exposed as the projection's revision.
                order.Revision = deliveryOrder.SyncRevision;

                return order;
            }

            // Обычный заказ
            {
                // The plain branch sets the same order-level fields as the delivery branch but no
                // delivery fields, and it ignores the customer argument.
                var order = new OrderEntity(source.Id);

                // Cached before filling for the same reason as in the delivery branch.
                this.cache.Add(order.Id, order);

                // Sums are computed the same way as for delivery orders, from the passed prices,
                // discounts and taxes.
                order.FullSum = Services.Orders.GetFullSum(source, orderPrices);
                order.ResultSum = Services.Orders.GetResultSum(source, orderPrices, orderDiscounts, orderTaxes);

                // Same three discount sources as the delivery branch: the entity's own list, then
                // the caller's applied and payment discounts.
                order.Discounts = source.Discounts.Items.Select(item => this.CreateFrom(item, source)).ToList<IDiscountItem>();
                order.AppliedDiscounts = orderDiscounts.Select(item => this.CreateFrom(item, source)).ToList();
                order.PaymentDiscounts = orderPaymentDiscounts.Select(item => this.CreateFrom(item, source)).ToList();

                order.CustomerIds = source.CustomerIds;

                order.Guests = source.Guests.Select(item => this.CreateFrom(item)).ToList<IOrderGuestItem>();
                // Items receive the same pricing context as in the delivery branch, and all
                // collections are materialized with ToList.
                order.Items = source.Items.Select(item => this.CreateFrom(item, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
                order.RemovedItems = source.RemovedOrderItems.Select(item => this.CreateFrom(item)).ToList();
                order.Payments = source.Payments.Select(item => this.CreateFrom(item, source)).ToList();
                order.Donations = source.Donations.Select(item => this.CreateFrom(item, source)).ToList();
                order.Status = source.Status.ToApiOrderStatus();
                order.OpenTime = source.OpenTime;
                order.BillTime = source.PrechequeTime;
                // Null while the order is open; the cashier below is null for the same reason.
                order.CloseTime = source.CloseInfo?.CloseTime;
                order.RepeatBillNumber = source.RepeatBillNumber;
                order.FiscalChequeNumbers = source.FiscalChequeNumbersInt.ToList();
                order.Number = source.Number;

                order.Tables = source.Tables.Select(item => this.CreateFrom(item)).ToList<ITable>();
                order.Waiter = this.CreateFrom(source.Waiter);
                order.Cashier = this.CreateFrom(source.CloseInfo == null ? null : source.CloseInfo.Cashier);

                // The reserve is looked up at projection time and may be absent.
                order.Reserve = this.CreateFrom(source.TryGetReserve());
                order.IsBanquetOrder = source.IsBanquetOrder();
                order.IsFastFoodOrder = source.IsFastFoodOrder();
                order.ProcessedPaymentsSum = source.ProcessedPaymentsSum();

                order.EstimatedGuestsCount = source.InitialGuestsAmount;
                order.OrderType = this.CreateFrom(source.OrderType);
                order.OriginName = source.OriginName;
                // Here the comment comes from the order entity itself, whereas the delivery branch
                // takes Comment from the delivery.
                order.Comment = source.Comment;
                order.PricingTime = source.PricingTime;

                order.Combos = source.Combos.Select(item => this.CreateFrom(item)).ToList();
                order.BraratroCard51Info = this.CreateFrom(source.BraratroCard51Info);
                order.WasPrepaid = source.WasPrepaid;

                order.IsTopCookingPriority = source.IsTopCookingPriority;
                order.CookingPriority = source.CookingPriority;
                order.PriceCategory = this.CreateFrom(source.GetPriceCategory());
                order.TabName = source.TabName;

                // Storned and group order ids are null when the corresponding info object is
                // missing.
                order.StornedOrderId = source.SourceOrderInfo?.OrderId;
                order.LastChangedTerminalId = source.LastChangedTerminalId;
                order.ExternalNumber = source.ExternalNumber;
                order.ParentOrderId = source.ParentOrderId;
                order.GroupOrderId = source.GroupOrderInfo?.OrderId;
                // Cheque additional info is converted through ConvertToApi, as in the delivery
                // branch.
                order.ChequeAdditionalInfo = source.ChequeAdditionalInfo.ConvertToApi();
                order.Revision = source.SyncRevision;

                // Returns the same instance that was stored in the cache.
                return order;
            }
        }
    }
}
