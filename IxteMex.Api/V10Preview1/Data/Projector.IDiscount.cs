/*
 * Maps server-side discount and local-tax records into the plugin-facing V10 order models. The
 * CreateFrom overloads chain together: an applied discount projects its discount item, which in
 * turn projects its type and optional payment item through other overloads, passing the same order
 * along. Each overload shown returns null for a null source instead of building an empty object.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;

    using CashServiceDiscounts = Brarovo.CashServer.Services.Data.Discounts;

    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using IxteMex.Api.V10Preview1.Extensions;
    using V10Orders = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
    internal sealed partial class Projector
    {
        /// <summary>
        /// Projects a server local-tax record into the plugin-facing model; a null source yields
        /// null rather than an empty object.
        /// </summary>
        internal V10Orders.ILocalTaxInfo CreateFrom(Brarovo.CashServer.Services.Data.ILocalTaxInfo source)
        {
            if (source == null) return null;

            // A missing Sum becomes 0, but a missing VatSum stays null; LocalTax itself is read
            // without a null check.
            return new Orders.LocalTaxInfo
            {
                Name = source.LocalTax.Name,
                IsIncludedInPrice = source.LocalTax.IncludedInPrice,
                Sum = source.Sum?.Total ?? 0M,
                Percent = source.Percent,
                VatSum = source.VatSum?.Total,
                VatPercent = source.VatPercent
            };
        }


        /// <summary>
        /// Projects a discount item, handing the order on to the payment-item overload.
        /// </summary>
        internal V10Orders.IDiscountItem CreateFrom(CashServiceDiscounts.IDiscountItem source, IBaseOrder order)
        {
            if (source == null) return null;

            // The payment item may be absent; passing it on lets its own overload map a missing
            // item to null.
            var discountPaymentItem = source.TryGetDiscountPaymentItem();

            return new Orders.DiscountItem
            {
                DiscountType = CreateFrom(source.Type),
                IsSelectivelyApplied = source.IsSelectivelyApplied(),
                DiscountPaymentItem = CreateFrom(discountPaymentItem, order)
            };
        }
        /// <summary>
        /// Projects an applied discount; its Discount goes through the discount-item overload above
        /// with the same order.
        /// </summary>
        internal V10Orders.IAppliedDiscountItem CreateFrom(CashServiceDiscounts.IAppliedDiscountItem source, IBaseOrder order)
        {
            if (source == null) return null;

            // The sums and the rounding flag come from service extensions, so the server's own
            // calculation rules carry over unchanged into the plugin model.
            return new Orders.AppliedDiscountItem
            {
                Discount = CreateFrom(source.Discount, order),
                DiscountSum = source.GetDiscountSum(),
                DiscountSumByOrderItemId = source.GetNonZeroDiscountSumsByOrderEntry (),
                IsRounding = source.IsRoundDiscount()
            };
        }
    }
}
