/*
 * Represents a time-limited service line in an order. It holds a rate schedule with its entries,
 * an optional time limit, cost and amount, the product sold, fixed price, VAT and tax values,
 * identifiers and codes. The location, waiter, rank and deletion arguments go straight to the
 * RootOrderItem base constructor. The public constructor checks the required references, copies
 * the rate schedule entries and stores everything else as given. It then calls CheckInvariants
 * last to bound the time limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Orders
{
	[CashServerDataClass]
	public sealed class TimePayServiceOrderItem : RootOrderItem, ITimePayServiceOrderItem
	{
		/// <summary>
		/// Starts as an empty array, so the parameterless constructor yields an empty list; the
		/// public constructor replaces it with a copy.
		/// </summary>
		[DefaultCollectionItemType(typeof(RateScheduleEntry))]
		private readonly IReadOnlyList<IRateScheduleEntry> rateScheduleEntries = Array.Empty<IRateScheduleEntry>();
		readonly RateSchedule rateSchedule;
		readonly TimeSpan? timeLimit;
		[DontSerializeIfDefaultValue]
		readonly decimal cost;
		readonly decimal amount;
		[DefaultType(typeof(Product))]
		readonly IProduct dish;
		readonly string dishCustomName;
		readonly decimal? fixedPrice;
		readonly decimal? confirmedResultSum;
		readonly VatData fixedVat;
		readonly bool? fixedIncludeNdsInDishPrice;
		readonly decimal? fixedVatSum;
		readonly decimal? fixedAllTaxesSum;
		[DefaultType(typeof(Data.Entities.CashServerEntities.OrderEntryLocalTax))]
		readonly IOrderEntryLocalTax fixedLocalTaxes;
		readonly Guid itemSaleEventId;
		[DefaultType(typeof(ProductCategory))]
		readonly IProductCategory category;
		readonly Guid? priceListDocumentId;
		[DontSerializeIfDefaultValue]
		readonly Guid releasedProductId;
		readonly ICommodityMarkInfo commodityMark;
		readonly decimal? predefinedPrice;
		/// <summary>
		/// Unlike rateScheduleEntries, the nested code lists are kept as the very reference passed
		/// in, with no copy and no null check.
		/// </summary>
		readonly IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes;

		public IReadOnlyList<IRateScheduleEntry> RateScheduleEntries => rateScheduleEntries;
		public RateSchedule RateSchedule => rateSchedule;
		public TimeSpan? TimeLimit => timeLimit;
		public decimal Cost => cost;
		public decimal Amount => amount;
		public IProduct Dish => dish;
		public string DishCustomName => dishCustomName;
		public decimal? FixedPrice => fixedPrice;
		public decimal? ConfirmedResultSum => confirmedResultSum;
		public VatData FixedVat => fixedVat;
		public bool? FixedIncludeNdsInDishPrice => fixedIncludeNdsInDishPrice;
		public decimal? FixedVatSum => fixedVatSum;
		public decimal? FixedAllTaxesSum => fixedAllTaxesSum;
		public IOrderEntryLocalTax FixedLocalTaxes => fixedLocalTaxes;
		public Guid ItemSaleEventId => itemSaleEventId;
		public IProductCategory Category => category;
		public Guid? PriceListDocumentId => priceListDocumentId;
		public Guid ReleasedProductId => releasedProductId;
		public ICommodityMarkInfo CommodityMark => commodityMark;
		public decimal? PredefinedPrice => predefinedPrice;
		public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes => codes;

		/// <summary>
		/// Skips every check, including CheckInvariants, so all fields stay at their defaults.
		/// </summary>
		private TimePayServiceOrderItem() { }

		public TimePayServiceOrderItem( Guid id, Guid guestId, IRestaurantSection cookingPlace, IReadOnlyList<IRestaurantSection> additionalCookingPlaces, ICookingPlaceType cookingPlaceType, DateTime? printTime, IUser waiter, int orderRank, IOrderDeletionMethod deletionMethod,
			RateSchedule rateSchedule, IEnumerable<IRateScheduleEntry> rateScheduleEntries, TimeSpan? timeLimit, decimal cost, decimal amount, IProduct dish, string dishCustomName, decimal? fixedPrice, decimal? confirmedResultSum, VatData fixedVat,
			bool? fixedIncludeNdsInDishPrice, decimal? fixedVatSum, decimal? fixedAllTaxesSum, IOrderEntryLocalTax fixedLocalTaxes,
			Guid itemSaleEventId, IProductCategory category, Guid? priceListDocumentId, Guid releasedProductId, ICommodityMarkInfo commodityMark, decimal? predefinedPrice,
			IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes )
			: base( id, guestId, cookingPlace, additionalCookingPlaces, cookingPlaceType, printTime, waiter, orderRank, deletionMethod )
		{
			if( rateSchedule == null )
				throw new ArgumentNullException( nameof( rateSchedule ) );
			if( rateScheduleEntries == null )
				throw new ArgumentNullException( nameof( rateScheduleEntries ) );
			// Only rateSchedule, rateScheduleEntries and dish are required; other reference
			// arguments such as category, fixedLocalTaxes or commodityMark may be null.
			if( dish == null )
				throw new ArgumentNullException( nameof( dish ) );

			// Entries are scanned for nulls before any field is set; the sequence is enumerated
			// here and once more by ToList.
			if( rateScheduleEntries.Any( i => i == null ) )
				throw new ArgumentException( "Collection contains null elements", nameof( rateScheduleEntries ) );

			this.rateSchedule = rateSchedule;
			this.rateScheduleEntries = rateScheduleEntries.ToList();

			this.timeLimit = timeLimit;
			// Cost and amount are stored without any range check, so zero or negative values are
			// accepted.
			this.cost = cost;
			this.amount = amount;
			this.dish = dish;
			this.dishCustomName = dishCustomName;
			this.fixedPrice = fixedPrice;
			this.confirmedResultSum = confirmedResultSum;
			this.fixedVat = fixedVat;
			this.fixedIncludeNdsInDishPrice = fixedIncludeNdsInDishPrice;
			this.fixedVatSum = fixedVatSum;
			this.fixedAllTaxesSum = fixedAllTaxesSum;
			this.fixedLocalTaxes = fixedLocalTaxes;
			this.itemSaleEventId = itemSaleEventId;
			this.category = category;
			this.priceListDocumentId = priceListDocumentId;
			this.releasedProductId = releasedProductId;
			this.commodityMark = commodityMark;
			this.predefinedPrice = predefinedPrice;
			this.codes = codes;

			// Must come after the assignments, because CheckInvariants reads the TimeLimit
			// property, which returns the timeLimit field.
			CheckInvariants();
		}

		/// <summary>
		/// Bounds the optional time limit. A null value passes both checks, since lifted
		/// comparisons with a null TimeSpan? are false. For example, 30 seconds is below one minute
		/// and throws, while exactly one minute passes the lower bound; the upper bound,
		/// CommonConstants.MaximumTimePayServiceDuration, is inclusive.
		/// </summary>
		void CheckInvariants()
		{
			if( TimeLimit < TimeSpan.FromMinutes( 1 ) )
				throw new ArgumentOutOfRangeException( nameof( timeLimit ), TimeLimit, "TimeLimit must be greater or equal to one minute" );
			if( TimeLimit > CommonConstants.MaximumTimePayServiceDuration )
				throw new ArgumentOutOfRangeException( nameof( TimeLimit ), TimeLimit, "TimeLimit must be less or equal to 'CommonConstants.MaximumTimePayServiceDuration'" );
		}
	}
}
