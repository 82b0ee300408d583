/*
 * Builds a mutable, change-tracked form of a compound kitchen order item and turns it back into an
 * immutable IKitchenOrderCompoundItem. The item is made of a primary component, an optional
 * secondary component and a list of common modifiers. ToKitchenOrderCompoundItem caches what it
 * builds, and Invalidate clears that cache and passes the call to Parent, so a change here also
 * clears the cached result of the enclosing builder. Components assigned through the properties
 * get this builder as their Parent. After the id-based constructor, PrimaryComponent must be set
 * before converting, because the conversion calls it without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.EntityBuilders;

namespace Brarovo.CashServer.EntityBuilders.Kitchen
{
	public sealed class KitchenOrderCompoundItemBuilder : KitchenOrderCookingItemBuilder
	{
		private readonly IModifierSchema modifierSchema;

		public IModifierSchema ModifierSchema
		{
			get { return modifierSchema; }
		}

		private KitchenCompoundItemComponentBuilder primaryComponent;

		public KitchenCompoundItemComponentBuilder PrimaryComponent
		{
			get { return primaryComponent; }
			set
			{
				// Assigning the same component again skips Invalidate, so a set that changes
				// nothing keeps the cached item.
				if (primaryComponent == value) {
					return;
				}
				primaryComponent = value;
				// Null is accepted and leaves no Parent to set. A null primary component then
				// makes the next conversion throw, while a null secondary component is converted
				// to null.
				if (primaryComponent != null) {
					primaryComponent.Parent = this;
				}
				Invalidate();
			}
		}

		private KitchenCompoundItemComponentBuilder secondaryComponent;

		public KitchenCompoundItemComponentBuilder SecondaryComponent
		{
			get { return secondaryComponent; }
			set
			{
				if (secondaryComponent == value) {
					return;
				}
				secondaryComponent = value;
				if (secondaryComponent != null) {
					secondaryComponent.Parent = this;
				}
				Invalidate();
			}
		}

		private readonly IList<KitchenOrderModifierItemBuilder> commonModifiers;

		public IList<KitchenOrderModifierItemBuilder> CommonModifiers
		{
			get { return commonModifiers; }
		}

		public KitchenOrderCompoundItemBuilder(
			Guid id,
			Guid baseOrderItemId,
			IRestaurantSection kitchen,
			ICookingPlaceType cookingPlaceType,
			IModifierSchema modifierSchema)
			: base(id, baseOrderItemId, kitchen, cookingPlaceType)
		{
			if (modifierSchema == null) {
				throw new ArgumentNullException("modifierSchema");
			}
			this.modifierSchema = modifierSchema;
			commonModifiers = new NotifyChangesList<KitchenOrderModifierItemBuilder>(this, false);
		}

		/// <summary>
		/// Holds the cached result of ToKitchenOrderCompoundItem, where null means it must be
		/// rebuilt. The id-based constructor above leaves it null.
		/// </summary>
		private IKitchenOrderCompoundItem kitchenOrderCompoundItem;

		public KitchenOrderCompoundItemBuilder(IKitchenOrderCompoundItem kitchenOrderCompoundItem)
			: base(kitchenOrderCompoundItem)
		{
			if (kitchenOrderCompoundItem == null) {
				throw new ArgumentNullException("kitchenOrderCompoundItem");
			}
			// A source that is itself a builder can still change, so it is not kept as the cache.
			// An immutable source is returned unchanged until the first Invalidate.
			if (!(kitchenOrderCompoundItem is IEntityBuilder)) {
				this.kitchenOrderCompoundItem = kitchenOrderCompoundItem;
			}
			modifierSchema = kitchenOrderCompoundItem.ModifierSchema;
			// Fields are assigned directly rather than through the setters, because the setters
			// call Invalidate and would clear the cache stored just above.
			primaryComponent = new KitchenCompoundItemComponentBuilder(kitchenOrderCompoundItem.PrimaryComponent) {
				Parent = this
			};
			secondaryComponent = kitchenOrderCompoundItem.SecondaryComponent == null ? null : new KitchenCompoundItemComponentBuilder(kitchenOrderCompoundItem.SecondaryComponent) {
				Parent = this
			};
			commonModifiers = new NotifyChangesList<KitchenOrderModifierItemBuilder>(
				this,
				kitchenOrderCompoundItem.CommonModifiers.Select(i => new KitchenOrderModifierItemBuilder(i)),
				false);
		}

		public override void Invalidate()
		{
			kitchenOrderCompoundItem = null;
			if (Parent != null) {
				Parent.Invalidate();
			}
		}

		public IKitchenOrderCompoundItem ToKitchenOrderCompoundItem()
		{
			// Builds the item once and returns the same instance on later calls until Invalidate
			// resets the field. The components and common modifiers are converted through their
			// own builders' conversion methods.
			return kitchenOrderCompoundItem ?? (kitchenOrderCompoundItem = new KitchenOrderCompoundItem(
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
				ModifierSchema,
				CommonModifiers.Select(i => i.ToKitchenOrderModifierItem()),
				PrimaryComponent.ToKitchenCompoundItemComponent(),
				SecondaryComponent == null ? null : SecondaryComponent.ToKitchenCompoundItemComponent()));
		}

		public sealed override IKitchenOrderCookingItem ToKitchenOrderCookingItem()
		{
			return ToKitchenOrderCompoundItem();
		}
	}
}
