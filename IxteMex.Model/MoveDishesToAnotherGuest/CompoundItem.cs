/*
 * Presents a CompoundDishEntry as a list item whose child rows are rebuilt on each Update from the
 * entry's modifiers and components at the current Amount. When the dish has no secondary
 * component, this row carries the primary component's price itself. Otherwise its own price is 0
 * and the component rows are listed as children.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

namespace IxteMex.Model.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Комбинированное блюдо
	/// </summary>
    [DebuggerDisplay("{Id}: {Name}")]
	internal sealed class CompoundItem : DishItemBase<CompoundDishEntry>, ICompoundItem
	{
		private decimal price;

		public override decimal Price => price;
		/// <summary>
		/// Splitting also needs more than 0.001 left, so a tiny remainder cannot be split further.
		/// </summary>
		public override bool CanSplit => Entry.CanSplit && Amount > 0.001m;
		public override bool FractionAmountForbidden => false;
		public bool IsFullCompoundItem { get; }

		public CompoundItem(CompoundDishEntry entry, IDishListItem parent = null, IDishItem splittedFrom = null)
			: base(entry, parent, splittedFrom)
		{
            IsFullCompoundItem = Entry.SecondaryItem == null;
		}

		protected override void Update(IBaseOrderEntity order, IOrderPrices prices, IDictionary<IDishOrderEntry, decimal> discounts, DateTime now)
		{
            if (order == null)
                throw new ArgumentNullException(nameof(order));
			if (prices == null)
				throw new ArgumentNullException(nameof(prices));
			if (discounts == null)
				throw new ArgumentNullException(nameof(discounts));

			var components = new List<IDishListItem>();

            var modifiers = Entry.Modifiers.Select(p => new ModifierItem(p, Amount, Entry.Items.Count, this)).ToList();
			components.AddRange(modifiers);

			var primaryItem = new CompoundComponentItem(Entry.PrimaryItem, prices, Amount, this);
			// The price stays 0 until the first Update. A full dish shows the primary price on
			// this row and lists only the primary's sub-components, so the primary row itself is
			// left out of the children.
			price = IsFullCompoundItem ? primaryItem.Price : 0;
			if (!IsFullCompoundItem)
				components.Add(primaryItem);
			components.AddRange(primaryItem.Components);

			if (Entry.SecondaryItem != null)
			{
				var secondaryItem = new CompoundComponentItem(Entry.SecondaryItem, prices, Amount, this);
				components.Add(secondaryItem);
				components.AddRange(secondaryItem.Components);
			}

			SetComponents(components);
        }
	}
}
