/*
 * Builds and edits a compound order item: a primary component, an optional secondary component,
 * and five lists of modifiers, held on top of the cooking-item state from the base builder.
 * Instances start empty from an id and modifier schema, or are loaded from an existing compound
 * item, or get their state replaced later by Update. ToCompoundOrderItem creates an immutable
 * CompoundOrderItem from the current state and caches it. Invalidate drops that cache and walks up
 * through Parent, so a change made anywhere below forces a rebuild here and above. Components and
 * common modifier entries are turned into child builders through ServiceFactory's DataFactory,
 * with this builder passed in as their parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.EntityBuilders.Orders {
	internal sealed class CompoundOrderItemBuilder : CookingOrderItemBuilder, ICompoundOrderItemBuilder {
		private readonly IModifierSchema modifierSchema;

		public IModifierSchema ModifierSchema {
			get { return modifierSchema; }
		}

		private ICompoundItemComponentBuilder primaryComponent;

		public ICompoundItemComponentBuilder PrimaryComponent {
			get {
				return primaryComponent;
			}
			set {
				// The identity check skips the invalidation when the same component is assigned
				// again. Null is accepted. The previous component's Parent is left as it was.
				if(primaryComponent == value) return;
				primaryComponent = value;
				// Linking the child back lets its own Invalidate reach this builder's cache.
				if(primaryComponent != null) primaryComponent.Parent = this;
				Invalidate();
			}
		}

		private ICompoundItemComponentBuilder secondaryComponent;

		public ICompoundItemComponentBuilder SecondaryComponent {
			get {
				return secondaryComponent;
			}
			set {
				if(secondaryComponent == value) return;
				secondaryComponent = value;
				if(secondaryComponent != null) secondaryComponent.Parent = this;
				Invalidate();
			}
		}

		/// <summary>
		/// Each list gets this builder as its owner at construction.
		/// </summary>
		private readonly NotifyChangesList<IChoiceBindingEntryBuilder> commonModifiers;

		public IList<IChoiceBindingEntryBuilder> CommonModifiers {
			get { return commonModifiers; }
		}

		private readonly NotifyChangesList<IFixedSimpleChoiceBinding> fixedSplittableSimpleModifiers;

		public IList<IFixedSimpleChoiceBinding> FixedSplittableSimpleModifiers {
			get { return fixedSplittableSimpleModifiers; }
		}

		private readonly NotifyChangesList<IFixedGroupChoiceBinding> fixedSplittableGroupModifiers;

		public IList<IFixedGroupChoiceBinding> FixedSplittableGroupModifiers {
			get { return fixedSplittableGroupModifiers; }
		}

		private readonly NotifyChangesList<IFixedSimpleChoiceBinding> fixedCommonSimpleModifiers;

		public IList<IFixedSimpleChoiceBinding> FixedCommonSimpleModifiers {
			get { return fixedCommonSimpleModifiers; }
		}

		private readonly NotifyChangesList<IFixedGroupChoiceBinding> fixedCommonGroupModifiers;

		public IList<IFixedGroupChoiceBinding> FixedCommonGroupModifiers {
			get { return fixedCommonGroupModifiers; }
		}

		/// <summary>
		/// Creates an empty builder: both components are left null and every list starts empty. A
		/// null schema throws.
		/// </summary>
		public CompoundOrderItemBuilder(Guid id, IModifierSchema modifierSchema) : base(id) {
			if(modifierSchema == null) throw new ArgumentNullException("modifierSchema");
			this.modifierSchema = modifierSchema;
			commonModifiers = new NotifyChangesList<IChoiceBindingEntryBuilder>(this);
			fixedSplittableSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this);
			fixedSplittableGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this);
			fixedCommonSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this);
			fixedCommonGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this);
		}

		/// <summary>
		/// Loads every part from the given item. If the item is not itself a builder, it is stored
		/// as the cached result. ToCompoundOrderItem then returns that same instance until the
		/// first Invalidate.
		/// </summary>
		public CompoundOrderItemBuilder(ICompoundOrderItem compoundOrderItem) : base(compoundOrderItem) {
			if(compoundOrderItem == null) throw new ArgumentNullException("compoundOrderItem");
			if(!(compoundOrderItem is IEntityBuilder)) this.compoundOrderItem = compoundOrderItem;
			modifierSchema = compoundOrderItem.ModifierSchema;
			primaryComponent = ServiceFactory.Instance.DataFactory.CreateBuilder(compoundOrderItem.PrimaryComponent, this);
			// The secondary component is optional, so the factory is only called when one exists.
			secondaryComponent = compoundOrderItem.SecondaryComponent == null ? null : ServiceFactory.Instance.DataFactory.CreateBuilder(compoundOrderItem.SecondaryComponent, this);
			fixedSplittableSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, compoundOrderItem.FixedSplittableSimpleModifiers);
			fixedSplittableGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, compoundOrderItem.FixedSplittableGroupModifiers);
			fixedCommonSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, compoundOrderItem.FixedCommonSimpleModifiers);
			fixedCommonGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, compoundOrderItem.FixedCommonGroupModifiers);
			// Each common modifier entry becomes a child builder. The fixed bindings are copied
			// into their lists as they are.
			commonModifiers = new NotifyChangesList<IChoiceBindingEntryBuilder>(this, compoundOrderItem.CommonModifiers.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)));
		}

		/// <summary>
		/// Takes the id and schema from the arguments. Only the four fixed modifier lists are
		/// copied from the item. The components stay null, common modifiers start empty, and no
		/// cached result is set.
		/// </summary>
		public CompoundOrderItemBuilder(Guid id, IModifierSchema modifierSchema, ICompoundOrderItem compoundOrderItem) : base(id, compoundOrderItem) {
			if(modifierSchema == null) throw new ArgumentNullException("modifierSchema");
			if(compoundOrderItem == null) throw new ArgumentNullException("compoundOrderItem");
			this.modifierSchema = modifierSchema;
			commonModifiers = new NotifyChangesList<IChoiceBindingEntryBuilder>(this);
			fixedSplittableSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, compoundOrderItem.FixedSplittableSimpleModifiers);
			fixedSplittableGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, compoundOrderItem.FixedSplittableGroupModifiers);
			fixedCommonSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, compoundOrderItem.FixedCommonSimpleModifiers);
			fixedCommonGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, compoundOrderItem.FixedCommonGroupModifiers);
		}

		/// <summary>
		/// Replaces the compound state with the state of rootOrderItem. The cast throws
		/// InvalidCastException when the item is not an ICompoundOrderItem.
		/// </summary>
		public override void Update(IRootOrderItem rootOrderItem) {
			if(rootOrderItem == null) throw new ArgumentNullException("rootOrderItem");
			base.Update(rootOrderItem);
			var compoundOrderItem = (ICompoundOrderItem)rootOrderItem;
			// The fields are assigned directly, not through the setters, so these assignments
			// neither compare values nor call Invalidate. The new child builders get their parent
			// from the factory call.
			primaryComponent = ServiceFactory.Instance.DataFactory.CreateBuilder(compoundOrderItem.PrimaryComponent, this);
			secondaryComponent = compoundOrderItem.SecondaryComponent == null ? null : ServiceFactory.Instance.DataFactory.CreateBuilder(compoundOrderItem.SecondaryComponent, this);
			commonModifiers.Set(compoundOrderItem.CommonModifiers.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)));
			fixedSplittableSimpleModifiers.Set(compoundOrderItem.FixedSplittableSimpleModifiers);
			fixedSplittableGroupModifiers.Set(compoundOrderItem.FixedSplittableGroupModifiers);
			fixedCommonSimpleModifiers.Set(compoundOrderItem.FixedCommonSimpleModifiers);
			fixedCommonGroupModifiers.Set(compoundOrderItem.FixedCommonGroupModifiers);
		}

		/// <summary>
		/// Cached result of ToCompoundOrderItem. Null means it must be rebuilt.
		/// </summary>
		private ICompoundOrderItem compoundOrderItem;

		/// <summary>
		/// Clears only the cache held here. The parent chain is then invalidated up to the root.
		/// </summary>
		public override void Invalidate() {
			compoundOrderItem = null;
			if(Parent != null) Parent.Invalidate();
		}

		public ICompoundOrderItem ToCompoundOrderItem() {
			// Rebuilds only when the cache is empty. Component builders and entry builders are
			// converted into immutable values, and the fixed lists are passed to the item in their
			// current state. This dereferences PrimaryComponent, which is null after the two
			// id-based constructors until it is set.
			return compoundOrderItem ?? (compoundOrderItem = new CompoundOrderItem(Id, GuestId, CookingPlace, AdditionalCookingPlaces, CookingPlaceType, PrintTime, Waiter, OrderRank, DeletionMethod, ServeGroupNumber, HasMix, MixDeleted, CookingStartTime, CookingFinishTime, PackedTime, DeliverTime, AutoServicePrintDelayStart, CookingStartedByWaiter, DeliveredOrUndeliveredByUser, Course, Comment, CookingRequiredTime, ProductSize, CopiedFromItemId, ServiceCheques, ModifierSchema, PrimaryComponent.ToCompoundItemComponent(), SecondaryComponent == null ? null : SecondaryComponent.ToCompoundItemComponent(), CommonModifiers.Select(i => i.ToChoiceBindingEntry()), FixedSplittableSimpleModifiers, FixedSplittableGroupModifiers, FixedCommonSimpleModifiers, FixedCommonGroupModifiers));
		}

		/// <summary>
		/// Sealed, so any code that asks for the base cooking item gets the same cached compound
		/// item.
		/// </summary>
		public sealed override ICookingOrderItem ToCookingOrderItem() {
			return ToCompoundOrderItem();
		}

		/// <summary>
		/// The read-only interface returns the live builders themselves, not snapshots. Reads
		/// through it see later edits, unlike a result from ToCompoundOrderItem.
		/// </summary>
		ICompoundItemComponent ICompoundOrderItem.PrimaryComponent {
			get { return PrimaryComponent; }
		}

		ICompoundItemComponent ICompoundOrderItem.SecondaryComponent {
			get { return SecondaryComponent; }
		}

		/// <summary>
		/// The builder list is exposed as read-only entries, with the same underlying instances.
		/// </summary>
		IReadOnlyList<IChoiceBindingEntry> ICompoundOrderItem.CommonModifiers {
			get { return commonModifiers; }
		}

		IReadOnlyList<IFixedSimpleChoiceBinding> ICompoundOrderItem.FixedCommonSimpleModifiers {
			get { return fixedCommonSimpleModifiers; }
		}

		IReadOnlyList<IFixedGroupChoiceBinding> ICompoundOrderItem.FixedCommonGroupModifiers {
			get { return fixedCommonGroupModifiers; }
		}

		IReadOnlyList<IFixedSimpleChoiceBinding> ICompoundOrderItem.FixedSplittableSimpleModifiers {
			get { return fixedSplittableSimpleModifiers; }
		}

		IReadOnlyList<IFixedGroupChoiceBinding> ICompoundOrderItem.FixedSplittableGroupModifiers {
			get { return fixedSplittableGroupModifiers; }
		}

		/// <summary>
		/// Forwards to the public Update override, so both entry points go through the same cast
		/// and base update.
		/// </summary>
		void ICompoundOrderItemBuilder.Update(ICompoundOrderItem item) {
			Update(item);
		}
	}
}
