/*
 * Asks a plugin for a custom rounding of an order and turns any exception from the plugin into an
 * empty result. The order is first brought to entity form and projected with its prices and
 * discount changes.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using IxteMex.Api.V8Preview6.Data;
using IOrder = IxteMex.Api.Data.Orders.IOrder;

namespace IxteMex.Api.V8Preview6
{
    partial class OperationServiceInternal
    {
        private Maybe<decimal> CalculateCustomRounding(Func<IOrder, Maybe<decimal>> handler, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> updatedDiscounts, IReadOnlyCollection<IAppliedDiscountItem> deletedDiscounts)
        {
            var projector = new Projector();
            // If the order is neither an entity nor a builder, this cast throws
            // InvalidCastException.
            var baseOrderEntity = order as IBaseOrderEntity ?? ((IBaseOrderBuilder)order).ToBaseOrder();
            var apiOrder = projector.CreateFrom(baseOrderEntity, orderPrices, updatedDiscounts, deletedDiscounts);

            // Only the handler call is guarded. Errors in the projection above reach the caller.
            try
            {
                return handler(apiOrder);
            }
            catch (Exception exception)
            {
                Log.Warn($"Custom rounding handler provided by plugin “{plugin.Name}” thrown an exception for order #{baseOrderEntity.Number} ({baseOrderEntity.Id}): {exception}");
                return Maybe<decimal>.Empty;
            }
        }
    }
}
