/*
 * Builds the move-dishes snapshot of one product order line: its display name, the per-unit price
 * and discount handed to the base, its priced modifiers and its flags. CanLink decides which
 * entries may merge with this one. GetFullPrice sums the current cost of every order item linked
 * to the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.MoveDishesToAnotherGuest {
	internal sealed class ProductDishEntry : DishEntryBase {
		private readonly bool isOpenPrice;

		public override string Name { get; }

		public bool FractionAmountForbidden { get; }

		public IReadOnlyCollection<ModifierEntry> Modifiers { get; }

		public override bool HasDiscounts { get; }

		/// <summary>
		/// The base gets the unit price and the line's discount spread per unit, so a discount of
		/// 30 on amount 3 gives 10. An item missing from discounts counts as 0.
		/// </summary>
		public ProductDishEntry(IProductOrderItem item, IOrderPrices prices, IDictionary<IDishOrderEntry, decimal> discounts)
			: base(item.Dish.Id, prices[item].Price, discounts.GetOrDefault(item, 0) / item.GetAmount(), item.GuestId, 0) {
			if (item == null) throw new ArgumentNullException(nameof(item));
			if (prices == null) throw new ArgumentNullException(nameof(prices));
			if (discounts == null) throw new ArgumentNullException(nameof(discounts));

			var size = item.TryGetOrderItemSize();
			// Items with a size show both the product name and the size name through the localized
			// format.
			Name = size != null
				       ? string.Format(OrderScreenLocalResources.ProductNameWithSizeFormat, item.GetLocalizedName(), size.Name)
				       : item.GetLocalizedName();
			FractionAmountForbidden = item.Dish.FractionAmountForbidden(ModelFactoryBase.Instance.ActiveSession.CurrentUser);
			isOpenPrice = item.CanSetOpenPrice;
			// True whenever the item is a key in discounts, even if its value is 0.
			HasDiscounts = discounts.ContainsKey(item);
			var itemAmount = item.GetAmount();
			// Only modifiers with non-zero cost are kept, sorted by Rank. CanLink's sequence
			// comparison depends on this order.
			Modifiers = item.ChoiceBindingEntries.Where(p => prices[p].Cost != 0)
			                .OrderBy(p => p.Rank)
			                .Select(p => new ModifierEntry(p, itemAmount, prices[p], discounts.GetOrDefault(item, 0)))
			                .ToList();
			Link(item);
		}

		public override bool CanLink(DishEntryBase other) {
			var product = other as ProductDishEntry;
			if (product == null) return false;

			// Entries merge only if both are products, pass the base check, share the open-price
			// flag and have equal modifier lists in the same order.
			return base.CanLink(other) && isOpenPrice == product.isOpenPrice && Modifiers.SequenceEqual(product.Modifiers);
		}

		public override IDishItem CreateModel(IDishListItem parent, IDishItem splittedFrom = null) => new ProductItem(this, parent, splittedFrom);

		public decimal GetFullPrice(IBaseOrder order, IOrderPrices prices) {
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (prices == null) throw new ArgumentNullException(nameof(prices));

			// Each linked id is looked up in the order. First throws if an id is missing, and
			// every match must be a product item or the cast fails.
			return Items.Select(p => order.Items.First(i => i.Id == p))
			            .Cast<IProductOrderItem>()
			            .Sum(p => prices[p].Cost);
		}
	}
}
