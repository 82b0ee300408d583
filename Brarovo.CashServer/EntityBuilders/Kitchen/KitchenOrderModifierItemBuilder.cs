/*
 * Holds the editable state of a kitchen modifier item and converts it to an immutable
 * IKitchenOrderModifierItem, caching the result. IsSeparate, OrderRank and Dish are fixed at
 * construction. Every other property declared here has a setter that does nothing when the value
 * is unchanged and otherwise calls Invalidate. Invalidate drops the cache and forwards to Parent
 * when one is set, so a change to a modifier also clears the cached item of the builder that owns
 * it.
 */
using System;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;

namespace Brarovo.CashServer.EntityBuilders.Kitchen
{
	public sealed class KitchenOrderModifierItemBuilder : KitchenOrderItemBuilder
	{
		private readonly bool isSeparate;

		public bool IsSeparate
		{
			get { return isSeparate; }
		}

		/// <summary>
		/// Read-only after construction. The id-based constructor rejects null, but the copy
		/// constructor takes whatever the source holds.
		/// </summary>
		private readonly CompoundOrderRank orderRank;

		public Brarovo.CashServer.Services.Data.Orders.CompoundOrderRank OrderRank
		{
			get { return orderRank; }
		}

		private readonly IProduct dish;

		public IProduct Dish
		{
			get { return dish; }
		}

		private bool amountIndependentOfParentAmount;

		public bool AmountIndependentOfParentAmount
		{
			get { return amountIndependentOfParentAmount; }
			set
			{
				if (amountIndependentOfParentAmount == value) {
					return;
				}
				amountIndependentOfParentAmount = value;
				Invalidate();
			}
		}

		private bool isHidden;

		public bool IsHidden
		{
			get { return isHidden; }
			set
			{
				if (isHidden == value) {
					return;
				}
				isHidden = value;
				Invalidate();
			}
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

		private Guid? itemSaleEventIdSecondary;

		public Guid? ItemSaleEventIdSecondary
		{
			get { return itemSaleEventIdSecondary; }
			set
			{
				// Comparison on Guid? is lifted: null against null counts as equal and skips
				// Invalidate, while null to a Guid, or a Guid back to null, invalidates.
				if (itemSaleEventIdSecondary == value) {
					return;
				}
				itemSaleEventIdSecondary = value;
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

		private Guid? itemCookingEventIdSecondary;

		public Guid? ItemCookingEventIdSecondary
		{
			get { return itemCookingEventIdSecondary; }
			set
			{
				if (itemCookingEventIdSecondary == value) {
					return;
				}
				itemCookingEventIdSecondary = value;
				Invalidate();
			}
		}

		private decimal amount;

		public decimal Amount
		{
			get { return amount; }
			set
			{
				// Decimal equality ignores scale, so changing 1.0 to 1.00 counts as unchanged.
				// Invalidate is not called, and the cached item keeps 1.0.
				if (amount == value) {
					return;
				}
				amount = value;
				Invalidate();
			}
		}

		private int defaultAmount;

		public int DefaultAmount
		{
			get { return defaultAmount; }
			set
			{
				if (defaultAmount == value) {
					return;
				}
				defaultAmount = value;
				Invalidate();
			}
		}

		private bool hideIfDefaultAmount;

		public bool HideIfDefaultAmount
		{
			get { return hideIfDefaultAmount; }
			set
			{
				if (hideIfDefaultAmount == value) {
					return;
				}
				hideIfDefaultAmount = value;
				Invalidate();
			}
		}

		/// <summary>
		/// All mutable fields start at their type defaults and there is no cached item, so the
		/// first conversion builds a new one.
		/// </summary>
		public KitchenOrderModifierItemBuilder(
			Guid id,
			Guid baseOrderItemId,
			IRestaurantSection kitchen,
			ICookingPlaceType cookingPlaceType,
			bool isSeparate,
			CompoundOrderRank orderRank,
			IProduct dish) : base(id, baseOrderItemId, kitchen, cookingPlaceType)
		{
			// OrderRank and Dish cannot be changed later, so this is the only place they are
			// checked for null.
			if (orderRank == null) {
				throw new ArgumentNullException("orderRank");
			}
			if (dish == null) {
				throw new ArgumentNullException("dish");
			}
			this.isSeparate = isSeparate;
			this.orderRank = orderRank;
			this.dish = dish;
		}

		private IKitchenOrderModifierItem kitchenOrderModifierItem;

		public KitchenOrderModifierItemBuilder(IKitchenOrderModifierItem kitchenOrderModifierItem)
			: base(kitchenOrderModifierItem)
		{
			if (kitchenOrderModifierItem == null) {
				throw new ArgumentNullException("kitchenOrderModifierItem");
			}
			// An immutable source becomes the cached result, so converting an unchanged copy
			// returns the original object. A source that is a builder is not cached, because it
			// can still change.
			if (!(kitchenOrderModifierItem is IEntityBuilder)) {
				this.kitchenOrderModifierItem = kitchenOrderModifierItem;
			}
			// Fields are copied directly rather than through the setters, which would call
			// Invalidate and clear the cache stored just above.
			isSeparate = kitchenOrderModifierItem.IsSeparate;
			orderRank = kitchenOrderModifierItem.OrderRank;
			amountIndependentOfParentAmount = kitchenOrderModifierItem.AmountIndependentOfParentAmount;
			isHidden = kitchenOrderModifierItem.IsHidden;
			itemSaleEventId = kitchenOrderModifierItem.ItemSaleEventId;
			itemSaleEventIdSecondary = kitchenOrderModifierItem.ItemSaleEventIdSecondary;
			itemCookingEventId = kitchenOrderModifierItem.ItemCookingEventId;
			itemCookingEventIdSecondary = kitchenOrderModifierItem.ItemCookingEventIdSecondary;
			dish = kitchenOrderModifierItem.Dish;
			amount = kitchenOrderModifierItem.Amount;
			defaultAmount = kitchenOrderModifierItem.DefaultAmount;
			hideIfDefaultAmount = kitchenOrderModifierItem.HideIfDefaultAmount;
		}

		/// <summary>
		/// Called by each setter on a real change. Clearing the field makes the next
		/// ToKitchenOrderModifierItem rebuild from the current values.
		/// </summary>
		public override void Invalidate()
		{
			kitchenOrderModifierItem = null;
			if (Parent != null) {
				Parent.Invalidate();
			}
		}

		public IKitchenOrderModifierItem ToKitchenOrderModifierItem()
		{
			// Repeated calls with no Invalidate in between return the same instance. The product
			// and compound builders call this method for each modifier when they convert
			// themselves.
			return kitchenOrderModifierItem ?? (kitchenOrderModifierItem = new KitchenOrderModifierItem(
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
				IsSeparate,
				OrderRank,
				AmountIndependentOfParentAmount,
				IsHidden,
				ItemSaleEventId,
				ItemSaleEventIdSecondary,
				ItemCookingEventId,
				ItemCookingEventIdSecondary,
				Dish,
				Amount,
				DefaultAmount,
				HideIfDefaultAmount));
		}

		/// <summary>
		/// Lets code that only knows the base item builder get the same cached modifier item.
		/// </summary>
		public sealed override IKitchenOrderItem ToKitchenOrderItem()
		{
			return ToKitchenOrderModifierItem();
		}
	}
}
