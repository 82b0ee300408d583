/*
 * Converts cash-server discount entities into their V10 API data objects. An applied discount is
 * projected by first projecting its underlying discount with the same order, then copying its
 * total sum, its per-order-entry sums and its rounding flag. A discount item is built from its
 * type, its selective-application flag and its discount payment item, each through another
 * CreateFrom overload of this class. The order is threaded through both projections so that the
 * nested payment item projection receives it too.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.View;
using IxteMex.Api.Data.Terminals;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V10.Extensions;
using IAddOrderItem = IxteMex.Api.Data.Orders.IAddOrderItem;
using IDish = IxteMex.Api.Data.Orders.IDish;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using ICourse = IxteMex.Api.Data.Orders.ICourse;
using IOrderServiceType = IxteMex.Api.Data.Orders.IOrderServiceType;
using IModifierStateSchema = IxteMex.Api.Data.Orders.IModifierStateSchema;
using IModifierDefinition = IxteMex.Api.Data.Orders.IModifierDefinition;
using Brarovo.Framework.Common;
using Brarovo.Data.Decomposition;
using IModifier = IxteMex.Api.Data.Orders.IModifier;
using JetBrains.Annotations;
using IxteMex.Api.Data.Fiscal;
using IxteMex.Api.V10.Data.Orders;
using Brarovo.Framework.Common.Data;
using IxteMex.Api.Data.View;
using IxteMex.Api.V10.Data.Orders;
using Brarovo.Translit;
using View = IxteMex.Api.Data.View;
using IMenuItem = IxteMex.Api.Data.View.IMenuItem;
using IMenuGroup = IxteMex.Api.Data.View.IMenuGroup;
using Brarovo.CashServer.Services.EntityBuilders.Orders.Items;
using IxteMex.Api.UI;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using IxteMex.Api.V10.Data.Payments;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Data.BankTerminal;
using IOrderSpecification_V4 = IxteMex.Api.Data.Orders.IOrderSpecification_V4;

namespace IxteMex.Api.V10.Data
{
    /// <summary>
    /// Projector class to convert concrete instances if interface entities into its V10 API counterpart. 
    /// </summary>
    internal sealed partial class Projector
    {
        /// <summary>
        /// Incapsulates <see cref="IxteMex.Api.Data.Orders.IDiscountItem"/> creation logic.
        /// </summary>
        /// <param name="source">Source instance.</param>
        /// <param name="order">Source order to include in result data object.</param>
        /// <returns></returns>
        internal IxteMex.Api.Data.Orders.IDiscountItem CreateFrom(
            Brarovo.CashServer.Services.Data.Discounts.IDiscountItem source,
            Brarovo.CashServer.Services.Data.Orders.IBaseOrder order)
        {
            // A null source gives a null result instead of an exception, so the applied-discount
            // projection below can pass source.Discount straight in and get a null Discount back
            // when it is absent.
            if (source == null)
                return null;

            // Every property comes from a call on source. The payment item is fetched with
            // TryGetDiscountPaymentItem and then projected together with the order by a separate
            // CreateFrom overload.
            return new IxteMex.Api.V10.Data.Orders.DiscountItem()
            {
                DiscountType = CreateFrom(source.Type),

                IsSelectivelyApplied = source.IsSelectivelyApplied(),

                DiscountPaymentItem = CreateFrom(
                    source.TryGetDiscountPaymentItem(),
                    order)
            };
        }

        /// <summary>
        /// Incapsulates <see cref="IxteMex.Api.Data.Orders.IAppliedDiscountItem"/> creation logic.
        /// </summary>
        /// <param name="source">Source instance.</param>
        /// <param name="order">Source order to include in result data object.</param>
        /// <returns></returns>
        internal IxteMex.Api.Data.Orders.IAppliedDiscountItem CreateFrom(
            Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem source,
            Brarovo.CashServer.Services.Data.Orders.IBaseOrder order)
        {

            // Null in gives null out, matching the discount item projection above.
            if (source == null)
                return null;

            // Discount goes through the discount item projection above with the same order, so its
            // nested payment item uses the same order as this result. The per-entry sums are taken
            // as returned by GetNonZeroDiscountSumsByOrderEntry.
            return new IxteMex.Api.V10.Data.Orders.AppliedDiscountItem()
            {
                Discount = CreateFrom(
                    source.Discount,
                    order),

                DiscountSum = source.GetDiscountSum(),
                DiscountSumByOrderItemId = source.GetNonZeroDiscountSumsByOrderEntry(),

                IsRounding = source.IsRoundDiscount()
            };
        }
    }
}
