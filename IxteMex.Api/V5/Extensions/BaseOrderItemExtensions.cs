extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
#pragma warning disable 1591

namespace IxteMex.Api.V5.Extensions
{
	/// <summary>
	/// Helpers that turn CashServer order items into values for the version-5 API.
	/// </summary>
	static class BaseOrderItemExtensions
	{
		/// <summary>
		/// Рассчитывает статус позиции заказа
		/// </summary>
		/// <returns>Статус позиции</returns>
		public static OrderItemStatus CalculateOrderItemStatus(this IRootOrderItem orderItem)
		{
			if (orderItem == null)
			{
				throw new ArgumentNullException("orderItem");
			}

			// The status is derived only from the four timestamps, checked in kitchen order.
			return CalculateOrderItemStatus(
				orderItem.PrintTime, orderItem.GetCookingStartTime(), orderItem.GetCookingFinishTime(), orderItem.GetServeTime());
		}

		/// <summary>
		/// Расчитывает статус кассовой позиции
		/// </summary>
		private static OrderItemStatus CalculateOrderItemStatus(
			DateTime? printTime, DateTime? cookingStartTime, DateTime? cookingFinishTime, DateTime? deliverTime)
		{
			// The first missing timestamp decides the status, so a later time cannot skip an
			// earlier stage. For example, a missing print time gives PrintWaiting even if the
			// deliver time is set.
			if (!printTime.HasValue)
				return OrderItemStatus.PrintWaiting;

			if (!cookingStartTime.HasValue)
				return OrderItemStatus.CookingWaiting;

			if (!cookingFinishTime.HasValue)
				return OrderItemStatus.CookingPlaceTimerStarts;

			if (!deliverTime.HasValue)
				return OrderItemStatus.CookingFinished;

			return OrderItemStatus.Delivered;
		}

		/// <summary>
		/// The item's VAT percent: that of the tax category the price list gives its dish for the order's
		/// type (null without one), as V7's Projector reads a product's; the prices hold no tax category.
		/// </summary>
		public static decimal? CalculateOrderItemTaxPercent(this IDishOrderEntry orderEntry, Brarovo.CashServer.Services.Data.IOrderType orderType, IOrderPrices orderPrices)
		{
			return ServiceFactory.Instance.PriceList.GetTaxCategory(orderEntry.Dish, null, orderType, null)?.VatPercent;
		}

		/// <summary>
		/// Рассчитывает сумму по позиции вместе с суммами записей тарифного расписания почасовой услуги
		/// </summary>
		/// <param name="orderItem">Позиция</param>
		/// <param name="order">Заказ, содержащий позицию</param>
		/// <param name="appliedDiscounts">Скидки заказа, которые распространяются на позицию</param>
		/// <param name="orderPrices">Прайс-лист заказа</param>
		/// <returns>Сумма по отдельной позиции с учетом ее скидок</returns>
		public static decimal CalculateOrderRootItemResultSum(this IRootOrderItem orderItem, IBaseOrder order,
			IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices)
		{
			if (orderItem == null)
			{
				throw new ArgumentNullException("orderItem");
			}

			// The cast assumes every root item is also an IDishOrderEntry; otherwise it throws
			// InvalidCastException.
			var resultSumm = CalculateOrderItemResultSum((IDishOrderEntry)orderItem, order, appliedDiscounts, orderPrices);
			var timePayServiceItem = orderItem as ITimePayServiceOrderItem;
			if (timePayServiceItem != null)
			{
				// For a time-paid service, each rate schedule entry is summed separately with the
				// same discounts and prices. An empty schedule adds 0.
				resultSumm += (from rateEntry in timePayServiceItem.RateScheduleEntries
							  select rateEntry.CalculateOrderItemResultSum(
									 order, appliedDiscounts, orderPrices)).Sum();
			}

			return resultSumm;
		}

		/// <summary>
		/// Возвращает сумму позиции заказа
		/// </summary>
		/// <param name="orderEntry">Позиция заказа</param>
		/// <param name="order">Заказ, содержащий позицию</param>
		/// <param name="appliedDiscounts">Скидки заказа, которые распространяются на позицию</param>
		/// <param name="orderPrices">Прайс-лист заказа</param>
		public static decimal CalculateOrderItemResultSum(this IDishOrderEntry orderEntry, IBaseOrder order,
			IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices)
		{
			if (orderEntry == null)
			{
				throw new ArgumentNullException("orderEntry");
			}

			return ServiceFactory.Instance.Orders.GetOrderEntryResultSum(orderEntry, order, orderPrices, appliedDiscounts, ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, appliedDiscounts));
		}

		/// <summary>
		/// Возвращает количество позиции кухни
		/// </summary>
		public static decimal GetAmount(this ICookingOrderItem cookingItem)
		{
			var theProductOrderItem = cookingItem as IProductOrderItem;
			// Anything that is not a product item is assumed to be compound; other kinds throw
			// InvalidCastException.
			return theProductOrderItem != null ? theProductOrderItem.Amount : CompoundOrderItemExtensions.GetAmount((ICompoundOrderItem)cookingItem);
		}
	}
}
