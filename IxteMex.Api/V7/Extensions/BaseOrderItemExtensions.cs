/*
 * Converts cash-server order items into API values: a status taken from which timestamps are set,
 * a result sum, an amount and a course. The public status method checks for null and passes four
 * timestamps to a private cascade. The root-item sum takes the dish entry's own sum from the cash
 * server's order service. When the item is a time-paid service item, it adds the sums of that
 * item's rate schedule entries. Amount and course are read from cooking items, and each has a
 * fallback.
 */
extern alias IxteMexApiV7;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

namespace IxteMex.Api.V7.Extensions
{
	internal static class BaseOrderItemExtensions
	{
		public static OrderItemStatus CalculateOrderItemStatus(this IRootOrderItem orderItem)
		{
			if (orderItem == null)
			{
				throw new ArgumentNullException("orderItem");
			}
			return CalculateOrderItemStatus(orderItem.PrintTime, orderItem.GetCookingStartTime(), orderItem.GetCookingFinishTime(), orderItem.GetServeTime());
		}

		/// <summary>
		/// Timestamps are checked in the order print, cooking start, cooking finish, serve, and the
		/// first one missing decides the status. For example, printed and started but not finished
		/// gives IN_PROGRESS even if a serve time is set, so a later timestamp never moves the
		/// status past a missing earlier one.
		/// </summary>
		private static OrderItemStatus CalculateOrderItemStatus(DateTime? printTime, DateTime? cookingStartTime, DateTime? cookingFinishTime, DateTime? serveTime)
		{
			if (!printTime.HasValue)
			{
				return OrderItemStatus.NEW;
			}
			if (!cookingStartTime.HasValue)
			{
				return OrderItemStatus.PRINTED;
			}
			if (!cookingFinishTime.HasValue)
			{
				return OrderItemStatus.IN_PROGRESS;
			}
			if (!serveTime.HasValue)
			{
				return OrderItemStatus.READY;
			}
			return OrderItemStatus.SERVED;
		}

		public static decimal CalculateOrderRootItemResultSum(this IRootOrderItem orderItem, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes)
		{
			if (orderItem == null)
			{
				throw new ArgumentNullException("orderItem");
			}
			// The explicit cast selects the dish-entry overload below, and an item that is not an
			// IDishOrderEntry throws InvalidCastException.
			decimal resultSum = ((IDishOrderEntry)orderItem).CalculateOrderItemResultSum(order, orderPrices, appliedDiscounts, orderTaxes);
			ITimePayServiceOrderItem timePayServiceOrderItem = orderItem as ITimePayServiceOrderItem;
			if (timePayServiceOrderItem != null)
			{
				// Each rate schedule entry is summed with the same order, prices, discounts and
				// taxes, and the total is added on top of the item's own sum.
				resultSum += timePayServiceOrderItem.RateScheduleEntries.Sum((IRateScheduleEntry ch) => ch.CalculateOrderItemResultSum(order, orderPrices, appliedDiscounts, orderTaxes));
			}
			return resultSum;
		}

		public static decimal CalculateOrderItemResultSum(this IDishOrderEntry orderEntry, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes)
		{
			if (orderEntry == null)
			{
				throw new ArgumentNullException("orderEntry");
			}
			// The sum is computed entirely by the order service of the shared ServiceFactory
			// instance.
			return Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.GetOrderEntryResultSum(orderEntry, order, orderPrices, appliedDiscounts, orderTaxes);
		}

		public static decimal GetAmount(this ICookingOrderItem cookingItem)
		{
			IProductOrderItem productOrderItem = cookingItem as IProductOrderItem;
			if (productOrderItem == null)
			{
				// Any cooking item that is not a product item is cast to ICompoundOrderItem, and a
				// type that is neither throws InvalidCastException.
				return CompoundOrderItemExtensions.GetAmount((ICompoundOrderItem)cookingItem);
			}
			return productOrderItem.Amount;
		}

		public static OrderItemCourse GetCourse(this ICookingOrderItem cookingOrderItem)
		{
			if (cookingOrderItem == null)
			{
				throw new ArgumentNullException("cookingOrderItem");
			}
			// A numeric course not defined in OrderItemCourse becomes UNKNOWN instead of being
			// cast to an undefined enum value.
			if (Enum.IsDefined(typeof(OrderItemCourse), cookingOrderItem.Course))
			{
				return (OrderItemCourse)cookingOrderItem.Course;
			}
			return OrderItemCourse.UNKNOWN;
		}
	}
}
