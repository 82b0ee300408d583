/*
 * Represents a kitchen order item made of a primary component and an optional secondary component,
 * which share a modifier schema and a list of common modifiers. All data common to cooking items
 * goes to the KitchenOrderCookingItem base constructor; this class adds its four fields. It also
 * implements the peak-aware GetCookingTime, which prefers an explicitly stored cooking time and
 * otherwise asks CookingTimeHelper about each component's dish for the item's cooking place type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using ExternalDataItem = Brarovo.CashServer.Services.Data.ExternalDataItem;

namespace Brarovo.CashServer.Data.Kitchen
{
	[CashServerDataClass]
	internal sealed class KitchenOrderCompoundItem : KitchenOrderCookingItem, IKitchenOrderCompoundItem
	{
		private KitchenOrderCompoundItem()
		{ }

		/// <summary>
		/// The base constructors run first and perform their own null checks on kitchen,
		/// cookingPlaceType, externalData and the collections. This body then checks only the
		/// compound-specific arguments. secondaryComponent is deliberately left unchecked, because
		/// null means there is no second component.
		/// </summary>
		public KitchenOrderCompoundItem(Guid id, Guid baseOrderItemId, [NotNull] IRestaurantSection kitchen, [NotNull] ICookingPlaceType cookingPlaceType, DateTime? deleteTime, TimeSpan? cookingTime, ProductProcessingStatus processingStatus, DateTime? processing1BeginTime, DateTime? processing2BeginTime, DateTime? processing3BeginTime, DateTime? processing4BeginTime, DateTime? processingCompletedTime, DateTime? serveTime, DateTime? estimatedCookingBeginTime, Dictionary<string, ExternalDataItem> externalData, int revision, int course, DateTime printTime, int serveGroupNumber, int orderRank, string guestName, DateTime? cookingCompleteTimeByCourse, bool isCookingStarted, [NotNull] IKitchenOrderProductItemComment comment, [NotNull] IProductSize productSize, [NotNull] IEnumerable<IZeroAmountModifierData> zeroAmountModifiersData, [NotNull] IEnumerable<int> serviceCheques, IReadOnlyDictionary<ProductProcessingStatus, decimal> earlyProcessingAmounts, [NotNull] IModifierSchema modifierSchema, [NotNull] IEnumerable<IKitchenOrderModifierItem> commonModifiers, [NotNull] IKitchenCompoundItemComponent primaryComponent, IKitchenCompoundItemComponent secondaryComponent)
			: base(id, baseOrderItemId, kitchen, cookingPlaceType, deleteTime, cookingTime, processingStatus, processing1BeginTime, processing2BeginTime, processing3BeginTime, processing4BeginTime, processingCompletedTime, serveTime, estimatedCookingBeginTime, externalData, revision, course, printTime, serveGroupNumber, orderRank, guestName, cookingCompleteTimeByCourse, isCookingStarted, comment, productSize, zeroAmountModifiersData, serviceCheques, earlyProcessingAmounts)
		{
			if (modifierSchema == null) throw new ArgumentNullException("modifierSchema");
			if (commonModifiers == null) throw new ArgumentNullException("commonModifiers");
			if (primaryComponent == null) throw new ArgumentNullException("primaryComponent");
			// Rejects a null modifier inside the sequence before it is copied, so CommonModifiers
			// never holds a null entry.
			if (commonModifiers.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", "commonModifiers");

			this.modifierSchema = modifierSchema;
			// Copies into a new list, so later changes to the caller's sequence do not alter this
			// item.
			this.commonModifiers = commonModifiers.ToList();
			this.primaryComponent = primaryComponent;
			this.secondaryComponent = secondaryComponent;
		}

		[DefaultType(typeof(ModifierSchema))] private readonly IModifierSchema modifierSchema;
		[DefaultCollectionItemType(typeof(KitchenOrderModifierItem))]
		private readonly IReadOnlyList<IKitchenOrderModifierItem> commonModifiers = Array.Empty<IKitchenOrderModifierItem>();
		private readonly IKitchenCompoundItemComponent primaryComponent;
		private readonly IKitchenCompoundItemComponent secondaryComponent;

		[NotNull] public IModifierSchema ModifierSchema 	           { get { return modifierSchema; } }
		public IReadOnlyList<IKitchenOrderModifierItem> CommonModifiers    { get { return commonModifiers; } }
		[NotNull] public IKitchenCompoundItemComponent PrimaryComponent    { get { return primaryComponent; } }
		[CanBeNull] public IKitchenCompoundItemComponent SecondaryComponent { get { return secondaryComponent; } }

		/// <summary>
		/// Returns the stored CookingTime when one exists; isTimePeak matters only when falling
		/// back to CookingTimeHelper.
		/// </summary>
		public override TimeSpan GetCookingTime(bool isTimePeak)
		{
			if (CookingTime.HasValue)
				return CookingTime.Value;

			// With no stored time, the primary dish's required time for this cooking place type is
			// the starting value.
			var cookingTime = CookingTimeHelper.GetCookingRequiredTime(isTimePeak, PrimaryComponent.Dish, CookingPlaceType);
			// A compound item without a secondary component takes its time from the primary dish
			// alone.
			if (SecondaryComponent == null)
				return cookingTime;

			// With two components, the result is the Max of the two dishes' required times. For
			// example, with 10 and 15 minutes, the item is timed as 15 minutes.
			return cookingTime.Max(CookingTimeHelper.GetCookingRequiredTime(isTimePeak, SecondaryComponent.Dish, CookingPlaceType));
		}
	}
}
