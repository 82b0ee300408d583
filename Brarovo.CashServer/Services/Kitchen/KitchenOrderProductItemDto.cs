/*
 * Serializable kitchen view of a single product order item. It holds the cooking place and type,
 * the optional cooking time, the print time, the serve group and rank, the guest, the comment, the
 * size, the product and event ids, the amount and the item's modifiers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Kitchen
{
	/// <summary>
	/// Implements the same item interface as the compound item DTO and repeats its cooking place,
	/// timing, serving and guest fields. In place of components and common modifiers it holds one
	/// product, one amount and one modifier list.
	/// </summary>
	[DataContract]
	public sealed class KitchenOrderProductItemDto : IKitchenOrderCookingItemDto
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
		public DateTime PrintTime { get; internal set; }

		[DataMember]
		public int ServeGroupNumber { get; internal set; }

		[DataMember]
		public int OrderRank { get; internal set; }

		[DataMember]
		public string GuestName { get; internal set; }

		[DataMember]
		public KitchenOrderItemCommentDto Comment { get; internal set; }

		[DataMember]
		public Guid? ProductSizeId { get; internal set; }

		[DataMember]
		public string FastCode { get; internal set; }

		[DataMember]
		public Guid ProductId { get; internal set; }

		[DataMember]
		public Guid ItemSaleEventId { get; internal set; }

		[DataMember]
		public Guid ItemCookingEventId { get; internal set; }

		[DataMember]
		public decimal Amount { get; internal set; }

		/// <summary>
		/// Required to be non-null; an empty list means the item has no modifiers.
		/// </summary>
		[DataMember]
		public List<KitchenOrderModifierItemDto> Modifiers { get; internal set; }

		/// <summary>
		/// All setters are internal, so code outside the assembly sets values through this
		/// constructor or through deserialization.
		/// </summary>
		public KitchenOrderProductItemDto(Guid baseOrderItemId,
			Guid cookingPlaceId,
			Guid cookingPlaceTypeId,
			TimeSpan? cookingTime,
			DateTime printTime,
			int serveGroupNumber,
			int orderRank,
			string guestName,
			KitchenOrderItemCommentDto comment,
			Guid? productSizeId,
			Guid productId,
			Guid itemSaleEventId,
			Guid itemCookingEventId,
			decimal amount,
			string fastCode,
			List<KitchenOrderModifierItemDto> modifiers)
		{
			// guestName and modifiers are required. comment, productSizeId and fastCode may be
			// null and are stored as given.
			if (guestName == null) throw new ArgumentNullException(nameof(guestName));
			if (modifiers == null) throw new ArgumentNullException(nameof(modifiers));

			BaseOrderItemId = baseOrderItemId;
			CookingPlaceId = cookingPlaceId;
			CookingPlaceTypeId = cookingPlaceTypeId;
			CookingTime = cookingTime;
			PrintTime = printTime;
			ServeGroupNumber = serveGroupNumber;
			OrderRank = orderRank;
			GuestName = guestName;
			Comment = comment;
			ProductSizeId = productSizeId;
			ProductId = productId;
			ItemSaleEventId = itemSaleEventId;
			ItemCookingEventId = itemCookingEventId;
			Amount = amount;
			FastCode = fastCode;
			Modifiers = modifiers;
		}
	}
}
