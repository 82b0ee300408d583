/*
 * Holds the editable state of a kitchen product item together with its list of modifier builders,
 * and converts it to an immutable IKitchenOrderProductItem. Dish and CanChangeCookedDishAmount are
 * fixed once the object is constructed. The other properties declared here call Invalidate on a
 * real change, which drops the cached item and forwards to Parent. Converting also converts each
 * modifier builder, and any modifier whose cache is still valid returns its own cached item.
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
	public sealed class KitchenOrderProductItemBuilder : KitchenOrderCookingItemBuilder
	{
		private readonly IProduct dish;

		public IProduct Dish
		{
			get { return dish; }
		}

		private readonly bool canChangeCookedDishAmount;

		public bool CanChangeCookedDishAmount
		{
			get { return canChangeCookedDishAmount; }
		}

		private Guid itemSaleEventId;

		public Guid ItemSaleEventId
		{
			get { return itemSaleEventId; }
			set
			{
				if (itemSaleEventId == value) {
					return;
				}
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
				if (itemCookingEventId == value) {
					return;
				}
				itemCookingEventId = value;
				Invalidate();
			}
		}

		private bool cookedDishAmountChanged;

		public bool CookedDishAmountChanged
		{
			get { return cookedDishAmountChanged; }
			set
			{
				if (cookedDishAmountChanged == value) {
					return;
				}
				cookedDishAmountChanged = value;
				Invalidate();
			}
		}

		private decimal amount;

		public decimal Amount
		{
			get { return amount; }
			set
			{
				// Decimal equality ignores scale, so changing 2.0 to 2.00 keeps the cached item,
				// and that item still holds 2.0.
				if (amount == value) {
					return;
				}
				amount = value;
				Invalidate();
			}
		}

		private readonly IList<KitchenOrderModifierItemBuilder> modifiers;

		public IList<KitchenOrderModifierItemBuilder> Modifiers
		{
			get { return modifiers; }
		}

		public KitchenOrderProductItemBuilder(
			Guid id,
			Guid baseOrderItemId,
			IRestaurantSection kitchen,
			ICookingPlaceType cookingPlaceType,
			IProduct dish,
			bool canChangeCookedDishAmount)
			: base(id, baseOrderItemId, kitchen, cookingPlaceType)
		{
			if (dish == null) {
				throw new ArgumentNullException("dish");
			}
			this.dish = dish;
			this.canChangeCookedDishAmount = canChangeCookedDishAmount;
			// The id-based constructor starts with an empty modifier list. The copy constructor
			// fills the list with one builder per source modifier.
			modifiers = new NotifyChangesList<KitchenOrderModifierItemBuilder>(this, false);
		}

		private IKitchenOrderProductItem kitchenOrderProductItem;

		public KitchenOrderProductItemBuilder(IKitchenOrderProductItem kitchenOrderProductItem)
			: base(kitchenOrderProductItem)
		{
			if (kitchenOrderProductItem == null) {
				throw new ArgumentNullException("kitchenOrderProductItem");
			}
			// Only a source that is not itself a builder is kept as the cached result. Such a
			// source is returned as-is until something calls Invalidate.
			if (!(kitchenOrderProductItem is IEntityBuilder)) {
				this.kitchenOrderProductItem = kitchenOrderProductItem;
			}
			// Fields are set directly because the setters' Invalidate would clear the cache that
			// was just stored.
			dish = kitchenOrderProductItem.Dish;
			itemSaleEventId = kitchenOrderProductItem.ItemSaleEventId;
			itemCookingEventId = kitchenOrderProductItem.ItemCookingEventId;
			canChangeCookedDishAmount = kitchenOrderProductItem.CanChangeCookedDishAmount;
			cookedDishAmountChanged = kitchenOrderProductItem.CookedDishAmountChanged;
			amount = kitchenOrderProductItem.Amount;
			// Each source modifier is wrapped in its own KitchenOrderModifierItemBuilder, which in
			// turn caches that modifier when it is immutable.
			modifiers = new NotifyChangesList<KitchenOrderModifierItemBuilder>(
				this,
				kitchenOrderProductItem.Modifiers.Select(i => new KitchenOrderModifierItemBuilder(i)),
				false);
		}

		public override void Invalidate()
		{
			kitchenOrderProductItem = null;
			if (Parent != null) {
				Parent.Invalidate();
			}
		}

		public IKitchenOrderProductItem ToKitchenOrderProductItem()
		{
			// The item is rebuilt only after Invalidate has cleared the field. Otherwise the same
			// instance is returned, which may be the original source object from the copy
			// constructor.
			return kitchenOrderProductItem ?? (kitchenOrderProductItem = new KitchenOrderProductItem(
				Id,
				BaseOrderItemId,
				Kitchen,
				CookingPlaceType,
				DeleteTime,
				CookingTime,
				ProcessingStatus,
				Processing1BeginTime,
				Processing2BeginTime,
				Processing3BeginTime,
				Processing4BeginTime,
				ProcessingCompletedTime,
				ServeTime,
				EstimatedCookingBeginTime,
				ExternalData,
				Revision,
				Course,
				ComboInfo,
				FastCode,
				PrintTime,
				ServeGroupNumber,
				OrderRank,
				GuestName,
				CookingCompleteTimeByCourse,
				IsCookingStarted,
				Comment,
				ProductSize,
				ZeroAmountModifiersData,
				ServiceCheques,
				EarlyProcessingAmounts,
				CookingStartedByWaiterStartAnimation,
				Modifiers.Select(i => i.ToKitchenOrderModifierItem()),
				Dish,
				ItemSaleEventId,
				ItemCookingEventId,
				CanChangeCookedDishAmount,
				CookedDishAmountChanged,
				Amount));
		}

		/// <summary>
		/// Sealed, so code working with the cooking-item base type always gets this product item
		/// and its cache.
		/// </summary>
		public sealed override IKitchenOrderCookingItem ToKitchenOrderCookingItem()
		{
			return ToKitchenOrderProductItem();
		}
	}
}
