/*
 * Holds the editable state of one component of a compound kitchen item and turns it into an
 * IKitchenCompoundItemComponent on demand. Every property setter that changes a value calls
 * Invalidate. Invalidate drops the cached component and passes the invalidation up to Parent, so
 * the next ToKitchenCompoundItemComponent call builds a new object. The second constructor copies
 * an existing component and wraps each of its modifiers in a KitchenOrderModifierItemBuilder. It
 * can also keep the source itself as the cached result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.EntityBuilders;

namespace Brarovo.CashServer.EntityBuilders.Kitchen
{
	public sealed class KitchenCompoundItemComponentBuilder : IEntityBuilder
	{
		private readonly Guid id;
		public Guid Id
		{
			get { return id; }
		}

		private IProduct dish;
		public IProduct Dish
		{
			get { return dish; }
			set
			{
				// Returning early on an equal value keeps the cached component and avoids
				// invalidating Parent when nothing actually changed; the other setters follow the
				// same pattern.
				if (dish == value)
					return;
				dish = value;
				Invalidate();
			}
		}

		private decimal amount;
		public decimal Amount
		{
			get { return amount; }
			set
			{
				if (amount == value)
					return;
				amount = value;
				Invalidate();
			}
		}

		private Guid itemSaleEventId;
		public Guid ItemSaleEventId
		{
			get { return itemSaleEventId; }
			set
			{
				if (itemSaleEventId == value)
					return;
				itemSaleEventId = value;
				Invalidate();
			}
		}

		private Guid itemCookingEventId;
		public Guid ItemCookingEventId
		{
			get { return itemCookingEventId; }
			set
			{
				if (itemCookingEventId == value)
					return;
				itemCookingEventId = value;
				Invalidate();
			}
		}

		private readonly IList<KitchenOrderModifierItemBuilder> modifiers;
		public IList<KitchenOrderModifierItemBuilder> Modifiers
		{
			get { return modifiers; }
		}

		private readonly IList<IZeroAmountModifierData> zeroAmountModifiersData;
		public IList<IZeroAmountModifierData> ZeroAmountModifiersData
		{
			get { return zeroAmountModifiersData; }
		}

		/// <summary>
		/// Cached build result. While it is null, the next ToKitchenCompoundItemComponent call must
		/// construct a new component.
		/// </summary>
		private IKitchenCompoundItemComponent kitchenCompoundItemComponent;
		public KitchenCompoundItemComponentBuilder(Guid id)
		{
			this.id = id;
			modifiers = new NotifyChangesList<KitchenOrderModifierItemBuilder>(this, raiseParentInvalidated: false);
			zeroAmountModifiersData = new NotifyChangesList<IZeroAmountModifierData>(this, raiseParentInvalidated: false);
		}

		public KitchenCompoundItemComponentBuilder(IKitchenCompoundItemComponent kitchenCompoundItemComponent)
		{
			if (kitchenCompoundItemComponent == null)
				throw new ArgumentNullException(nameof(kitchenCompoundItemComponent));

			// A source that is itself a builder is not kept as the cache, so the first conversion
			// builds a new component instead of handing back the builder object.
			if (!(kitchenCompoundItemComponent is IEntityBuilder))
				this.kitchenCompoundItemComponent = kitchenCompoundItemComponent;

			// Fields are assigned directly, not through the properties, so Invalidate does not run
			// and clear the cache that may have just been stored above.
			id = kitchenCompoundItemComponent.Id;
			dish = kitchenCompoundItemComponent.Dish;
			amount = kitchenCompoundItemComponent.Amount;
			itemSaleEventId = kitchenCompoundItemComponent.ItemSaleEventId;
			itemCookingEventId = kitchenCompoundItemComponent.ItemCookingEventId;
			zeroAmountModifiersData = new NotifyChangesList<IZeroAmountModifierData>(this, kitchenCompoundItemComponent.ZeroAmountModifiersData, raiseParentInvalidated: false);

			modifiers = new NotifyChangesList<KitchenOrderModifierItemBuilder>(this,
				kitchenCompoundItemComponent.Modifiers.Select(i => new KitchenOrderModifierItemBuilder(i)), raiseParentInvalidated: false);
		}

		public IEntityBuilder Parent { get; set; }
		public void Invalidate()
		{
			kitchenCompoundItemComponent = null;
			if (Parent != null)
				Parent.Invalidate();
		}

		public IKitchenCompoundItemComponent ToKitchenCompoundItemComponent()
		{
			// Builds only when the cache is empty. Modifiers go through each modifier builder's
			// ToKitchenOrderModifierItem, while ZeroAmountModifiersData is passed as this
			// builder's own list object.
			return kitchenCompoundItemComponent ??
				(kitchenCompoundItemComponent =
					new KitchenCompoundItemComponent(Id, Dish, Amount, Modifiers.Select(i => i.ToKitchenOrderModifierItem()),
						ZeroAmountModifiersData, ItemSaleEventId, ItemCookingEventId));
		}
	}
}
