/*
 * Holds an immutable snapshot of order-level data: authorization data, coupons, applied manual
 * condition ids, split combo item ids, dynamic discounts keyed by Guid, and two flags. The public
 * constructor validates its inputs and then copies every collection, so later changes to the
 * caller's sequences or dictionary do not show through. An instance built by the private
 * parameterless constructor instead keeps the empty-array initializers for the three lists and has
 * a null discount dictionary.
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
	public sealed class Card51OrderInfo : ICard51OrderInfo
	{
		/// <summary>
		/// These empty-array initializers only survive when the parameterless constructor is used,
		/// because the public one always overwrites them.
		/// </summary>
		[DefaultCollectionItemType( typeof ( ICard51CouponInfo ) )]
		readonly IReadOnlyList<ICard51CouponInfo> coupons = Array.Empty<ICard51CouponInfo>();
		[DefaultCollectionItemType( typeof ( Guid ) )]
		readonly IReadOnlyList<Guid> appliedManualConditions = Array.Empty<Guid>();
		[DefaultCollectionItemType( typeof(Guid) )]
		readonly IReadOnlyList<Guid> splitComboItems = Array.Empty<Guid>();

		readonly Services.Data.BraratroCard51.AuthorizationData authorizationData;
		readonly bool hasFixedDiscounts;
		readonly bool orderSplit;
		readonly Dictionary<Guid, decimal> dynamicDiscounts;

		public Services.Data.BraratroCard51.AuthorizationData AuthorizationData => authorizationData;
		public IReadOnlyList<ICard51CouponInfo> Coupons => coupons;
		public IReadOnlyList<Guid> AppliedManualConditions => appliedManualConditions;
		public bool HasFixedDiscounts => hasFixedDiscounts;
		public bool OrderSplit => orderSplit;
		public IReadOnlyList<Guid> SplitComboItems => splitComboItems;
		public Dictionary<Guid, decimal> DynamicDiscounts => dynamicDiscounts;

		private Card51OrderInfo() { }

		public Card51OrderInfo( Services.Data.BraratroCard51.AuthorizationData authorizationData, IEnumerable<ICard51CouponInfo> coupons, IEnumerable<Guid> appliedManualConditions, bool hasFixedDiscounts, bool orderSplit, IEnumerable<Guid> splitComboItems, Dictionary<Guid, decimal> dynamicDiscounts )
		{
			if( coupons == null )
				throw new ArgumentNullException( nameof( coupons ) );
			if( appliedManualConditions == null )
				throw new ArgumentNullException( nameof( appliedManualConditions ) );
			if( splitComboItems == null )
				throw new ArgumentNullException( nameof( splitComboItems ) );

			// Only coupons are scanned for null elements, since the two Guid lists hold value
			// types. The coupons sequence is enumerated here and again by ToList below.
			if( coupons.Any( i => i == null ) )
				throw new ArgumentException( "Collection contains null elements", nameof( coupons ) );

			this.authorizationData = authorizationData;
			this.coupons = coupons.ToList();
			this.appliedManualConditions = appliedManualConditions.ToList();
			this.hasFixedDiscounts = hasFixedDiscounts;
			this.orderSplit = orderSplit;
			this.splitComboItems = splitComboItems.ToList();
			// A null dictionary becomes an empty one, so an instance from the public constructor
			// never exposes null here; a non-null dictionary is copied into a new one.
			this.dynamicDiscounts = dynamicDiscounts == null ? new Dictionary<Guid, decimal>() : new Dictionary<Guid, decimal>( dynamicDiscounts );
		}
	}
}
