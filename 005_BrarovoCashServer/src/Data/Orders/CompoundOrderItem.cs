/*
 * Holds one compound order item: a cooking order item made of two components, a modifier schema
 * and five modifier lists. The public constructor passes the cooking and timing fields to
 * CookingOrderItem, whose constructor runs first and enforces its own rules. It then checks its
 * own arguments and copies each incoming sequence into a new list. The fields are readonly and
 * every property only returns one of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Orders {
	/// <summary>
	/// составной пункт заказа
	/// </summary>
	[CashServerDataClass]
	internal sealed class CompoundOrderItem : CookingOrderItem, ICompoundOrderItem {
		/// <summary>
		/// Leaves the schema and both components null and keeps the empty-array initializers on the
		/// five lists.
		/// </summary>
		private CompoundOrderItem() { }

		/// <summary>
		/// Builds the item in two stages. The base constructor first validates and stores the
		/// shared cooking data; for example, a finish time with no start time throws
		/// ArgumentException there. The body below then checks and stores the compound-specific
		/// parts.
		/// </summary>
		public CompoundOrderItem(
			Guid id,
			Guid guestId,
			IRestaurantSection cookingPlace,
			IReadOnlyList<IRestaurantSection> additionalCookingPlaces,
			ICookingPlaceType cookingPlaceType,
			DateTime? printTime,
			IUser waiter,
			int orderRank,
			IOrderDeletionMethod deletionMethod,
			int serveGroupNumber,
			bool hasMix,
			bool mixDeleted,
			DateTime? cookingStartTime,
			DateTime? cookingFinishTime,
			DateTime? packedTime,
			DateTime? deliverTime,
			DateTime? autoServicePrintDelayStart,
			bool cookingStartedByWaiter,
			bool deliveredOrUndeliveredByUser,
			int course,
			IProductOrderItemComment comment,
			TimeSpan? cookingRequiredTime,
			IProductSize productSize,
			Guid copiedFromItemId,
			IEnumerable<int> serviceCheques,
			IModifierSchema modifierSchema,
			ICompoundItemComponent primaryComponent,
			ICompoundItemComponent secondaryComponent,
			IEnumerable<IChoiceBindingEntry> commonModifiers,
			IEnumerable<IFixedSimpleChoiceBinding> fixedSplittableSimpleModifiers,
			IEnumerable<IFixedGroupChoiceBinding> fixedSplittableGroupModifiers,
			IEnumerable<IFixedSimpleChoiceBinding> fixedCommonSimpleModifiers,
			IEnumerable<IFixedGroupChoiceBinding> fixedCommonGroupModifiers)
			: base(
				id,
				guestId,
				cookingPlace,
				additionalCookingPlaces,
				cookingPlaceType,
				printTime,
				waiter,
				orderRank,
				deletionMethod,
				serveGroupNumber,
				hasMix,
				mixDeleted,
				cookingStartTime,
				cookingFinishTime,
				packedTime,
				deliverTime,
				autoServicePrintDelayStart,
				cookingStartedByWaiter,
				deliveredOrUndeliveredByUser,
				course,
				comment,
				cookingRequiredTime,
				productSize,
				copiedFromItemId,
				serviceCheques) {

			// The schema, the primary component and all five collections are required.
			// secondaryComponent is not checked, so an item can have a primary component and a
			// null secondary one.
			if (modifierSchema == null) throw new ArgumentNullException(nameof(modifierSchema));
			if (primaryComponent == null) throw new ArgumentNullException(nameof(primaryComponent));
			if (commonModifiers == null) throw new ArgumentNullException(nameof(commonModifiers));
			if (fixedSplittableSimpleModifiers == null) throw new ArgumentNullException(nameof(fixedSplittableSimpleModifiers));
			if (fixedSplittableGroupModifiers == null) throw new ArgumentNullException(nameof(fixedSplittableGroupModifiers));
			if (fixedCommonSimpleModifiers == null) throw new ArgumentNullException(nameof(fixedCommonSimpleModifiers));
			if (fixedCommonGroupModifiers == null) throw new ArgumentNullException(nameof(fixedCommonGroupModifiers));
			// Each collection is scanned for null entries before anything is stored. One null
			// element anywhere throws ArgumentException naming that parameter, and no object is
			// returned.
			if (commonModifiers.Any(i => i == null)) {
				throw new ArgumentException("Collection contains null elements", nameof(commonModifiers));
			}
			if (fixedSplittableSimpleModifiers.Any(i => i == null)) {
				throw new ArgumentException("Collection contains null elements", nameof(fixedSplittableSimpleModifiers));
			}
			if (fixedSplittableGroupModifiers.Any(i => i == null)) {
				throw new ArgumentException("Collection contains null elements", nameof(fixedSplittableGroupModifiers));
			}
			if (fixedCommonSimpleModifiers.Any(i => i == null)) {
				throw new ArgumentException("Collection contains null elements", nameof(fixedCommonSimpleModifiers));
			}
			if (fixedCommonGroupModifiers.Any(i => i == null)) {
				throw new ArgumentException("Collection contains null elements", nameof(fixedCommonGroupModifiers));
			}

			this.modifierSchema = modifierSchema;
			this.primaryComponent = primaryComponent;
			this.secondaryComponent = secondaryComponent;
			// ToList copies each sequence into a new list, so later changes to the caller's
			// collection do not show up in this item. An empty input gives an empty list, not
			// null.
			this.commonModifiers = commonModifiers.ToList();
			this.fixedSplittableSimpleModifiers = fixedSplittableSimpleModifiers.ToList();
			this.fixedSplittableGroupModifiers = fixedSplittableGroupModifiers.ToList();
			this.fixedCommonSimpleModifiers = fixedCommonSimpleModifiers.ToList();
			this.fixedCommonGroupModifiers = fixedCommonGroupModifiers.ToList();
		}

		[DefaultType(typeof(ModifierSchema))]
		private readonly IModifierSchema modifierSchema;
		/// <summary>
		/// Not null for items made by the public constructor, which rejects a null schema.
		/// </summary>
		public IModifierSchema ModifierSchema => modifierSchema;

		[DefaultType(typeof(CompoundItemComponent))]
		private readonly ICompoundItemComponent primaryComponent;
		public ICompoundItemComponent PrimaryComponent => primaryComponent;

		[DefaultType(typeof(CompoundItemComponent))]
		private readonly ICompoundItemComponent secondaryComponent;
		/// <summary>
		/// Returns null when the item was built without a secondary component.
		/// </summary>
		public ICompoundItemComponent SecondaryComponent => secondaryComponent;

		[DefaultCollectionItemType(typeof(ChoiceBindingEntry))]
		private readonly IReadOnlyList<IChoiceBindingEntry> commonModifiers = Array.Empty<IChoiceBindingEntry>();
		public IReadOnlyList<IChoiceBindingEntry> CommonModifiers => commonModifiers;

		[DefaultCollectionItemType(typeof(FixedSimpleChoiceBinding))]
		private readonly IReadOnlyList<IFixedSimpleChoiceBinding> fixedSplittableSimpleModifiers = Array.Empty<IFixedSimpleChoiceBinding>();
		public IReadOnlyList<IFixedSimpleChoiceBinding> FixedSplittableSimpleModifiers => fixedSplittableSimpleModifiers;

		[DefaultCollectionItemType(typeof(FixedGroupChoiceBinding))]
		private readonly IReadOnlyList<IFixedGroupChoiceBinding> fixedSplittableGroupModifiers = Array.Empty<IFixedGroupChoiceBinding>();
		public IReadOnlyList<IFixedGroupChoiceBinding> FixedSplittableGroupModifiers => fixedSplittableGroupModifiers;

		[DefaultCollectionItemType(typeof(FixedSimpleChoiceBinding))]
		private readonly IReadOnlyList<IFixedSimpleChoiceBinding> fixedCommonSimpleModifiers = Array.Empty<IFixedSimpleChoiceBinding>();
		public IReadOnlyList<IFixedSimpleChoiceBinding> FixedCommonSimpleModifiers => fixedCommonSimpleModifiers;

		[DefaultCollectionItemType(typeof(FixedGroupChoiceBinding))]
		private readonly IReadOnlyList<IFixedGroupChoiceBinding> fixedCommonGroupModifiers = Array.Empty<IFixedGroupChoiceBinding>();
		public IReadOnlyList<IFixedGroupChoiceBinding> FixedCommonGroupModifiers => fixedCommonGroupModifiers;
	}
}
