/*
 * Computes one dish order entry's sum for the loyalty card flow, either as its cost with all taxes
 * or as its pre-tax cost minus applied discounts other than BraratroCard51 ones. The two public
 * wrappers pick the mode by fixing the withVat flag passed to GetItemSum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Taxes;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services.BraratroCard51
{
	/// <summary>
	/// Конвертер позиции заказа для карты лояльности
	/// </summary>
	internal static class BraratroCard51OrderItemConverter
	{
		/// <summary>
		/// withVat defaults to false, so callers get the pre-tax discounted sum unless they ask for
		/// the taxed one.
		/// </summary>
		public static decimal GetItemSum(IDishOrderEntry orderEntry,
										 IOrderPrices orderPrices,
										 IOrderTaxes orderTaxes,
										 IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
										 IBaseOrder order,
										 bool withVat = false)
		{
			if (orderEntry == null)
				throw new ArgumentNullException(nameof(orderEntry));
			if (orderPrices == null)
				throw new ArgumentNullException(nameof(orderPrices));
			if (appliedDiscounts == null)
				throw new ArgumentNullException(nameof(appliedDiscounts));
			decimal result;
			if (withVat)
			{
				// The taxed result is read directly from CostWithAllTaxes, so appliedDiscounts is
				// not filtered or subtracted in this branch.
				var discountPrices = orderTaxes[orderEntry];
				result = discountPrices.CostWithAllTaxes;
			}
			else
			{
				var discountPrices = orderPrices[orderEntry];
				// Card discounts are excluded so they are not subtracted: a cost of 500 with a 50
				// other discount and a 30 card discount gives 450.
				var discounts = appliedDiscounts.Where(d => !d.Discount.Type.IsBraratroCard51());
				result = discountPrices.Cost - discounts.GetDiscountSumFor(orderEntry);
			}
			return result;
		}

		/// <summary>
		/// Вычисляем сумму позиции заказа со скидками, но не учитывая Braratro.Card5.1 скидки
		/// </summary>
		public static decimal GetItemSumAfterDiscount(IDishOrderEntry orderEntry,
													  IOrderPrices orderPrices,
													  IOrderTaxes orderTaxes,
													  IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
													  IBaseOrder order) =>
			GetItemSum(orderEntry, orderPrices, orderTaxes, appliedDiscounts, order);

		/// <summary>
		/// Вычисляем сумму позиции заказа со скидками и налогами, но не учитывая Braratro.Card5.1 скидки
		/// </summary>
		public static decimal GetItemSumAfterAllDiscount(IDishOrderEntry orderEntry,
														 IOrderPrices orderPrices,
														 IOrderTaxes orderTaxes,
														 IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
														 IBaseOrder order) =>
			GetItemSum(orderEntry, orderPrices, orderTaxes, appliedDiscounts, order, true);
	}
}
