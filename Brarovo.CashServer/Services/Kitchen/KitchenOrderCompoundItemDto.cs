/*
 * Serializable kitchen view of a compound order item. It holds the cooking place and type, the
 * optional cooking time, the print time, the serve group and rank, the guest, the comment, the
 * size, the modifier schema, the modifiers common to the whole item, and a primary and an optional
 * secondary component.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Kitchen
{
	[DataContract]
	public sealed class KitchenOrderCompoundItemDto : IKitchenOrderCookingItemDto
	{
		[DataMember]
		public Guid BaseOrderItemId { get; internal set; }

		[DataMember]
		public Guid CookingPlaceId { get; internal set; }

		[DataMember]
		public Guid CookingPlaceTypeId { get; internal set; }

		/// <summary>
		/// Null when no cooking time was supplied.
		/// </summary>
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
		public Guid ModifierSchemaId { get; internal set; }

		/// <summary>
		/// Modifiers for the item as a whole, kept apart from each component's own Modifiers.
		/// </summary>
		[DataMember]
		public List<KitchenOrderModifierItemDto> CommonModifiers { get; internal set; }

		[DataMember]
		public KitchenOrderCompoundItemComponentDto PrimaryComponent { get; internal set; }

		/// <summary>
		/// May be null; only the primary component is required.
		/// </summary>
		[DataMember]
		public KitchenOrderCompoundItemComponentDto SecondaryComponent { get; internal set; }

		/// <summary>
		/// All setters are internal, so code outside the assembly sets values through this
		/// constructor or through deserialization.
		/// </summary>
		public KitchenOrderCompoundItemDto(Guid baseOrderItemId,
			Guid cookingPlaceId,
			Guid cookingPlaceTypeId,
			TimeSpan? cookingTime,
			DateTime printTime,
			int serveGroupNumber,
			int orderRank,
			string guestName,
			KitchenOrderItemCommentDto comment,
			Guid? productSizeId,
			Guid modifierSchemaId,
			List<KitchenOrderModifierItemDto> commonModifiers,
			KitchenOrderCompoundItemComponentDto primaryComponent,
			KitchenOrderCompoundItemComponentDto secondaryComponent,
			string fastCode)
		{
			// guestName, commonModifiers and primaryComponent are required. comment,
			// productSizeId, secondaryComponent and fastCode may be null and are stored as given.
			if (guestName == null) throw new ArgumentNullException(nameof(guestName));
			if (commonModifiers == null) throw new ArgumentNullException(nameof(commonModifiers));
			if (primaryComponent == null) throw new ArgumentNullException(nameof(primaryComponent));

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
			ModifierSchemaId = modifierSchemaId;
			CommonModifiers = commonModifiers;
			PrimaryComponent = primaryComponent;
			SecondaryComponent = secondaryComponent;
			FastCode = fastCode;
		}
	}
}
