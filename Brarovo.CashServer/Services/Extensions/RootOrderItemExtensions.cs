/*
 * Flattens root order items into their dish entries and modifiers, and reads names, state,
 * grouping and cash-register routing from them. A root item is a single product, a time-paid
 * service, or a compound item with a primary component and an optional secondary component. Most
 * methods test for a product, then a time-paid service, and otherwise cast to ICompoundOrderItem,
 * so any other root type throws InvalidCastException. An item counts as deleted when its
 * DeletionMethod is set. The "included" variants drop deleted roots and deleted choice-binding
 * entries. Fiscal text is produced by feeding items into a ProductListStringViewBuilder, either
 * linear and sorted by guest, or hierarchical in the given order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Caches;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions.Localization;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Serialization;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IDishOrderEntry_Guid = System.ValueTuple<Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry, System.Guid>;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class RootOrderItemExtensions
	{
		/// <summary>
		/// Yields the root entry and every child, ignoring deletion. A product yields itself and
		/// then its choice bindings. A service yields itself and then its rate schedule entries. A
		/// compound item never yields itself, only its components and their modifiers. Because this
		/// is an iterator, the null check fires only when enumeration starts, not at the call.
		/// </summary>
		public static IEnumerable<IDishOrderEntry> WithAllChildren(this IRootOrderItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			var productItem = item as IProductOrderItem;
			if (productItem != null)
			{
				yield return productItem;
				foreach (var choice in productItem.ChoiceBindingEntries)
					yield return choice;
				yield break;
			}

			var serviceItem = item as ITimePayServiceOrderItem;
			if (serviceItem != null)
			{
				yield return serviceItem;
				foreach (var rateScheduleEntry in serviceItem.RateScheduleEntries)
					yield return rateScheduleEntry;
				yield break;
			}

			// Any item that is neither a product nor a time-paid service is assumed to be
			// compound; other types throw InvalidCastException when enumeration reaches this cast.
			var compoundItem = (ICompoundOrderItem)item;
			if (compoundItem.SecondaryComponent == null)
			{
				yield return compoundItem.PrimaryComponent;
				foreach (var commonModifier in compoundItem.CommonModifiers)
					yield return commonModifier;
				foreach (var modifier in compoundItem.PrimaryComponent.Modifiers)
					yield return modifier;
			}
			else
			{
				// With two halves, the common modifiers come before both halves. With one half,
				// they follow the primary component instead.
				foreach (var commonModifier in compoundItem.CommonModifiers)
					yield return commonModifier;
				yield return compoundItem.PrimaryComponent;
				foreach (var modifier in compoundItem.PrimaryComponent.Modifiers)
					yield return modifier;
				yield return compoundItem.SecondaryComponent;
				foreach (var modifier in compoundItem.SecondaryComponent.Modifiers)
					yield return modifier;
			}
		}

		/// <summary>
		/// This is not an iterator, so a null sequence is rejected at the call rather than on first
		/// enumeration.
		/// </summary>
		public static IEnumerable<IDishOrderEntry> WithAllChildren(this IEnumerable<IRootOrderItem> items)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			return items.SelectMany(WithAllChildren);
		}

		public static IEnumerable<IDishOrderEntryBuilder> WithAllChildren(this IRootOrderItemBuilder item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			// Reuses the item traversal and casts each yielded entry back to a builder; Cast
			// throws InvalidCastException during enumeration if an entry is not an
			// IDishOrderEntryBuilder.
			return WithAllChildren((IRootOrderItem)item).Cast<IDishOrderEntryBuilder>();
		}

		public static IEnumerable<IDishOrderEntryBuilder> WithAllChildren(this IEnumerable<IRootOrderItemBuilder> items)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			return items.SelectMany(WithAllChildren);
		}

		public static IEnumerable<IDishOrderEntry> WithIncludedChildren(this IRootOrderItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			// A deleted root yields nothing. Otherwise only deleted choice-binding entries are
			// removed, while components, services and rate schedule entries are kept whatever
			// their state.
			return !item.IsDeleted()
				? WithAllChildren(item).Where(entry => !(entry is IChoiceBindingEntry) || !((IChoiceBindingEntry)entry).IsDeleted())
				: Enumerable.Empty<IDishOrderEntry>();
		}

		public static IEnumerable<IDishOrderEntry> WithIncludedChildren(this IEnumerable<IRootOrderItem> items)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			return items.SelectMany(WithIncludedChildren);
		}

		public static IEnumerable<IDishOrderEntryBuilder> WithIncludedChildren(this IRootOrderItemBuilder item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			return WithIncludedChildren((IRootOrderItem)item).Cast<IDishOrderEntryBuilder>();
		}

		/// <summary>
		/// Yields only the top-level entries, each paired with a size and guest. When needSplit is
		/// set and the product's codes report more than one marked unit index, one record is
		/// produced per index. For example, indices [0, 2, 3] give three records tagged 0, 2 and 3,
		/// while zero or one index gives a single untagged record. Compound halves are never split
		/// here.
		/// </summary>
		public static IEnumerable<DishOrderEntryWithParentAmount> GetMainOrderEntriesWithParentAmount(this IRootOrderItem item, bool needSplit = false)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			if (item.IsDeleted())
				yield break;

			var productItem = item as IProductOrderItem;
			if (productItem != null)
			{
				var indices = needSplit ? productItem.Codes.GetMarkedUnitIndices() : Array.Empty<int>();
				if (indices.Length > 1)
					foreach (var index in indices)
						yield return new DishOrderEntryWithParentAmount(productItem, productItem.ProductSize, productItem.GuestId, index);
				else
					yield return new DishOrderEntryWithParentAmount(productItem, productItem.ProductSize, productItem.GuestId);
				yield break;
			}

			var serviceItem = item as ITimePayServiceOrderItem;
			if (serviceItem != null)
			{
				// A time-paid service carries no product size, so null is passed.
				yield return new DishOrderEntryWithParentAmount(serviceItem, null, serviceItem.GuestId);
				yield break;
			}

			var compoundItem = (ICompoundOrderItem)item;
			if (compoundItem.SecondaryComponent == null)
			{
				// Both halves of a compound item share the compound's ProductSize and GuestId.
				yield return new DishOrderEntryWithParentAmount(compoundItem.PrimaryComponent, compoundItem.ProductSize, compoundItem.GuestId);
			}
			else
			{
				yield return new DishOrderEntryWithParentAmount(compoundItem.PrimaryComponent, compoundItem.ProductSize, compoundItem.GuestId);
				yield return new DishOrderEntryWithParentAmount(compoundItem.SecondaryComponent, compoundItem.ProductSize, compoundItem.GuestId);
			}
		}

		/// <summary>
		/// Wraps one modifier, picking the record constructor by the runtime type of parent: a
		/// compound component or a root item. Any other parent type throws ArgumentException. If
		/// needSplit is set and the modifier's codes have more than one marked unit index, one
		/// record is yielded per index; otherwise a single unsplit record is yielded.
		/// </summary>
		private static IEnumerable<DishOrderEntryWithParentAmount> CreateModifierEntriesWithMarkSplit(
			IChoiceBindingEntry modifier, decimal? parentAmount, object parent, Guid? guestId, bool needSplit = false)
		{
			var markedIds = needSplit ? modifier.Codes.GetMarkedUnitIndices() : Array.Empty<int>();
			if (markedIds.Length > 1)
			{
				foreach (var markedId in markedIds)
				{
					switch (parent)
					{
						case ICompoundItemComponent compoundItemComponent:
							yield return new DishOrderEntryWithParentAmount(modifier, parentAmount, compoundItemComponent, guestId, markedId);
							break;
						case IRootOrderItem rootItem:
							yield return new DishOrderEntryWithParentAmount(modifier, parentAmount, rootItem, guestId, markedId);
							break;
						default:
							throw new ArgumentException(string.Format("Unsupported parent type: {0}", parent.GetType()), "parent");
					}
				}
			}
			else
			{
				switch (parent)
				{
					case ICompoundItemComponent compoundItemComponent:
						yield return new DishOrderEntryWithParentAmount(modifier, parentAmount, compoundItemComponent, guestId);
						break;
					case IRootOrderItem rootItem:
						yield return new DishOrderEntryWithParentAmount(modifier, parentAmount, rootItem, guestId);
						break;
					default:
						throw new ArgumentException(string.Format("Unsupported parent type: {0}", parent.GetType()), "parent");
				}
			}
		}

		/// <summary>
		/// Yields the non-deleted modifiers of one main entry, ordered by Rank and paired with the
		/// amount of their parent. For a two-half compound, currentEntry picks the half to report.
		/// Common modifiers are emitted only for the primary half, so calling this once per half
		/// never repeats them.
		/// </summary>
		public static IEnumerable<DishOrderEntryWithParentAmount> GetChildOrderEntriesWithParentAmount(this IRootOrderItem item, DishOrderEntryWithParentAmount currentEntry, bool needSplit = false)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			if (item.IsDeleted())
				yield break;

			var productItem = item as IProductOrderItem;
			if (productItem != null)
			{
				// Product modifiers use the product's Amount as the parent amount and the product
				// itself as the parent.
				foreach (var modifier in productItem.ChoiceBindingEntries.Where(modifier => !modifier.IsDeleted()).OrderBy(m => m.Rank))
				{
					foreach (var entry in CreateModifierEntriesWithMarkSplit(modifier, productItem.Amount, productItem, productItem.GuestId, needSplit))
						yield return entry;
				}
				yield break;
			}

			var serviceItem = item as ITimePayServiceOrderItem;
			if (serviceItem != null)
			{
				foreach (var rateScheduleEntry in serviceItem.RateScheduleEntries)
					yield return new DishOrderEntryWithParentAmount(rateScheduleEntry, null, serviceItem.GuestId);
				yield break;
			}

			var compoundItem = (ICompoundOrderItem)item;
			// The compound item's own amount is the parent amount for common modifiers, while
			// half-specific modifiers use their component's Amount.
			var compoundItemAmount = compoundItem.GetAmount();
			if (compoundItem.SecondaryComponent == null)
			{
				// With a single half, common modifiers are attached to the primary component as
				// parent. In the two-half branch they are attached to the compound item as a
				// whole.
				foreach (var commonModifier in compoundItem.CommonModifiers.Where(modifier => !modifier.IsDeleted()).OrderBy(m => m.Rank))
					foreach (var dishOrderEntryWithParentAmount in CreateModifierEntriesWithMarkSplit(commonModifier, compoundItemAmount, compoundItem.PrimaryComponent, compoundItem.GuestId, needSplit))
						yield return dishOrderEntryWithParentAmount;
				foreach (var modifier in compoundItem.PrimaryComponent.Modifiers.Where(modifier => !modifier.IsDeleted()).OrderBy(m => m.Rank))
					foreach (var dishOrderEntryWithParentAmount in CreateModifierEntriesWithMarkSplit(modifier, compoundItem.PrimaryComponent.Amount, compoundItem.PrimaryComponent, compoundItem.GuestId, needSplit))
						yield return dishOrderEntryWithParentAmount;
			}
			else
			{
				// Compared by reference, so currentEntry must hold the very component instance
				// this item owns, such as one produced by GetMainOrderEntriesWithParentAmount on
				// the same item.
				if (ReferenceEquals(currentEntry.OrderEntry, compoundItem.PrimaryComponent))
				{
					foreach (var commonModifier in compoundItem.CommonModifiers.Where(modifier => !modifier.IsDeleted()).OrderBy(m => m.Rank))
						foreach (var dishOrderEntryWithParentAmount in CreateModifierEntriesWithMarkSplit(commonModifier, compoundItemAmount, compoundItem, compoundItem.GuestId, needSplit))
							yield return dishOrderEntryWithParentAmount;
				}

				// Any entry other than the primary component selects the secondary half.
				var currentHalf = ReferenceEquals(currentEntry.OrderEntry, compoundItem.PrimaryComponent) ? compoundItem.PrimaryComponent : compoundItem.SecondaryComponent;
				foreach (var modifier in currentHalf.Modifiers.Where(modifier => !modifier.IsDeleted()).OrderBy(m => m.Rank))
					foreach (var dishOrderEntryWithParentAmount in CreateModifierEntriesWithMarkSplit(modifier, currentHalf.Amount, currentHalf, compoundItem.GuestId, needSplit))
						yield return dishOrderEntryWithParentAmount;
			}
		}

		/// <summary>
		/// Same traversal order as WithAllChildren, but deleted roots and deleted modifiers are
		/// skipped, modifiers are ordered by Rank, and each entry is paired with a parent amount
		/// and guest. Main entries carry ProductSize, modifiers carry the parent's amount, and
		/// nothing is split by marked units.
		/// </summary>
		public static IEnumerable<DishOrderEntryWithParentAmount> WithIncludedChildrenAndParentAmount(this IRootOrderItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			if (item.IsDeleted())
				yield break;

			var productItem = item as IProductOrderItem;
			if (productItem != null)
			{
				yield return new DishOrderEntryWithParentAmount(productItem, productItem.ProductSize, productItem.GuestId);
				foreach (var modifier in productItem.ChoiceBindingEntries.Where(modifier => !modifier.IsDeleted()).OrderBy(m => m.Rank))
					yield return new DishOrderEntryWithParentAmount(modifier, productItem.Amount, productItem, productItem.GuestId);
				yield break;
			}

			var serviceItem = item as ITimePayServiceOrderItem;
			if (serviceItem != null)
			{
				yield return new DishOrderEntryWithParentAmount(serviceItem, null, serviceItem.GuestId);
				foreach (var rateScheduleEntry in serviceItem.RateScheduleEntries)
					yield return new DishOrderEntryWithParentAmount(rateScheduleEntry, null, serviceItem.GuestId);
				yield break;
			}

			var compoundItem = (ICompoundOrderItem)item;
			var compoundItemAmount = compoundItem.GetAmount();
			if (compoundItem.SecondaryComponent == null)
			{
				yield return new DishOrderEntryWithParentAmount(compoundItem.PrimaryComponent, compoundItem.ProductSize, compoundItem.GuestId);
				foreach (var commonModifier in compoundItem.CommonModifiers.Where(modifier => !modifier.IsDeleted()).OrderBy(m => m.Rank))
					yield return new DishOrderEntryWithParentAmount(commonModifier, compoundItemAmount, compoundItem.PrimaryComponent, compoundItem.GuestId);
				foreach (var modifier in compoundItem.PrimaryComponent.Modifiers.Where(modifier => !modifier.IsDeleted()).OrderBy(m => m.Rank))
					yield return new DishOrderEntryWithParentAmount(modifier, compoundItem.PrimaryComponent.Amount, compoundItem.PrimaryComponent, compoundItem.GuestId);
			}
			else
			{
				// In the two-half case, common modifiers name the whole compound item as parent,
				// unlike the single-half branch above, where the primary component is the parent.
				foreach (var commonModifier in compoundItem.CommonModifiers.Where(modifier => !modifier.IsDeleted()).OrderBy(m => m.Rank))
					yield return new DishOrderEntryWithParentAmount(commonModifier, compoundItemAmount, compoundItem, compoundItem.GuestId);
				
				yield return new DishOrderEntryWithParentAmount(compoundItem.PrimaryComponent, compoundItem.ProductSize, compoundItem.GuestId);
				foreach (var modifier in compoundItem.PrimaryComponent.Modifiers.Where(modifier => !modifier.IsDeleted()).OrderBy(m => m.Rank))
					yield return new DishOrderEntryWithParentAmount(modifier, compoundItem.PrimaryComponent.Amount, compoundItem.PrimaryComponent, compoundItem.GuestId);

				yield return new DishOrderEntryWithParentAmount(compoundItem.SecondaryComponent, compoundItem.ProductSize, compoundItem.GuestId);
				foreach (var modifier in compoundItem.SecondaryComponent.Modifiers.Where(modifier => !modifier.IsDeleted()).OrderBy(m => m.Rank))
					yield return new DishOrderEntryWithParentAmount(modifier, compoundItem.SecondaryComponent.Amount, compoundItem.SecondaryComponent, compoundItem.GuestId);
			}
		}

		public static IEnumerable<DishOrderEntryWithParentAmount> WithIncludedChildrenAndParentAmount(this IEnumerable<IRootOrderItem> items)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			// Roots are ordered by OrderRank before flattening; OrderBy is stable, so items with
			// equal rank keep their input order.
			return items.OrderBy(i => i.OrderRank).SelectMany(WithIncludedChildrenAndParentAmount);
		}

		public static IEnumerable<IDishOrderEntry_Guid> WithIncludedChildrenAndParentGuestId(this IRootOrderItem item)
		{
			// WithIncludedChildren rejects a null item immediately; each surviving entry is tagged
			// with the root's GuestId, not its own.
			return item.WithIncludedChildren().Select(i => new IDishOrderEntry_Guid(i, item.GuestId));
		}

		public static IEnumerable<IDishOrderEntry_Guid> WithIncludedChildrenAndParentGuestId(this IEnumerable<IRootOrderItem> items)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			return items.SelectMany(WithIncludedChildrenAndParentGuestId);
		}

		/// <summary>
		/// Products and services are dish entries and report their own Amount; anything else is
		/// cast to ICompoundOrderItem and asked for its amount.
		/// </summary>
		public static decimal GetAmount(this IRootOrderItem orderItem)
		{
			var dishItem = orderItem as IDishOrderEntry;
			return dishItem != null
				? dishItem.Amount
				: ((ICompoundOrderItem)orderItem).GetAmount();
		}

		public static IProductOrderItemComment GetComment(this IRootOrderItem orderItem)
		{
			if (orderItem == null)
				throw new ArgumentNullException("orderItem");

			// Yields null for any item that is not an ICookingOrderItem.
			return (orderItem as ICookingOrderItem)?.Comment;
		}

		public static bool IsDeleted(this IRootOrderItem orderItem)
		{
			if (orderItem == null)
				throw new ArgumentNullException("orderItem");

			// Any non-null DeletionMethod marks the item deleted, regardless of which method it
			// is.
			return orderItem.DeletionMethod != null;
		}

		public static bool IsService(this IRootOrderItem orderItem)
		{
			if (orderItem == null)
				throw new ArgumentNullException("orderItem");

			// Only products can be services here; compound items and time-paid services always
			// return false.
			return orderItem is IProductOrderItem productItem && productItem.Dish.IsService;
		}

		public static bool BillCancelledWithoutConfirmation(this IRootOrderItem orderItem)
		{
			if (orderItem == null)
				throw new ArgumentNullException("orderItem");

			var dishItem = orderItem as IDishOrderEntry;
			if (dishItem != null)
				return dishItem.BillCancelledWithoutConfirmation();

			// For a compound item the result is true when the primary component has a
			// ConfirmedResultSum, or when a secondary component exists and has one.
			var compoundItem = (ICompoundOrderItem)orderItem;
			return compoundItem.PrimaryComponent.ConfirmedResultSum.HasValue
				|| compoundItem.SecondaryComponent?.ConfirmedResultSum != null;
		}

		public static IEnumerable<T> WhereNotDeleted<T>(this IEnumerable<T> orderEntries) where T : IRootOrderItem
		{
			// Deferred: nothing is evaluated until the result is enumerated.
			return orderEntries.Where(orderEntry => !orderEntry.IsDeleted());
		}

		public static decimal CalculateCostWithChildren(this IRootOrderItem orderItem, IOrderPrices orderPrices)
		{
			if (orderItem == null)
				throw new ArgumentNullException("orderItem");

			// Sums the Cost looked up in orderPrices for each included entry. For example, a
			// product costing 5 with non-deleted modifiers costing 1 and 0.5 gives 6.5, a deleted
			// modifier is left out, and a deleted root gives 0.
			return orderItem.WithIncludedChildren().Sum(orderEntry => orderPrices[orderEntry].Cost);
		}

		/// <summary>
		/// Build product list string view
		/// to embed in fiscal documents without hierarchy.
		/// </summary>
		public static string GetLinearStringView(this IEnumerable<IRootOrderItem> items, IEnumerable<IBaseOrderGuest> guests,
			IOrderPrices orderPrices)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			if (orderPrices == null)
				throw new ArgumentNullException("orderPrices");

			// The linear builder receives items sorted by guest rank through BuildStringView
			// below.
			var builder = ProductListStringViewBuilder.CreateLinear();
			BuildStringView(items, guests, orderPrices, builder);
			return builder.GetResult();
		}

		internal static void BuildStringView(this IEnumerable<IRootOrderItem> items, IEnumerable<IBaseOrderGuest> guests, IOrderPrices orderPrices, ProductListStringViewBuilder builder)
		{
			// guests is enumerated eagerly into a dictionary, so it must not be null and must not
			// contain duplicate guest Ids, or ToDictionary throws.
			items = items.SortRootOrderItems(guests);

			items.ForEach(item => item.BuildStringView(orderPrices, builder));
		}

		/// <summary>
		/// Sorting root orders by rank of guest.
		/// </summary>
		public static IEnumerable<IRootOrderItem> SortRootOrderItems(this IEnumerable<IRootOrderItem> items, IEnumerable<IBaseOrderGuest> guests)
		{
			// Items whose guest is not in guests sort with rank 0, and ties are broken by the
			// item's OrderRank. For example, with guest A at rank 2 and guest B at rank 1, items
			// (A, 1), (B, 5) and (unknown, 3) come out as unknown, B, A.
			var guestRanks = guests.ToDictionary(guest => guest.Id, guest => guest.OrderRank, GuidComparer.Default);
			return items.OrderBy(item =>
				guestRanks.TryGetValue(item.GuestId, out var guestOrderRank) ? guestOrderRank : 0).ThenBy(item => item.OrderRank);
		}

		/// <summary>
		/// Build product list string view
		/// to embed in fiscal documents.
		/// </summary>
		public static string GetHierarchicalStringView(this IEnumerable<IRootOrderItem> items, IOrderPrices prices)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			if (prices == null)
				throw new ArgumentNullException("prices");

			var builder = ProductListStringViewBuilder.CreateHierarchical();

			// Unlike the linear view, items are appended in the order given, without sorting.
			items.ForEach(item => item.BuildStringView(prices, builder));

			return builder.GetResult();
		}

		/// <summary>
		/// Appends one root item and its visible modifiers to the builder. A time-paid service
		/// always adds its name, even when deleted, but adds its rate entries only when not
		/// deleted. Elapsed times are measured against DateTime.Now, so the text depends on when it
		/// is built. Products and compound items pass the two callbacks below to
		/// ExecuteActionsForOrderedVisibleModifiers.
		/// </summary>
		private static void BuildStringView(this IRootOrderItem orderItem, IOrderPrices orderPrices, ProductListStringViewBuilder builder)
		{
			if (orderItem == null)
				throw new ArgumentNullException(nameof(orderItem));
			if (builder == null)
				throw new ArgumentNullException(nameof(builder));

			if (orderItem is ITimePayServiceOrderItem serviceOrderItem)
			{
				builder.AddTimePayService(serviceOrderItem.GetLocalizedName());
				if (serviceOrderItem.IsDeleted())
					return;
				foreach (var rateScheduleEntry in serviceOrderItem.RateScheduleEntries)
					builder.AddTimePayServiceEntry(rateScheduleEntry.GetEntryLocalizedName(),
						rateScheduleEntry.GetTotalElapsedTime(DateTime.Now, serviceOrderItem.RateSchedule));
				return;
			}

			// Callback for choice-binding modifiers: deleted ones are skipped, a custom name wins
			// over the localized name, and the amount is made relative to the parent amount.
			// HideIfDefaultAmount falls back to false when there is no child choice binding.
			Action<IChoiceBindingEntry, decimal, int, bool> action = (choiceBindingEntry, parentAmount, defaultAmount, isPaid) =>
			{
				var hideIfDefaultAmount = choiceBindingEntry.ChildChoiceBinding?.HideIfDefaultAmount ?? false;
				if (!choiceBindingEntry.IsDeleted())
					builder.AddModifier(choiceBindingEntry.DishCustomName ?? choiceBindingEntry.GetEntryLocalizedName(), choiceBindingEntry.CalculateRelativeAmount(parentAmount),
						choiceBindingEntry.IsAmountIndependentOfParentAmount(), defaultAmount, hideIfDefaultAmount, isPaid);
			};
			
			// Callback for fixed child bindings: they are added with a zero amount and marked as
			// not paid, taking the hide flag and amount independence from the binding itself.
			Action<IFixedChildChoiceBinding, IRootOrderItem, int> actionForFixedChild = (choiceBinding, parent, defaultAmount) => builder.AddModifier(choiceBinding.Product.GetLocalizedName(), 
				decimal.Zero, choiceBinding.AmountIndependentOfParentAmount, defaultAmount, choiceBinding.HideIfDefaultAmount, false);

			if (orderItem is IProductOrderItem productItem)
			{
				builder.AddProduct(productItem.GetLocalizedName(), productItem.ProductSize, productItem.Amount);
				productItem.ExecuteActionsForOrderedVisibleModifiers(orderPrices, action, actionForFixedChild);
				return;
			}

			var compoundItem = (ICompoundOrderItem)orderItem;
			// Each half is listed under its custom name, or its localized name if none, with the
			// compound's size and that half's own Amount.
			builder.AddProduct(compoundItem.PrimaryComponent.DishCustomName ?? compoundItem.PrimaryComponent.GetEntryLocalizedName(), 
				compoundItem.ProductSize, compoundItem.PrimaryComponent.Amount);
			// Modifiers of the whole compound item are emitted before the primary component's own
			// modifiers.
			compoundItem.ExecuteActionsForOrderedVisibleModifiers(orderPrices, action, actionForFixedChild);
			compoundItem.PrimaryComponent.ExecuteActionsForOrderedVisibleModifiers(compoundItem, orderPrices, action, actionForFixedChild);
			if (compoundItem.SecondaryComponent != null)
			{
				builder.AddProduct(compoundItem.SecondaryComponent.DishCustomName ?? compoundItem.SecondaryComponent.GetEntryLocalizedName(),
					compoundItem.ProductSize, compoundItem.SecondaryComponent.Amount);
				compoundItem.ExecuteActionsForOrderedVisibleModifiers(orderPrices, action, actionForFixedChild);
				compoundItem.SecondaryComponent.ExecuteActionsForOrderedVisibleModifiers(compoundItem, orderPrices, action, actionForFixedChild);
			}
		}

		/// <summary>
		/// Groups consecutive cooking items linked by a mix, walking items in OrderRank order. An
		/// item with a non-deleted mix opens or extends a group. The next item without one joins as
		/// the last member and closes the group, while a deleted item or one of another type closes
		/// it without joining. For example, A(mix), B(mix), C, D gives one group [A, B, C], and D
		/// alone is never yielded.
		/// </summary>
		public static IEnumerable<ICollection<TCookingItem>> GetMixGroups<TRootItem, TCookingItem>(this IEnumerable<TRootItem> orderItems)
			where TRootItem : IRootOrderItem
			where TCookingItem : class, TRootItem, ICookingOrderItem
		{
			if (orderItems == null) throw new ArgumentNullException(nameof(orderItems));

			// A null collector means no group is open; each group gets a fresh list, so groups
			// already yielded are not changed later.
			ICollection<TCookingItem> collector = null;

			foreach (var orderItem in orderItems.OrderBy(orderItem => orderItem.OrderRank))
			{
				var cookingItem = orderItem as TCookingItem;
				if (cookingItem == null || cookingItem.IsDeleted())
				{
					if (collector != null)
					{
						yield return collector;
						collector = null;
					}
				}
				else if (cookingItem.HasNotDeletedMix())
				{
					if (collector == null)
						collector = new List<TCookingItem>();
					collector.Add(cookingItem);
				}
				else if (collector != null)
				{
					collector.Add(cookingItem);
					yield return collector;
					collector = null;
				}
			}

			// A group still open after the last item is yielded as is.
			if (collector != null)
				yield return collector;
		}

		/// <summary>
		/// Pairs the item and its included entries with cash registers by cooking place type. If
		/// the root's type is not mapped, nothing is yielded, even for modifiers that would map
		/// elsewhere. Non-modifier entries and modifiers cooked with the main dish go to the root's
		/// register. Other modifiers use their own cooking place type and are dropped when it is
		/// unmapped.
		/// </summary>
		public static IEnumerable<Pair<ICashRegister, IDishOrderEntry>> GetCashRegistersWithOrderEntry(
			this IRootOrderItem orderItem, IDictionary<ICookingPlaceType, ICashRegister> cookingPlaceTypeToCashRegister)
		{
			// This membership test is what keeps the later indexer lookups by the root's type from
			// throwing KeyNotFoundException.
			if (!cookingPlaceTypeToCashRegister.ContainsKey(orderItem.CookingPlaceType))
				yield break;

			if (orderItem is ITimePayServiceOrderItem serviceOrderItem)
			{
				var cashRegister = cookingPlaceTypeToCashRegister[serviceOrderItem.CookingPlaceType];
				// For a time-paid service, the service and all its rate schedule entries go to the
				// same register, with no deletion filtering.
				yield return new Pair<ICashRegister, IDishOrderEntry>(cashRegister, serviceOrderItem);
				foreach (var rateScheduleEntry in serviceOrderItem.RateScheduleEntries)
					yield return new Pair<ICashRegister, IDishOrderEntry>(cashRegister, rateScheduleEntry);
				yield break;
			}

			foreach (var orderEntry in orderItem.WithIncludedChildren())
			{
				var choiceBindingEntry = orderEntry as IChoiceBindingEntry;
				if (choiceBindingEntry == null)
					yield return new Pair<ICashRegister, IDishOrderEntry>(cookingPlaceTypeToCashRegister[orderItem.CookingPlaceType], orderEntry);
				else if (choiceBindingEntry.GetCookWithMainDish())
					yield return new Pair<ICashRegister, IDishOrderEntry>(cookingPlaceTypeToCashRegister[orderItem.CookingPlaceType], choiceBindingEntry);
				else if (cookingPlaceTypeToCashRegister.ContainsKey(choiceBindingEntry.GetCookingPlaceType()))
					yield return new Pair<ICashRegister, IDishOrderEntry>(cookingPlaceTypeToCashRegister[choiceBindingEntry.GetCookingPlaceType()], choiceBindingEntry);
			}
		}

		public static IProductSize TryGetOrderItemSize(this IRootOrderItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			// Yields null for items that are not cooking items.
			return (item as ICookingOrderItem)?.ProductSize;
		}

		public static bool IsComboItem(this IRootOrderItem item, IBaseOrder order)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			if (order == null)
				throw new ArgumentNullException("order");

			return item.TryGetCombo(order) != null;
		}

		public static IOrderCombo TryGetCombo(this IRootOrderItem item, IBaseOrder order)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			if (order == null)
				throw new ArgumentNullException("order");

			if (!(item is ICookingOrderItem))
				return null;

			// An item is in a combo when its Id appears among a combo's OrderRootItemsByGroups
			// values. SingleOrDefault returns null when none match and throws
			// InvalidOperationException when more than one combo lists it.
			return order.Combos.SingleOrDefault(c => c.OrderRootItemsByGroups.ContainsValue(item.Id));
		}

		/// <summary>
		/// A BILL status overrides everything. A time-paid service is CookingStarted once started.
		/// Before that it is PrintedNotCooking if any rate entry has positive elapsed time or it
		/// has been printed, and Added otherwise. Cooking items are checked from the latest
		/// milestone back: an item with both CookingStartTime and PackedTime but no ServeTime is
		/// Packed.
		/// </summary>
		public static OrderProductState CalculateItemState(this IRootOrderItem item, OrderStatus status)
		{
			if (status == OrderStatus.BILL)
				return OrderProductState.InBill;

			if (item is ITimePayServiceOrderItem serviceOrderItem)
			{
				var isStarted = serviceOrderItem.IsStarted();
				if (!isStarted)
				{
					var hasTotalElapsedTime = serviceOrderItem.RateScheduleEntries.Any(r => r.ElapsedTime > TimeSpan.Zero);
					if (!hasTotalElapsedTime)
						return serviceOrderItem.PrintTime.HasValue ? OrderProductState.PrintedNotCooking : OrderProductState.Added;
					return OrderProductState.PrintedNotCooking;
				}
				return OrderProductState.CookingStarted;
			}

			// Items that are neither time-paid services nor cooking items throw
			// InvalidCastException here.
			var cookingItem = (ICookingOrderItem)item;
			if (cookingItem.ServeTime.HasValue)
				return OrderProductState.Served;
			if (cookingItem.PackedTime.HasValue)
				return OrderProductState.Packed;
			if (cookingItem.CookingFinishTime.HasValue)
				return OrderProductState.CookingCompleted;
			if (cookingItem.CookingStartTime.HasValue)
				return OrderProductState.CookingStarted;
			return cookingItem.PrintTime.HasValue
				? OrderProductState.PrintedNotCooking
				: OrderProductState.Added;
		}

		public static bool Printed(this IRootOrderItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			return item.PrintTime.HasValue;
		}

		public static string GetName(this IRootOrderItem orderItem)
		{
			if (orderItem == null)
				throw new ArgumentNullException("orderItem");

			// Any item that is neither a product nor a compound item is cast to a time-paid
			// service, so other types throw InvalidCastException.
			if (orderItem is IProductOrderItem productItem)
				return productItem.GetEntryName();

			if (!(orderItem is ICompoundOrderItem compoundItem))
				return ((ITimePayServiceOrderItem) orderItem).GetEntryName();

			return compoundItem.GetName();
		}

		public static string GetForeignName(this IRootOrderItem orderItem)
		{
			if (orderItem == null)
				throw new ArgumentNullException("orderItem");

			if (orderItem is IProductOrderItem productItem)
				return productItem.GetEntryForeignName();

			if (orderItem is ICompoundOrderItem compoundItem)
				return compoundItem.GetForeignName();

			return ((ITimePayServiceOrderItem) orderItem).GetEntryForeignName();
		}

		public static string GetLocalizedName(this IRootOrderItem orderItem)
		{
			if (orderItem == null)
				throw new ArgumentNullException("orderItem");

			// Reads the foreign-name setting from the global configuration on every call, so a
			// change takes effect on the next call.
			return ServiceFactory.Instance.Config.CafeSetup.Instance.UseForeignNameForMenuAndBills
				? orderItem.GetForeignName()
				: orderItem.GetName();
		}

		public static IEnumerable<ICookingOrderItem> GetDelayedItemsToPrint(this IEnumerable<IRootOrderItem> source)
		{
			return source.GetDelayedItemsToPrint<ICookingOrderItem>();
		}

		public static IEnumerable<ICookingOrderItemBuilder> GetDelayedItemsToPrint(this IEnumerable<IRootOrderItemBuilder> source)
		{
			return source.GetDelayedItemsToPrint<ICookingOrderItemBuilder>();
		}

		/// <summary>
		/// Converts to string convenient for logging.
		/// </summary>
		/// <param name="item">Instance of <see cref="IRootOrderItem"/>. Shouldn't be null.</param>
		/// <param name="includeAmount">True, if include amount in result. False otherwise. By default is false.</param>
		/// <returns>String representation of <paramref name="item"/>, combining information about its id, name and 
		/// amount (if <paramref name="includeAmount"/> flag is set).
		/// </returns>
		public static string ToLogString(this IRootOrderItem item, bool includeAmount = false)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			// The amount suffix is empty unless includeAmount is set, giving "Name (Id)" by
			// default.
			var amountStringRepresentation = includeAmount ? GetAmount(item).ToLogStringOrEmpty("amount") : string.Empty;
			return string.Format("{0} ({1}){2}", item.GetName(), item.Id, amountStringRepresentation);
		}

		public static bool IsHasOpenPriceConflict(this IRootOrderItem item)
		{
			// Only products whose dish allows an open price can conflict: a positive open price on
			// a purchase dish, or a negative open price on any other dish. An open price of 0
			// never conflicts.
			if (item is IProductOrderItem productItem)
				if (productItem.Dish != null && productItem.Dish.CanSetOpenPrice)
					if ((productItem.OpenPrice > 0 && productItem.Dish.IsForPurchase) || (productItem.OpenPrice < 0 && !productItem.Dish.IsForPurchase))
						return true;
			return false;
		}

		private static IEnumerable<TCookingOrderItem> GetDelayedItemsToPrint<TCookingOrderItem>(
			this IEnumerable<IRootOrderItem> source)
			where TCookingOrderItem : ICookingOrderItem
		{
			// Keeps items that are not deleted, are of the requested cooking type, have not been
			// printed, and have an auto-service print delay start; evaluation is deferred.
			return source
				.WhereNotDeleted()
				.OfType<TCookingOrderItem>()
				.Where(cookingItem => !cookingItem.Printed() && cookingItem.AutoServicePrintDelayStart.HasValue);
		}

		/// <summary>
		/// Проверка на товар магазина:
		/// - не услуга;
		/// - не требуется кухня.
		/// </summary>
		public static bool IsForPurchase(this IRootOrderItem item)
		{
			return item is IProductOrderItem productOrderItem && productOrderItem.Dish.IsForPurchase;
		}

		public static bool CanGroupOnCheque(this IRootOrderItem cookingItem, IRootOrderItem compareToOrderItem)
		{
			// Items group only when both are non-null and of exactly the same runtime type, so two
			// different classes implementing the same interface never group.
			if (cookingItem == null || compareToOrderItem == null) return false;

			if (cookingItem.GetType() != compareToOrderItem.GetType())
				return false;

			switch (cookingItem)
			{
				case IProductOrderItem productItem:
					return CanGroupProductItems(productItem, (IProductOrderItem) compareToOrderItem);

				case ICompoundOrderItem compoundItem:
					return CanGroupCompoundItems(compoundItem, (ICompoundOrderItem) compareToOrderItem);

				// Time-paid services never share a cheque line.
				case ITimePayServiceOrderItem _:
					return false;

				default:
					return false;

			}
		}

		private static bool CanGroupProductItems(IProductOrderItem productItem, IProductOrderItem compareToProductItem)
		{
			// Products group only when neither dish sells from balance and both use the same dish
			// Id. Their choice-binding dish Ids must also match in the same order, deleted entries
			// and amounts included, so [X, Y] against [Y, X] does not group.
			if (
				!productItem.Dish.UseBalanceForSell
				&& !compareToProductItem.Dish.UseBalanceForSell
				&& productItem.Dish.Id == compareToProductItem.Dish.Id
			)
			{
				var modifiers = productItem.ChoiceBindingEntries.Select(m => m.Dish.Id);
				var compareToModifiers = compareToProductItem.ChoiceBindingEntries.Select(m => m.Dish.Id);
				return modifiers.SequenceEqual(compareToModifiers);
			}
			return false;
		}

		private static bool CanGroupCompoundItems(ICompoundOrderItem compoundItem, ICompoundOrderItem compareToItem)
		{
			// The primary components must be groupable, and either both items lack a secondary
			// component or both have groupable ones.
			return CanGroupComponentItems(compoundItem.PrimaryComponent, compareToItem.PrimaryComponent)
				   && (
						(compoundItem.SecondaryComponent == null && compareToItem.SecondaryComponent == null) ||
						(compoundItem.SecondaryComponent != null && compareToItem.SecondaryComponent != null && CanGroupComponentItems(compoundItem.SecondaryComponent, compareToItem.SecondaryComponent))
					);
		}

		private static bool CanGroupComponentItems(ICompoundItemComponent component, ICompoundItemComponent compareToComponent)
		{
			// Same rule as for products, applied to a component's dish and its modifiers' dish Ids
			// in order.
			if (
				!component.Dish.UseBalanceForSell
				&& !compareToComponent.Dish.UseBalanceForSell
				&& component.Dish.Id == compareToComponent.Dish.Id
			)
			{
				var modifiers = component.Modifiers.Select(m => m.Dish.Id);
				var compareToModifiers = compareToComponent.Modifiers.Select(m => m.Dish.Id);
				return modifiers.SequenceEqual(compareToModifiers);
			}
			return false;
		}
	}
}
