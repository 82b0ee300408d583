/*
 * Sits between KitchenOrderItem and concrete items such as KitchenOrderCompoundItem. It adds
 * course, serving group, order rank, guest, print and cooking-progress data, plus the product
 * size, comment, zero-amount modifier data, service cheque numbers and early processing amounts.
 * It forwards the shared arguments to the base constructor and copies its own collections. It
 * seals two members: every cooking item reports IsSeparate as true, and the parameterless
 * GetCookingTime returns the stored cooking time. The peak-aware overload stays abstract for
 * subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
	[CashServerDataClass]
	internal abstract class KitchenOrderCookingItem : KitchenOrderItem, IKitchenOrderCookingItem
	{
		private readonly int course;

		private readonly DateTime printTime;

		private readonly int serveGroupNumber;

		private readonly int orderRank;

		private readonly string guestName;

		private readonly DateTime? cookingCompleteTimeByCourse;

		private readonly bool isCookingStarted;

		[DefaultType(typeof(ProductSize))]
		private readonly IProductSize productSize;

		/// <summary>
		/// Defaults to an empty array so the parameterless constructor never leaves this list null.
		/// </summary>
		[DefaultCollectionItemType(typeof(ZeroAmountModifierData))]
		private readonly IReadOnlyList<IZeroAmountModifierData> zeroAmountModifiersData = Array.Empty<IZeroAmountModifierData>();

		[DefaultType(typeof(KitchenOrderProductItemComment))]
		private readonly IKitchenOrderProductItemComment comment;

		/// <summary>
		/// Defaults to an empty array. The main constructor replaces it with a copy of the given
		/// numbers.
		/// </summary>
		private readonly IReadOnlyList<int> serviceCheques = Array.Empty<int>(); 

		/// <summary>
		/// Unlike the other collections here, this field has no default and may stay null, both
		/// from the parameterless constructor and when the caller passes null.
		/// </summary>
		private readonly IReadOnlyDictionary<ProductProcessingStatus, decimal> earlyProcessingAmounts;

		/// <summary>
		/// Leaves fields at their defaults, apart from the two list initializers above.
		/// </summary>
		protected KitchenOrderCookingItem()
		{ }

		/// <summary>
		/// Shared item data is validated and stored by KitchenOrderItem before this body runs. Here
		/// only the two required sequences are null-checked; comment and productSize are stored as
		/// given.
		/// </summary>
		protected KitchenOrderCookingItem(Guid id, Guid baseOrderItemId, IRestaurantSection kitchen, ICookingPlaceType cookingPlaceType, DateTime? deleteTime, TimeSpan? cookingTime, ProductProcessingStatus processingStatus, DateTime? processing1BeginTime, DateTime? processing2BeginTime, DateTime? processing3BeginTime, DateTime? processing4BeginTime, DateTime? processingCompletedTime, DateTime? serveTime, DateTime? estimatedCookingBeginTime, Dictionary<string, ExternalDataItem> externalData, int revision, int course, DateTime printTime, int serveGroupNumber, int orderRank, string guestName, DateTime? cookingCompleteTimeByCourse, bool isCookingStarted, IKitchenOrderProductItemComment comment, IProductSize productSize, IEnumerable<IZeroAmountModifierData> zeroAmountModifiersData, IEnumerable<int> serviceCheques, IReadOnlyDictionary<ProductProcessingStatus, decimal> earlyProcessingAmounts)
			: base(id, baseOrderItemId, kitchen, cookingPlaceType, deleteTime, cookingTime, processingStatus, processing1BeginTime, processing2BeginTime, processing3BeginTime, processing4BeginTime, processingCompletedTime, serveTime, estimatedCookingBeginTime, externalData, revision)
		{
			// A null sequence fails here before any copying, so the ToList calls below always have
			// a source.
			if (zeroAmountModifiersData == null) throw new ArgumentNullException("zeroAmountModifiersData");
			if (serviceCheques == null) throw new ArgumentNullException("serviceCheques");
			if (zeroAmountModifiersData.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", "zeroAmountModifiersData");
			if (serviceCheques.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", "serviceCheques");

			this.course = course;
			this.printTime = printTime;
			this.serveGroupNumber = serveGroupNumber;
			this.orderRank = orderRank;
			this.guestName = guestName;
			this.cookingCompleteTimeByCourse = cookingCompleteTimeByCourse;
			this.isCookingStarted = isCookingStarted;
			this.comment = comment;
			this.productSize = productSize;
			// Both lists are copied, so they are detached from whatever sequence the caller
			// passed.
			this.zeroAmountModifiersData = zeroAmountModifiersData.ToList();
			this.serviceCheques = serviceCheques.ToList();
			// A non-null map is copied into a new dictionary, while null is kept as null. Callers
			// of EarlyProcessingAmounts must therefore handle a null result.
			this.earlyProcessingAmounts = earlyProcessingAmounts != null
				                          ? earlyProcessingAmounts.ToDictionary(p => p.Key, p => p.Value)
				                          : null;
		}

		/// <summary>
		/// Sealed so no subclass can report itself as non-separate.
		/// </summary>
		public sealed override bool IsSeparate		  { get { return true; } }
		public int Course                             { get { return course; } }
		public DateTime PrintTime                     { get { return printTime; } }
		public int ServeGroupNumber                   { get { return serveGroupNumber; } }
		public int OrderRank                          { get { return orderRank; } }
		public string GuestName                       { get { return guestName; } }
		public DateTime? CookingCompleteTimeByCourse  { get { return cookingCompleteTimeByCourse; } }
		public bool IsCookingStarted                  { get { return isCookingStarted; } }
		[NotNull] public IKitchenOrderProductItemComment Comment { get { return comment; } }
	    [NotNull] public IProductSize ProductSize                 { get { return productSize; } }

		public IReadOnlyDictionary<ProductProcessingStatus, decimal> EarlyProcessingAmounts
		{
			get { return earlyProcessingAmounts; }
		}

		public IReadOnlyList<IZeroAmountModifierData> ZeroAmountModifiersData
		{
			get { return zeroAmountModifiersData; }
		}

		public IReadOnlyList<int> ServiceCheques
		{
			get { return serviceCheques; }
		}

		/// <summary>
		/// Sealed and returns the stored value unchanged, including null. Subclasses must put any
		/// fallback calculation in the isTimePeak overload instead.
		/// </summary>
		public sealed override TimeSpan? GetCookingTime()
		{
			return CookingTime;
		}
	}
}
