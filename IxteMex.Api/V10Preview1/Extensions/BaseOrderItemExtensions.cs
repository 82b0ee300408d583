extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	static class BaseOrderItemExtensions
	{
		/// <summary>
		/// Вычисляет статус позиции заказа <see cref="OrderItemStatus"/>
		/// </summary>
		/// <param name="orderItem">Позиция заказа</param>
		/// <returns>Статус позиции заказа<see cref="OrderItemStatus"/></returns>
		public static OrderItemStatus CalculateOrderItemStatus(this IRootOrderItem orderItem)
		{
			// Fails fast here rather than inside the timestamp lookups.
			if (orderItem == null)
				throw new ArgumentNullException(nameof(orderItem));

			// Cooking and serve times come from extension methods, while print time is read
			// directly from the item.
			return CalculateOrderItemStatus(
				orderItem.PrintTime,
				orderItem.GetCookingStartTime(),
				orderItem.GetCookingFinishTime(),
				orderItem.GetServeTime());
		}

		/// <summary>
		/// Вычисляет статус элемента заказа <see cref="OrderItemStatus"/>
		/// </summary>
		/// <param name="printTime">Время печати</param>
		/// <param name="cookingStartTime">Время начала приготовления</param>
		/// <param name="cookingFinishTime">Время окончания приготовления</param>
		/// <param name="serveTime">Время выдачи</param>
		/// <returns>Статус позиции заказа <see cref="OrderItemStatus"/></returns>
		static OrderItemStatus CalculateOrderItemStatus(DateTime? printTime, DateTime? cookingStartTime, DateTime? cookingFinishTime, DateTime? serveTime)
		{
			// The checks run in lifecycle order, so the first missing timestamp decides the
			// status; an item with a serve time but no print time still reports Added.
			if (!printTime.HasValue)
				return OrderItemStatus.Added;

			if (!cookingStartTime.HasValue)
				return OrderItemStatus.Printed;

			if (!cookingFinishTime.HasValue)
				return OrderItemStatus.Cooking;

			if (!serveTime.HasValue)
				return OrderItemStatus.Cooked;

			return OrderItemStatus.Served;
		}

		/// <summary>
		/// Получает сумму корневого элемента заказа с учетом всех примененных к заказу скидок, включая скидки, примененные к
		/// дочерним элементам
		/// </summary>
		public static decimal CalculateOrderRootItemResultSum(this IRootOrderItem orderItem, IBaseOrder order,
			IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes)
		{
			if (orderItem == null)
				throw new ArgumentNullException(nameof(orderItem));

			// The cast selects the IDishOrderEntry overload, so the root item's own sum goes
			// through the shared order service like any other entry.
			var totalSum = ((IDishOrderEntry)orderItem).CalculateOrderItemResultSum(order, orderPrices, appliedDiscounts, orderTaxes);
			// Time-paid service items carry rate schedule entries that are priced as separate
			// entries; their sums are added on top of the item's own sum.
			if (orderItem is ITimePayServiceOrderItem timePayServiceOrderItem)
			{
				// An item with no rate schedule entries adds zero, because Sum over an empty
				// sequence is 0.
				totalSum += timePayServiceOrderItem.RateScheduleEntries.Sum(
					ch => ch.CalculateOrderItemResultSum(order, orderPrices, appliedDiscounts, orderTaxes));
			}
			return totalSum;
		}

		/// <summary>
		/// Определяет сумму позиции от <paramref name="orderEntry"/>с учётом оплат и скидок.
		/// </summary>
		/// <param name="orderPrices">Расчётные по отдельности позиции и общие скидки, а также прочие специфичные для целевой системы доплаты</param>
		/// <param name="appliedDiscounts">Список примененных скидок</param>
		/// <exception cref="ArgumentNullException">Если <paramref name="orderEntry"/> равен <c>null</c></exception>
		public static decimal CalculateOrderItemResultSum(this IDishOrderEntry orderEntry, IBaseOrder order,
			IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes)
		{
			if (orderEntry == null)
				throw new ArgumentNullException(nameof(orderEntry));
			// Discounts, taxes and surcharges are applied by the order service; this method only
			// guards against null and delegates.
			return ServiceFactory.Instance.Orders.GetOrderEntryResultSum(orderEntry, order, orderPrices, appliedDiscounts, orderTaxes);
		}

		public static decimal GetAmount(this ICookingOrderItem cookingItem)
		{
			// Anything that is not a product item is cast to a compound item, so any other cooking
			// item type throws InvalidCastException.
			return cookingItem is IProductOrderItem standardCookingItem
				? standardCookingItem.Amount
				: CompoundOrderItemExtensions.GetAmount((ICompoundOrderItem) cookingItem);
		}
	}
}
