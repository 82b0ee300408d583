/*
 * Shows one product piece in the move-dishes view. Its price is its share of the entry's full
 * price, and its modifier rows are rebuilt each time it updates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

namespace IxteMex.Model.MoveDishesToAnotherGuest {
	[DebuggerDisplay("{Id}: {Name}")]
	internal sealed class ProductItem : DishItemBase<ProductDishEntry>, IProductItem {
		private decimal price;

		public override decimal Price => price;

		/// <summary>
		/// Splitting is offered only above 0.001 units.
		/// </summary>
		public override bool CanSplit => Amount > 0.001m;

		public override bool FractionAmountForbidden => Entry.FractionAmountForbidden;

		public ProductItem(ProductDishEntry entry, IDishListItem parent = null, IDishItem splittedFrom = null)
			: base(entry, parent, splittedFrom) { }

		protected override void Update(
			IBaseOrderEntity order,
			IOrderPrices prices,
			IDictionary<IDishOrderEntry, decimal> discounts,
			DateTime now) {
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (prices == null) throw new ArgumentNullException(nameof(prices));
			if (discounts == null) throw new ArgumentNullException(nameof(discounts));

			// Combo parts show 0. Otherwise the entry's full price is prorated by amount: a full
			// price of 300, a total amount of 3 and this item's amount of 1 give 100.
			price = IsComboPart ? 0 : Entry.GetFullPrice(order, prices)*Amount/Entry.TotalAmount;
			// Modifier children are rebuilt on every update from this item's amount and the number
			// of order items linked to the entry.
			SetComponents(Entry.Modifiers.Select(p => new ModifierItem(p, Amount, Entry.Items.Count, this)).ToList());
		}
	}
}
