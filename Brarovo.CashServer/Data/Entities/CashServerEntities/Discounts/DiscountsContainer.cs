/*
 * Keeps an order's discounts in two phases. While unfixed, it holds editable discount items and
 * the discount types the user disabled. FixAppliedDiscounts stores the applied discounts and sets
 * items to null; UnfixAppliedDiscounts rebuilds items from them and sets the fixed list back to
 * null. Add, Remove and Disable need the unfixed phase, while ClearFixedDiscountsExceptOfEntries
 * and RefixRoundDiscounts need the fixed one. Instances come from CreateInstance, which starts
 * with an empty item list. oldItems supports upgrading: MoveOldItemsToItems turns it back into
 * editable items.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.Utils;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Validation;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

#endregion

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	public sealed class DiscountsContainer : IDiscountsContainer
	{
		#region Private Properties

		// items выбросим после вычисления FixedAppliedDiscounts
		[DefaultType(typeof(CloneSafeSynchronizedList<IDiscountItem>))]
		[DefaultCollectionItemType(typeof(SimpleDiscountItem))]
		private volatile ICloneableList<IDiscountItem> items;

		/// <summary>
		/// Упект для перехода на новый формат CashServerMessage.
		/// Содержит items до применения FixedAppliedDiscounts.
		/// </summary>
		private ICloneableList<IDiscountItem> oldItems;

		[DefaultType(typeof(CloneSafeSynchronizedList<IBaseDiscountType>))]
		[DefaultCollectionItemType(typeof(CardDiscountType))]
		private ICloneableList<IBaseDiscountType> disabledDiscounts
			= new CloneSafeSynchronizedList<IBaseDiscountType>();

		[DefaultType(typeof(CloneSafeSynchronizedList<IAppliedDiscountItem>))]
		[DefaultCollectionItemType(typeof(AppliedSimpleDiscountItem))]
		private volatile ICloneableList<IAppliedDiscountItem> fixedAppliedDiscounts;

		#endregion Private Properties

		#region Constructors

		/// <summary>
		/// Leaves items null; CreateInstance and Clone fill the fields afterwards.
		/// </summary>
		private DiscountsContainer()
		{
		}

		public static DiscountsContainer CreateInstance()
		{
			var instance = new DiscountsContainer();
			instance.items = new DeepCloneSafeSynchronizedList<IDiscountItem>();

			return instance;
		}

		#endregion

		#region Public Properties

		public ICollection<IDiscountItem> Items
		{
			get
			{
				// The volatile field is read once, so the null check and the returned view refer
				// to the same list. When items is null the view is built from the fixed discounts
				// instead.
				var itemsLocked = items;
				return itemsLocked != null
					? itemsLocked.AsReadOnly()
					: fixedAppliedDiscounts.Select(appliedDiscountItem => appliedDiscountItem.Discount).ToList().AsReadOnly();
			}
		}

		public ICollection<IBaseDiscountType> DisabledItems { get { return disabledDiscounts.AsReadOnly(); } }

		public IReadOnlyCollection<IAppliedDiscountItem> FixedAppliedDiscounts
		{
			get
			{
				var appliedDiscountsLocked = fixedAppliedDiscounts;
				if (appliedDiscountsLocked == null)
					throw new InvalidOperationException("Applied discounts haven't been fixed yet.");

				return appliedDiscountsLocked.AsReadOnly();
			}
		}

		#endregion Public Properties

		#region Public Methods

		public void Add(IDiscountItem discountItem)
		{
			if (discountItem == null)
				throw new ArgumentNullException(nameof(discountItem));

			if (items == null)
				throw new InvalidOperationException("Cannot add discount item. Discount items have already been fixed.");
			// A given item can be added only once.
			if (items.Contains(discountItem))
				throw new ArgumentException("Discount item has already been added.", nameof(discountItem));

			items.Add(discountItem);
		}

		public void Remove(IDiscountItem discountItem)
		{
			if (discountItem == null)
				throw new ArgumentNullException(nameof(discountItem));

			if (items == null)
				throw new InvalidOperationException("Cannot remove discount item. Discount items have already been fixed.");
			if (!items.Remove(discountItem))
				throw new ArgumentException("Discount item doesn't exist", nameof(discountItem));
		}

		public void Disable(IBaseDiscountType discountItem)
		{
			if (discountItem == null)
				throw new ArgumentNullException(nameof(discountItem));

			if (items == null)
				throw new InvalidOperationException("Cannot disable discount item. Discount items have already been fixed.");
			// A type can't be disabled while an added item has that type, and can't be disabled
			// twice.
			if (items.Any(item => item.Type.Equals(discountItem)))
				throw new ArgumentException("Discount item is added", nameof(discountItem));
			if (disabledDiscounts.Contains(discountItem))
				throw new ArgumentException("Discount item has already been disabled.", nameof(discountItem));

			disabledDiscounts.Add(discountItem);
		}

		public void Reset()
		{
			// Reset works only in the unfixed phase and clears both the items and the disabled
			// types.
			if (fixedAppliedDiscounts != null)
				throw new InvalidOperationException("Cannot reset order with fixed applied discounts");

			items.Clear();
			disabledDiscounts.Clear();
		}

		public void FixAppliedDiscounts(IEnumerable<IAppliedDiscountItem> appliedDiscounts)
		{
			if (appliedDiscounts == null)
				throw new ArgumentNullException(nameof(appliedDiscounts));
			if (fixedAppliedDiscounts != null)
				throw new InvalidOperationException("Discounts have already been fixed.");

			// The fixed list is set before items is nulled, so a concurrent Items read that finds
			// items null already sees a fixed list to fall back on.
			fixedAppliedDiscounts = appliedDiscounts.ToCloneSafeList();
			items = null;
		}

		public void UnfixAppliedDiscounts()
		{
			if (fixedAppliedDiscounts == null)
				throw new InvalidOperationException("Discounts haven't been fixed yet.");

			// Discounts with Auto source are dropped on unfixing, so only the other sources
			// return as editable items.
			items = fixedAppliedDiscounts
				.Select(appliedDiscountItem => appliedDiscountItem.Discount)
				.Where(discountItem => discountItem.Source != DiscountSource.Auto)
				.ToCloneSafeList();

			// Nulled only after items has been rebuilt, for the same fallback in the Items getter.
			fixedAppliedDiscounts = null;
		}

		public void ClearFixedDiscountsExceptOfEntries(IEnumerable<IDishOrderEntry> sourceOrderEntries)
		{
			if (sourceOrderEntries == null)
				throw new ArgumentNullException(nameof(sourceOrderEntries));
			if (fixedAppliedDiscounts == null)
				throw new InvalidOperationException("Discounts haven't been fixed yet.");

			// The entries are materialized once, so every applied discount receives the same
			// array.
			var orderEntries = sourceOrderEntries.ToArray();

			// Applied discounts left with a zero sum after clearing are removed.
			fixedAppliedDiscounts = fixedAppliedDiscounts
				.Select(appliedDiscount => appliedDiscount.ClearFixedDiscountsExceptOfEntries(orderEntries))
				.Where(appliedDiscount => appliedDiscount.HasNonZeroDiscountSum())
				.ToCloneSafeList();
		}

		public void RefixRoundDiscounts(IBaseOrderBuilder order)
		{
			if (fixedAppliedDiscounts == null)
				throw new InvalidOperationException("Discounts haven't been fixed yet.");

			// Prices come from the price list service for this order and feed the rebuild of round
			// discounts, which replaces the fixed list.
			IOrderPrices prices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);

			fixedAppliedDiscounts = ServiceFactory.Instance.Discounts.RebuildRoundDiscounts(order, fixedAppliedDiscounts.AsReadOnly(), prices).ToCloneSafeList();
		}

		public DiscountsContainer Clone()
		{
			// Each list present is cloned and null fields stay null, so the clone keeps the
			// source's phase.
			return new DiscountsContainer()
			{
				oldItems = oldItems?.Clone(),
				items = items?.Clone(),
				disabledDiscounts = disabledDiscounts.Clone(),
				fixedAppliedDiscounts = fixedAppliedDiscounts?.Clone()
			};
		}

		#endregion Public Methods

		#region For upgrade

		public bool UpgradeRequired => oldItems != null;

		/// <summary>
		/// Returns to the editable phase with the old items and drops any fixed discounts.
		/// </summary>
		public void MoveOldItemsToItems()
		{
			items = oldItems;
			oldItems = null;
			fixedAppliedDiscounts = null;
		}

		#endregion For upgrade
	}
}
