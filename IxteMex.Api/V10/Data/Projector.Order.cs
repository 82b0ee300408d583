/*
 * Converts a cash-server order entity into its API order object. Entities implementing
 * IDeliveryOrderEntity become a DeliveryOrder carrying both delivery and order fields; every other
 * entity becomes a plain Order with the order fields only. The caller supplies precomputed prices,
 * applied discounts, taxes, payment discounts and the customer, and these are passed on to the sum
 * calculations and to the item and discount projections. Each new object is stored in the shared
 * cache under its order id before any nested CreateFrom overload of this partial class runs, so a
 * later call for the same id returns that same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.MarketingSources;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.V10.Data.Orders;
using IxteMex.Api.V10.Extensions;
using Brarovo.Framework.Data;

#pragma warning disable CS1591 // Compiling a public method, class, or member that has a missing XML comment
#pragma warning disable 618 // Using of obsolete

namespace IxteMex.Api.V10.Data
{
  internal sealed partial class Projector
  {
    internal IxteMex.Api.Data.Orders.IOrder CreateFrom(IBaseOrderEntity source,
      IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes,
      IReadOnlyCollection<IAppliedDiscountItem> orderPaymentDiscounts, ICustomerEntity customer)
    {
      // A null source yields null, and this check must come before the cache lookup, which reads
      // source.Id.
      if (source == null) return null;

      // On a cache hit the stored instance is returned as it is, and the prices, discounts, taxes
      // and customer passed to this call are not applied to it. The cast throws
      // InvalidCastException if the entry stored under this id is not an IOrder.
      if (cache.TryGetValue(source.Id, out var entry))
        return (IxteMex.Api.Data.Orders.IOrder) entry;

      // Delivery entities are tested first so they get the richer DeliveryOrder; anything else
      // takes the plain Order branch below.
      if (source is IDeliveryOrderEntity delivery)
      {
        var target = new DeliveryOrder(delivery.Id);
        // The target is registered while still empty, before the nested CreateFrom calls below.
        // Any lookup of this id during those calls therefore finds this instance rather than
        // projecting the order again.
        cache.Add(target.Id, target);
        target.SourceId = delivery.Delivery.SourceId;
        target.DeliveryId = delivery.Delivery.Id;
        // The client comes from the customer argument, not from the delivery entity; a null
        // customer is passed on to that overload unchanged.
        target.Client = CreateFrom(customer);
        target.Courier = CreateFrom(delivery.Delivery.Courier);
        target.ExternalCourierServiceData = CreateFrom(delivery.Delivery.ExternalCourierServiceData);
        target.DeliveryOperator = CreateFrom(delivery.Delivery.DeliveryOperator);

        target.IsCourierSelectedManually = delivery.Delivery.IsCourierSelectedManually;

        // The status is derived from the whole entity by an extension method rather than copied
        // from a stored field.
        target.DeliveryStatus = delivery.CalculateDeliveryStatus();
        target.CancelCause = CreateFrom(delivery.Delivery.CancelCause);
        target.CancelComment = delivery.Delivery.CancelComment;
        target.CancelTime = delivery.Delivery.CancelTime;

        target.Phone = delivery.Delivery.Phone;
        target.PhoneExtension = delivery.Delivery.PhoneExtension;
        target.Email = delivery.Delivery.Email;
        target.ClientName = delivery.Delivery.CustomerName;
        target.Comment = delivery.Delivery.Comment;
        target.Address = CreateFrom(delivery.Delivery.Address);

        target.CreateTime = delivery.Delivery.CreateTime;
        target.ExpectedDeliverTime = delivery.Delivery.DeliverTime;
        target.ConfirmTime = delivery.Delivery.ConfirmTime;
        target.CookingFinishTime = delivery.Delivery.CookingFinishTime;
        target.PrintTime = delivery.Delivery.PrintTime;
        target.PackedTime = delivery.Delivery.PackedTime;
        // The send time is obtained from a method on the delivery rather than read from a
        // property.
        target.SendTime = delivery.Delivery.SendTime();
        target.ActualDeliverTime = delivery.Delivery.ActualTime;
        target.DeliveryCloseTime = delivery.Delivery.CloseTime;
        // A missing duration stays null; otherwise the minute count becomes a TimeSpan, so 45
        // gives 00:45:00.
        target.Duration = delivery.Delivery.DeliveryDurationInMinutes == null ?
           null : TimeSpan.FromMinutes(delivery.Delivery.DeliveryDurationInMinutes.Value);

        target.FixedRestrictions = delivery.Delivery.FixedRestrictions;

        // The cafe address comes from the service configuration, so every delivery projected here
        // gets the same value regardless of the entity.
        target.CafeAddress = Services.Config.CorporatedProps.Address;
        target.HasProblem = delivery.Delivery.HasProblem;
        target.ProblemComment = delivery.Delivery.ProblemComment;
        target.SplitBetweenPersons = delivery.Delivery.SplitBetweenPersons;

        target.MarketingSource = CreateFrom(delivery.Delivery.MarketingSource);

        target.Latitude = delivery.Delivery.Latitude;
        target.Longitude = delivery.Delivery.Longitude;

        target.Zone = delivery.Delivery.Zone;

        target.IndexInCourierRoute = delivery.Delivery.IndexInCourierRoute;
        target.IsCustomerAuthorizedInBraratroBiz = delivery.Delivery.IsCustomerAuthorizedInBraratroBiz;
        target.PredictedCookingCompleteTime = delivery.Delivery.PredictedCookingCompleteTime;
        target.PredictedDeliveryTime = delivery.Delivery.PredictedDeliveryTime;
        target.IsPrintedBillActual = delivery.Delivery.IsPrintedBillActual;
        target.LastVerifiedDeliveryRestrictionsHash = delivery.Delivery.LastVerifiedDeliveryRestrictionsHash;
        target.CustomApiData = delivery.Delivery.CustomApiData;
        // This follows the same rule as Duration but uses the last default terminal duration; for
        // example, 30 becomes a 30-minute TimeSpan and null stays null.
        target.ExpectedDuration = delivery.Delivery.LastDefaultTerminalDeliveryDurationInMinutes == null
          ? null
          : TimeSpan.FromMinutes(delivery.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value);

        target.MovedToDeliveryId = delivery.Delivery.MovedToDeliveryId;
        target.MovedFromDeliveryId = delivery.Delivery.MovedFromDeliveryId;
        target.MovedToTerminalGroupId = delivery.Delivery.MovedToTerminalGroupId;
        target.MovedFromTerminalGroupId = delivery.Delivery.MovedFromTerminalGroupId;
        target.IsAsap = delivery.Delivery.IsAsap;

        target.EstimatedTimeOfArrival = delivery.Delivery.EstimatedTimeOfArrival;

        // Order
        target.FullSum = Services.Orders.GetFullSum(delivery, orderPrices);
        // The full sum is computed from the prices alone, while the result sum also takes the
        // applied discounts and taxes into account, so the two differ whenever discounts or taxes
        // apply.
        target.ResultSum = Services.Orders.GetResultSum(delivery, orderPrices, orderDiscounts, orderTaxes);
        // Discounts lists the discount items stored on the entity, whereas AppliedDiscounts and
        // PaymentDiscounts project the collections passed in by the caller. Each item is projected
        // with the source order as context.
        target.Discounts = delivery.Discounts.Items.Select(item => CreateFrom(item, source)).ToList();
        target.AppliedDiscounts = orderDiscounts.Select(item => CreateFrom(item, source)).ToList();
        target.PaymentDiscounts = orderPaymentDiscounts.Select(item => CreateFrom(item, source)).ToList();
        target.CustomerIds = delivery.CustomerIds;
        target.Guests = delivery.Guests.Select(CreateFrom).ToList();
        // Each item is projected with the same prices, discounts and taxes used for the order sums
        // above, so item figures and order totals come from one calculation input.
        target.Items = delivery.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
        target.RemovedItems = delivery.RemovedOrderItems.Select(CreateFrom).ToList();
        target.Payments = delivery.Payments.Select(item => CreateFrom(item, source)).ToList();
        target.Donations = delivery.Donations.Select(item => CreateFrom(item, source)).ToList();
        target.Status = delivery.Status.ToApiOrderStatus();
        target.OpenTime = delivery.OpenTime;
        target.BillTime = delivery.PrechequeTime;
        // CloseTime stays null while the order has no close information.
        target.CloseTime = delivery.CloseInfo?.CloseTime;
        target.RepeatBillNumber = delivery.RepeatBillNumber;
        target.FiscalChequeNumbers = delivery.FiscalChequeNumbers.ToList();
        // The order counts as fiscalized before payment whenever any fiscal document sign is
        // present, whatever its value.
        target.IsFiscalizedBeforePayment = delivery.FiscalDocumentSign != null;
        target.Number = delivery.Number;
        target.Tables = delivery.Tables.Select(CreateFrom).ToList();
        target.Waiter = CreateFrom(delivery.Waiter);
        // With no close information the cashier overload receives null.
        target.Cashier = CreateFrom(delivery.CloseInfo == null ? null : delivery.CloseInfo.Cashier);
        // Guid.Empty is treated as "not set" and mapped to null; for example, an order without a
        // reserve gets ReserveId = null.
        target.ReserveId = delivery.ReserveId == Guid.Empty ? null : delivery.ReserveId;
        target.EInvoiceOrganizationId = delivery.EInvoiceOrganizationId == Guid.Empty ? null : delivery.EInvoiceOrganizationId;
        target.IsBanquetOrder = delivery.IsBanquetOrder();
        target.IsFastFoodOrder = delivery.IsFastFoodOrder();
        target.ProcessedPaymentsSum = delivery.ProcessedPaymentsSum();
        target.EstimatedGuestsCount = delivery.InitialGuestsAmount;
        target.OrderType = CreateFrom(delivery.OrderType);
        target.OriginName = delivery.OriginName;
        target.PricingTime = delivery.PricingTime;
        target.Combos = delivery.Combos.Select(CreateFrom).ToList();

        target.BraratroCard51Info = CreateFrom(delivery.BraratroCard51Info);
        target.WasPrepaid = delivery.WasPrepaid;
        target.IsTopCookingPriority = delivery.IsTopCookingPriority;
        target.CookingPriority = delivery.CookingPriority;
        target.PriceCategory = CreateFrom(delivery.GetPriceCategory());

        target.TabName = delivery.TabName;
        // For a storno order, the id of the order it reverses is read from the source order info;
        // it is null when that info is absent.
        target.StornedOrderId = delivery.SourceOrderInfo?.OrderId;

        target.LastChangedTerminalId = delivery.LastChangedTerminalId;
        target.ExternalNumber = delivery.ExternalNumber;
        target.ParentOrderId = delivery.ParentOrderId;
        target.GroupOrderId = delivery.GroupOrderInfo?.OrderId;
        target.ChequeAdditionalInfo = delivery.ChequeAdditionalInfo.ConvertToApi();
        target.VatInvoiceParameters = delivery.VatInvoiceParameters.ConvertToApi();
        // A null parameter map stays null. Otherwise a new dictionary is built with the same keys
        // and each value converted to its API form; ToDictionary throws if two keys compare equal.
        target.DetailedVatInvoiceParameters =
          delivery.DetailedVatInvoiceParameters
            ?.ToDictionary(
              pair => pair.Key,
              pair => pair.Value.ConvertToApi());
        // The revision is the entity's local revision counter.
        target.Revision = delivery.LocalRevision;
        return target;
      }
      else
      {
        // This branch fills the same order fields as the delivery branch, without the
        // delivery-specific ones, and it is registered in the cache first for the same reason.
        var target = new Order(source.Id);
        cache.Add(target.Id, target);
        target.FullSum = Services.Orders.GetFullSum(source, orderPrices);
        target.ResultSum = Services.Orders.GetResultSum(source, orderPrices, orderDiscounts, orderTaxes);
        target.Discounts = source.Discounts.Items.Select(item => CreateFrom(item, source)).ToList();
        target.AppliedDiscounts = orderDiscounts.Select(item => CreateFrom(item, source)).ToList();
        target.PaymentDiscounts = orderPaymentDiscounts.Select(item => CreateFrom(item, source)).ToList();
        target.CustomerIds = source.CustomerIds;
        target.Guests = source.Guests.Select(CreateFrom).ToList();
        target.Items = source.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
        target.RemovedItems = source.RemovedOrderItems.Select(CreateFrom).ToList();
        target.Payments = source.Payments.Select(item => CreateFrom(item, source)).ToList();
        target.Donations = source.Donations.Select(item => CreateFrom(item, source)).ToList();
        target.Status = source.Status.ToApiOrderStatus();
        target.OpenTime = source.OpenTime;
        target.BillTime = source.PrechequeTime;
        target.CloseTime = source.CloseInfo?.CloseTime;
        target.RepeatBillNumber = source.RepeatBillNumber;
        target.FiscalChequeNumbers = source.FiscalChequeNumbers.ToList();
        target.IsFiscalizedBeforePayment = source.FiscalDocumentSign != null;
        target.Number = source.Number;
        target.Tables = source.Tables.Select(CreateFrom).ToList();
        target.Waiter = CreateFrom(source.Waiter);
        target.Cashier = CreateFrom(source.CloseInfo == null ? null : source.CloseInfo.Cashier);
        target.ReserveId = source.ReserveId == Guid.Empty ? null : source.ReserveId;
        target.EInvoiceOrganizationId = source.EInvoiceOrganizationId == Guid.Empty ? null : source.EInvoiceOrganizationId;
        target.IsBanquetOrder = source.IsBanquetOrder();
        target.IsFastFoodOrder = source.IsFastFoodOrder();
        target.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
        target.EstimatedGuestsCount = source.InitialGuestsAmount;
        target.OrderType = CreateFrom(source.OrderType);
        target.OriginName = source.OriginName;
        // Only the plain branch reads Comment from the order entity; the delivery branch takes it
        // from the delivery record instead.
        target.Comment = source.Comment;
        target.PricingTime = source.PricingTime;
        target.Combos = source.Combos.Select(CreateFrom).ToList();
        target.BraratroCard51Info = CreateFrom(source.BraratroCard51Info);
        target.WasPrepaid = source.WasPrepaid;
        target.IsTopCookingPriority = source.IsTopCookingPriority;
        target.CookingPriority = source.CookingPriority;
        target.PriceCategory = CreateFrom(source.GetPriceCategory());
        target.TabName = source.TabName;
        target.StornedOrderId = source.SourceOrderInfo?.OrderId;

        target.LastChangedTerminalId = source.LastChangedTerminalId;
        target.ExternalNumber = source.ExternalNumber;
        target.ParentOrderId = source.ParentOrderId;
        target.GroupOrderId = source.GroupOrderInfo?.OrderId;
        target.ChequeAdditionalInfo = source.ChequeAdditionalInfo.ConvertToApi();
        target.VatInvoiceParameters = source.VatInvoiceParameters.ConvertToApi();
        target.DetailedVatInvoiceParameters =
          source.DetailedVatInvoiceParameters
            ?.ToDictionary(
              pair => pair.Key,
              pair => pair.Value.ConvertToApi());
        // As in the delivery branch, the local revision is copied last, just before the filled
        // target is returned.
        target.Revision = source.LocalRevision;
        return target;
      }
    }
  }
}
#pragma warning restore 618 // Using of obsolete
#pragma warning restore CS1591 // Compiling a public method, class, or member that has a missing XML comment
