/*
 * Derives API-facing values for order items: a status taken from the item's kitchen timestamps,
 * the result sum of an order line, and the signed amount of a cooking item. Status is read from
 * the print, cooking-start, cooking-finish and serve times. The sum is delegated to the orders
 * service, and the rate schedule entries of time-pay service items are added on top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Orders;
using Brarovo.CashServer.Services.Data.Kitchen;
using OrderItemStatus = IxteMex.Api.Data.Orders.OrderItemStatus;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

namespace IxteMex.Api.V10.Extensions
{
	/// <summary>
	/// Методы расширения элементов заказа
	/// </summary>
	internal static class BaseOrderItemExtensions
	{
		/// <summary>
		/// Получение статуса корневого элемента заказа
		/// </summary>
		public static OrderItemStatus CalculateOrderItemStatus(this IRootOrderItem orderItem)
		{
			if (orderItem == null)
				throw new ArgumentNullException("orderItem");

			return CalculateOrderItemStatus(orderItem.PrintTime, IxteMex.Api.Extensions.BaseOrderItemExtensions.GetCookingStartTime(orderItem),
											IxteMex.Api.Extensions.BaseOrderItemExtensions.GetCookingFinishTime(orderItem), IxteMex.Api.Extensions.BaseOrderItemExtensions.GetServeTime(orderItem));
		}

		/// <summary>
		/// The first missing timestamp decides the status, checked in lifecycle order. For example,
		/// an item with print and cooking-start times but no finish time is Cooking, whatever its
		/// serve time.
		/// </summary>
		private static OrderItemStatus CalculateOrderItemStatus(DateTime? printTime, DateTime? cookingStartTime,
																DateTime? cookingFinishTime, DateTime? serveTime)
		{
			if (printTime == null)
				return OrderItemStatus.Added;
			if (cookingStartTime == null)
				return OrderItemStatus.Printed;
			if (cookingFinishTime == null)
				return OrderItemStatus.Cooking;
			if (serveTime == null)
				return OrderItemStatus.Cooked;
			return OrderItemStatus.Served;
		}

		/// <summary>
		/// Стоимость строки заказа (вместе с дочерними элементами и скидками) 
		/// </summary>
		public static decimal CalculateOrderRootItemResultSum(this IRootOrderItem orderItem, IBaseOrder order, IOrderPrices orderPrices,
			IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes)
		{
			if (orderItem == null)
				throw new ArgumentNullException("orderItem");

			// The root item is summed through its IDishOrderEntry view; this cast throws
			// InvalidCastException if the item does not implement that interface.
			var result = ((IDishOrderEntry)orderItem).CalculateOrderItemResultSum(order, orderPrices, appliedDiscounts, orderTaxes);
			
			ITimePayServiceOrderItem timePayServiceOrderItem = orderItem as ITimePayServiceOrderItem;
			if(timePayServiceOrderItem != null)
			{
				// For a time-pay service item, each rate schedule entry is summed with the same
				// order, prices, discounts and taxes and added to the base line sum.
				result += timePayServiceOrderItem.RateScheduleEntries.Sum(ch => ch.CalculateOrderItemResultSum(order, orderPrices, appliedDiscounts, orderTaxes));
			}
			return result;
		}

		/// <summary>
		/// Полная стоимость строки без суммы всех ее скидок
		/// </summary>
		public static decimal CalculateOrderItemResultSum(this IDishOrderEntry orderEntry, IBaseOrder order, IOrderPrices orderPrices,
			IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes)
		{
			if (orderEntry == null)
				throw new ArgumentNullException("orderEntry");

			// The whole calculation comes from the orders service of the global service factory;
			// this method adds only the null check.
			return ServiceFactory.Instance.Orders.GetOrderEntryResultSum(orderEntry, order, orderPrices, appliedDiscounts, orderTaxes);
		}

		/// <summary>
		/// Количество/вес блюда/товара в позиции со знаком: для скидки со знаком минус, для надбавки со знаком плюс.
		/// </summary>
		public static decimal GetAmount(this ICookingOrderItem cookingItem)
		{
			IProductOrderItem productOrderItem = cookingItem as IProductOrderItem;
			// Product items report their own Amount. Any other cooking item is cast to a compound
			// item, so a type that is neither throws InvalidCastException.
			return productOrderItem == null 
				? CompoundOrderItemExtensions.GetAmount((ICompoundOrderItem)cookingItem) 
				: productOrderItem.Amount;
		}
	}
}
