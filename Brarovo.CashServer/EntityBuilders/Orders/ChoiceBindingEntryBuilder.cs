/*
 * Builds and caches an immutable choice-binding order entry for a child position. It holds the
 * choice-binding fields on top of the state kept by the ChildOrderEntryBuilder base. A builder
 * starts either from explicit dish, binding and rank values or from an existing entry whose fields
 * it copies. A setter calls Invalidate only when the value really changes; Invalidate drops the
 * cached entry and passes the invalidation up to Parent. ToChoiceBindingEntry then creates a new
 * ChoiceBindingEntry from the current base and own properties and keeps it until the next change,
 * and ToChildOrderEntry hands out that same object.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
	public sealed class ChoiceBindingEntryBuilder : ChildOrderEntryBuilder, IChoiceBindingEntryBuilder
	{
		/// <summary>
		/// Cached result of ToChoiceBindingEntry; null means the next call must build a new entry,
		/// and Invalidate resets it to null.
		/// </summary>
		private IChoiceBindingEntry choiceBindingEntry;

		/// <summary>
		/// Rejects only amounts strictly above the fixed bound named in the message, so a value of
		/// exactly 98999.901 passes, and no lower bound is checked here.
		/// </summary>
		protected override void CheckAmountInternal(decimal value)
		{
			if (value > 98999.901m)
				throw new ArgumentOutOfRangeException("value", value,
					"Item amount cannot be greater than CommonConstants.MaximumItemAmount * CommonConstants.MaximumModifierAmount");
		}

		#region IChoiceBindingEntryBuilder

		/// <summary>
		/// This and the other readonly fields are set only in constructors; apart from rank, none
		/// of them is null-checked, so they can hold null.
		/// </summary>
		private readonly IProductGroup parentGroupModifer;

		public IProductGroup ParentGroupModifer
		{
			get { return parentGroupModifer; }
		}

		private readonly IFixedChildChoiceBinding childChoiceBinding;

		public IFixedChildChoiceBinding ChildChoiceBinding
		{
			get { return childChoiceBinding; }
		}

		private readonly IFixedSimpleChoiceBinding simpleChoiceBinding;

		public IFixedSimpleChoiceBinding SimpleChoiceBinding
		{
			get { return simpleChoiceBinding; }
		}

		private readonly CompoundOrderRank rank;

		public CompoundOrderRank Rank
		{
			get { return rank; }
		}

		private IOrderDeletionMethod deletionMethod;

		public IOrderDeletionMethod DeletionMethod
		{
			get { return deletionMethod; }
			set
			{
				// Compared by reference rather than Equals, so assigning a different but equal
				// deletion method object still invalidates the cached entry.
				if (ReferenceEquals(deletionMethod, value))
					return;
				deletionMethod = value;
				Invalidate();
			}
		}

		private TimeSpan? cookingRequiredTime;

		public TimeSpan? CookingRequiredTime
		{
			get { return cookingRequiredTime; }
			set
			{
				// Returning early on an unchanged value keeps the cached entry and spares the
				// parent chain a needless Invalidate; for nullable values, two nulls compare as
				// equal.
				if (cookingRequiredTime == value)
					return;
				cookingRequiredTime = value;
				Invalidate();
			}
		}

		private Guid copiedFromItemId;

		public Guid CopiedFromItemId
		{
			get { return copiedFromItemId; }
			set
			{
				if (copiedFromItemId == value)
					return;
				copiedFromItemId = value;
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

		private Guid? itemCookingEventIdSecondary;

		public Guid? ItemCookingEventIdSecondary
		{
			get { return itemCookingEventIdSecondary; }
			set
			{
				if (itemCookingEventIdSecondary == value)
					return;
				itemCookingEventIdSecondary = value;
				Invalidate();
			}
		}

		private Guid? itemSaleEventIdSecondary;

		public Guid? ItemSaleEventIdSecondary
		{
			get { return itemSaleEventIdSecondary; }
			set
			{
				if (itemSaleEventIdSecondary == value)
					return;
				itemSaleEventIdSecondary = value;
				Invalidate();
			}
		}

		private int? predefinedPayableAmount;

		public int? PredefinedPayableAmount
		{
			get { return predefinedPayableAmount; }
			set
			{
				if (predefinedPayableAmount == value)
					return;
				predefinedPayableAmount = value;
				Invalidate();
			}
		}

		private bool isCommodityMarkScanningSkipped;

		public bool IsCommodityMarkScanningSkipped
		{
			get { return isCommodityMarkScanningSkipped; }
			set
			{
				if (isCommodityMarkScanningSkipped == value)
					return;
				isCommodityMarkScanningSkipped = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Creates a builder with no cached entry, so the first ToChoiceBindingEntry call builds
		/// one; the per-item fields keep their default values until set.
		/// </summary>
		public ChoiceBindingEntryBuilder(Guid id, IProduct dish, IProductGroup parentGroupModifer, IFixedChildChoiceBinding childChoiceBinding, IFixedSimpleChoiceBinding simpleChoiceBinding, CompoundOrderRank rank)
			: base(id, dish)
		{
			if (rank == null)
				throw new ArgumentNullException("rank");

			this.parentGroupModifer = parentGroupModifer;
			this.childChoiceBinding = childChoiceBinding;
			this.simpleChoiceBinding = simpleChoiceBinding;
			this.rank = rank;
		}

		public ChoiceBindingEntryBuilder(IChoiceBindingEntry choiceBindingEntry) : base(choiceBindingEntry)
		{
			if (choiceBindingEntry == null)
				throw new ArgumentNullException("choiceBindingEntry");

			// An entry that is also an IEntityBuilder is not kept as the cache; any other entry is
			// reused, so ToChoiceBindingEntry returns this same instance until a setter changes a
			// value.
			if (!(choiceBindingEntry is IEntityBuilder))
				this.choiceBindingEntry = choiceBindingEntry;

			// Values go straight into the backing fields, bypassing the setters, so construction
			// never calls Invalidate or touches a parent.
			parentGroupModifer = choiceBindingEntry.ParentGroupModifer;
			childChoiceBinding = choiceBindingEntry.ChildChoiceBinding;
			simpleChoiceBinding = choiceBindingEntry.SimpleChoiceBinding;
			rank = choiceBindingEntry.Rank;
			deletionMethod = choiceBindingEntry.DeletionMethod;
			cookingRequiredTime = choiceBindingEntry.CookingRequiredTime;
			copiedFromItemId = choiceBindingEntry.CopiedFromItemId;
			itemCookingEventId = choiceBindingEntry.ItemCookingEventId;
			itemCookingEventIdSecondary = choiceBindingEntry.ItemCookingEventIdSecondary;
			itemSaleEventIdSecondary = choiceBindingEntry.ItemSaleEventIdSecondary;
			predefinedPayableAmount = choiceBindingEntry.PredefinedPayableAmount;
			isCommodityMarkScanningSkipped = choiceBindingEntry.IsCommodityMarkScanningSkipped;
		}

		/// <summary>
		/// Takes id, dish, bindings and rank from the arguments but every other per-item field from
		/// choiceBindingEntry; it never stores that entry as the cache, so the first conversion
		/// builds a new one.
		/// </summary>
		public ChoiceBindingEntryBuilder(Guid id, IProduct dish, IProductGroup parentGroupModifer, IFixedChildChoiceBinding childChoiceBinding,
			IFixedSimpleChoiceBinding simpleChoiceBinding, CompoundOrderRank rank, IChoiceBindingEntry choiceBindingEntry)
			: base(id, dish, choiceBindingEntry)
		{
			if (rank == null)
				throw new ArgumentNullException("rank");
			if (choiceBindingEntry == null)
				throw new ArgumentNullException("choiceBindingEntry");

			this.parentGroupModifer = parentGroupModifer;
			this.childChoiceBinding = childChoiceBinding;
			this.simpleChoiceBinding = simpleChoiceBinding;
			this.rank = rank;
			deletionMethod = choiceBindingEntry.DeletionMethod;
			cookingRequiredTime = choiceBindingEntry.CookingRequiredTime;
			copiedFromItemId = choiceBindingEntry.CopiedFromItemId;
			itemCookingEventId = choiceBindingEntry.ItemCookingEventId;
			itemCookingEventIdSecondary = choiceBindingEntry.ItemCookingEventIdSecondary;
			itemSaleEventIdSecondary = choiceBindingEntry.ItemSaleEventIdSecondary;
			predefinedPayableAmount = choiceBindingEntry.PredefinedPayableAmount;
			isCommodityMarkScanningSkipped = choiceBindingEntry.IsCommodityMarkScanningSkipped;
		}

		#endregion

		/// <summary>
		/// Clears this builder's cache and then invalidates the parent, so a change in a child
		/// entry also makes the owning builder rebuild; with no parent, only the local cache is
		/// dropped.
		/// </summary>
		public override void Invalidate()
		{
			choiceBindingEntry = null;
			if (Parent != null)
				Parent.Invalidate();
		}

		public IChoiceBindingEntry ToChoiceBindingEntry()
		{
			// Combines base-class values (amount, prices, taxes, codes) with this class's fields
			// in one constructor call, stores the result and returns it on later calls until
			// Invalidate runs.
			return choiceBindingEntry
				?? (choiceBindingEntry = new Brarovo.CashServer.Data.Orders.ChoiceBindingEntry(Id, Amount, Dish, DishCustomName, FixedPrice, ConfirmedResultSum, PredefinedPrice, FixedVat, FixedIncludeNdsInDishPrice, FixedVatSum, FixedAllTaxesSum, FixedLocalTaxes, ItemSaleEventId, Category, PriceListDocumentId, ReleasedProductId, CommodityMark, Codes, ParentGroupModifer, ChildChoiceBinding, SimpleChoiceBinding, Rank, DeletionMethod, CookingRequiredTime, CopiedFromItemId, ItemCookingEventId, ItemCookingEventIdSecondary, ItemSaleEventIdSecondary, PredefinedPayableAmount, IsCommodityMarkScanningSkipped));
		}

		public sealed override IChildOrderEntry ToChildOrderEntry()
		{
			// Returns the same cached instance as ToChoiceBindingEntry, typed as the base child
			// entry.
			return ToChoiceBindingEntry();
		}
	}
}
