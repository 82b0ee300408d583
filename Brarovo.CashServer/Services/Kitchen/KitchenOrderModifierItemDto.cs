/*
 * Serializable kitchen view of a modifier on an order item. It holds the cooking place, type and
 * time, the separate and hidden flags, a two-part rank, whether its amount depends on the parent's
 * amount, the product and event ids, and the amount.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Kitchen
{
	[DataContract]
	public sealed class KitchenOrderModifierItemDto
	{
		[DataMember]
		public Guid BaseOrderItemId { get; internal set; }

		[DataMember]
		public Guid CookingPlaceId { get; internal set; }

		[DataMember]
		public Guid CookingPlaceTypeId { get; internal set; }

		[DataMember]
		public TimeSpan? CookingTime { get; internal set; }

		[DataMember]
		public bool IsSeparate { get; internal set; }

		/// <summary>
		/// A pair of ints, unlike the single int rank on product and compound items; the
		/// constructor requires it to be non-null.
		/// </summary>
		[DataMember]
		public Tuple<int, int> OrderRank { get; internal set; }

		[DataMember]
		public bool AmountIndependentOfParentAmount { get; internal set; }

		[DataMember]
		public bool IsHidden { get; internal set; }

		[DataMember]
		public Guid ProductId { get; internal set; }

		[DataMember]
		public Guid ItemSaleEventId { get; internal set; }

		[DataMember]
		public Guid ItemCookingEventId { get; internal set; }

		[DataMember]
		public decimal Amount { get; internal set; }

		public KitchenOrderModifierItemDto(Guid baseOrderItemId,
			Guid cookingPlaceId,
			Guid cookingPlaceTypeId,
			TimeSpan? cookingTime,
			bool isSeparate,
			Tuple<int, int> orderRank,
			bool amountIndependentOfParentAmount,
			bool isHidden,
			Guid productId,
			Guid itemSaleEventId,
			Guid itemCookingEventId,
			decimal amount)
		{
			// Only orderRank is checked; the ids may be empty GUIDs and CookingTime may be null.
			if (orderRank == null) throw new ArgumentNullException(nameof(orderRank));

			BaseOrderItemId = baseOrderItemId;
			CookingPlaceId = cookingPlaceId;
			CookingPlaceTypeId = cookingPlaceTypeId;
			CookingTime = cookingTime;
			IsSeparate = isSeparate;
			OrderRank = orderRank;
			AmountIndependentOfParentAmount = amountIndependentOfParentAmount;
			IsHidden = isHidden;
			ProductId = productId;
			ItemSaleEventId = itemSaleEventId;
			ItemCookingEventId = itemCookingEventId;
			Amount = amount;
		}
	}
}
