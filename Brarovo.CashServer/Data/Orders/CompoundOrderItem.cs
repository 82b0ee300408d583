/*
 * Describes a compound order item built from a primary component and an optional secondary
 * component, a modifier schema, and five lists of modifier bindings divided into common and
 * splittable, simple and group kinds. Every cooking-related argument goes unchanged to the
 * CookingOrderItem base constructor, which runs before any check here. The constructor then makes
 * sure the required references and all five lists are non-null and that no list holds a null
 * element. Only after that does it store copies of the lists. The data is exposed through
 * read-only properties, and nothing here changes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Orders
{
	[CashServerDataClass]
	public sealed class CompoundOrderItem : CookingOrderItem, ICompoundOrderItem
	{
		[DefaultType(typeof(ModifierSchema))]
		readonly IModifierSchema modifierSchema;
		/// <summary>
		/// Each list starts as an empty array, so an instance made through the parameterless
		/// constructor reports empty lists rather than null; the public constructor replaces all
		/// five.
		/// </summary>
		[DefaultCollectionItemType(typeof(ChoiceBindingEntry))]
		readonly IReadOnlyList<IChoiceBindingEntry> commonModifiers = Array.Empty<IChoiceBindingEntry>();
		[DefaultCollectionItemType(typeof(FixedSimpleChoiceBinding))]
		readonly IReadOnlyList<IFixedSimpleChoiceBinding> fixedSplittableSimpleModifiers = Array.Empty<IFixedSimpleChoiceBinding>();
		[DefaultCollectionItemType(typeof(FixedGroupChoiceBinding))]
		readonly IReadOnlyList<IFixedGroupChoiceBinding> fixedSplittableGroupModifiers = Array.Empty<IFixedGroupChoiceBinding>();
		[DefaultCollectionItemType(typeof(FixedSimpleChoiceBinding))]
		readonly IReadOnlyList<IFixedSimpleChoiceBinding> fixedCommonSimpleModifiers = Array.Empty<IFixedSimpleChoiceBinding>();
		[DefaultCollectionItemType(typeof(FixedGroupChoiceBinding))]
		readonly IReadOnlyList<IFixedGroupChoiceBinding> fixedCommonGroupModifiers = Array.Empty<IFixedGroupChoiceBinding>();
		[DefaultType(typeof(CompoundItemComponent))]
		readonly ICompoundItemComponent primaryComponent;
		/// <summary>
		/// Unlike the primary component, the secondary one is never checked for null, so it may be
		/// absent.
		/// </summary>
		[DefaultType(typeof(CompoundItemComponent))]
		readonly ICompoundItemComponent secondaryComponent;

		public IModifierSchema ModifierSchema => modifierSchema;
		public ICompoundItemComponent PrimaryComponent => primaryComponent;
		public ICompoundItemComponent SecondaryComponent => secondaryComponent;
		public IReadOnlyList<IChoiceBindingEntry> CommonModifiers => commonModifiers;
		public IReadOnlyList<IFixedSimpleChoiceBinding> FixedSplittableSimpleModifiers => fixedSplittableSimpleModifiers;
		public IReadOnlyList<IFixedGroupChoiceBinding> FixedSplittableGroupModifiers => fixedSplittableGroupModifiers;
		public IReadOnlyList<IFixedSimpleChoiceBinding> FixedCommonSimpleModifiers => fixedCommonSimpleModifiers;
		public IReadOnlyList<IFixedGroupChoiceBinding> FixedCommonGroupModifiers => fixedCommonGroupModifiers;

		/// <summary>
		/// Performs no validation, so modifierSchema and both components stay null on this path.
		/// </summary>
		private CompoundOrderItem() { }

		public CompoundOrderItem( Guid id, Guid guestId, IRestaurantSection cookingPlace, IReadOnlyList<IRestaurantSection> additionalCookingPlaces, ICookingPlaceType cookingPlaceType, DateTime? printTime, IUser waiter, int orderRank, IOrderDeletionMethod deletionMethod,
			int serveGroupNumber, bool hasMix, bool mixDeleted, DateTime? cookingStartTime, DateTime? cookingFinishTime, DateTime? packedTime, DateTime? serveTime, DateTime? autoServicePrintDelayStart, bool cookingStartedByWaiter, bool servedOrUnservedByUser, int course, string fastCode, IProductOrderItemComment comment, TimeSpan? cookingRequiredTime, IProductSize productSize,
			Guid copiedFromItemId, IEnumerable<int> serviceCheques, IModifierSchema modifierSchema, ICompoundItemComponent primaryComponent, ICompoundItemComponent secondaryComponent,
			IEnumerable<IChoiceBindingEntry> commonModifiers, IEnumerable<IFixedSimpleChoiceBinding> fixedSplittableSimpleModifiers, IEnumerable<IFixedGroupChoiceBinding> fixedSplittableGroupModifiers, IEnumerable<IFixedSimpleChoiceBinding> fixedCommonSimpleModifiers, IEnumerable<IFixedGroupChoiceBinding> fixedCommonGroupModifiers )
			: base( id, guestId, cookingPlace, additionalCookingPlaces, cookingPlaceType, printTime, waiter, orderRank, deletionMethod, serveGroupNumber, hasMix, mixDeleted, cookingStartTime, cookingFinishTime, packedTime, serveTime, autoServicePrintDelayStart, cookingStartedByWaiter, servedOrUnservedByUser, course, fastCode, comment, cookingRequiredTime, productSize, copiedFromItemId, serviceCheques )
		{
			// All whole-collection null checks run before any element scan, so a null list is
			// reported as ArgumentNullException even when another list holds null elements.
			if( modifierSchema == null )
				throw new ArgumentNullException( nameof( modifierSchema ) );
			if( primaryComponent == null )
				throw new ArgumentNullException( nameof( primaryComponent ) );
			if( commonModifiers == null )
				throw new ArgumentNullException( nameof( commonModifiers ) );
			if( fixedSplittableSimpleModifiers == null )
				throw new ArgumentNullException( nameof( fixedSplittableSimpleModifiers ) );
			if( fixedSplittableGroupModifiers == null )
				throw new ArgumentNullException( nameof( fixedSplittableGroupModifiers ) );
			if( fixedCommonSimpleModifiers == null )
				throw new ArgumentNullException( nameof( fixedCommonSimpleModifiers ) );
			if( fixedCommonGroupModifiers == null )
				throw new ArgumentNullException( nameof( fixedCommonGroupModifiers ) );

			// Each list is scanned for null entries. For example, a commonModifiers sequence of
			// [entry, null] throws ArgumentException naming commonModifiers, and because this
			// happens before the assignments below, no field of this class gets set. Each sequence
			// is enumerated here and again by ToList.
			if( commonModifiers.Any( i => i == null ) )
				throw new ArgumentException( "Collection contains null elements", nameof( commonModifiers ) );
			if( fixedSplittableSimpleModifiers.Any( i => i == null ) )
				throw new ArgumentException( "Collection contains null elements", nameof( fixedSplittableSimpleModifiers ) );
			if( fixedSplittableGroupModifiers.Any( i => i == null ) )
				throw new ArgumentException( "Collection contains null elements", nameof( fixedSplittableGroupModifiers ) );
			if( fixedCommonSimpleModifiers.Any( i => i == null ) )
				throw new ArgumentException( "Collection contains null elements", nameof( fixedCommonSimpleModifiers ) );
			if( fixedCommonGroupModifiers.Any( i => i == null ) )
				throw new ArgumentException( "Collection contains null elements", nameof( fixedCommonGroupModifiers ) );

			// The three single references are stored as given, without copying.
			this.modifierSchema = modifierSchema;
			this.primaryComponent = primaryComponent;
			this.secondaryComponent = secondaryComponent;

			// ToList takes a snapshot, so later changes to the caller's collections do not alter
			// this item; the lists keep the caller's order, and duplicates are kept.
			this.commonModifiers = commonModifiers.ToList();
			this.fixedSplittableSimpleModifiers = fixedSplittableSimpleModifiers.ToList();
			this.fixedSplittableGroupModifiers = fixedSplittableGroupModifiers.ToList();
			this.fixedCommonSimpleModifiers = fixedCommonSimpleModifiers.ToList();
			this.fixedCommonGroupModifiers = fixedCommonGroupModifiers.ToList();
		}
	}
}
