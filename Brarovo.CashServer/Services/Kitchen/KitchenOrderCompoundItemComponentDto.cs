/*
 * Serializable description of one component of a compound kitchen item: the component and product
 * ids, the sale and cooking event ids, the amount, and the component's own modifiers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Kitchen
{
	/// <summary>
	/// KnownType registers the list of modifier DTOs, so the serializer can handle that concrete
	/// type behind the read-only collection interface.
	/// </summary>
	[DataContract, KnownType(typeof(List<KitchenOrderModifierItemDto>))]
	public sealed class KitchenOrderCompoundItemComponentDto
	{
		[DataMember]
		public Guid BaseCompoundItemComponentId { get; internal set; }

		[DataMember]
		public Guid ProductId { get; internal set; }

		[DataMember]
		public Guid ItemSaleEventId { get; internal set; }

		[DataMember]
		public Guid ItemCookingEventId { get; internal set; }

		[DataMember]
		public decimal Amount { get; internal set; }

		[DataMember]
		public IReadOnlyCollection<KitchenOrderModifierItemDto> Modifiers { get; internal set; }

		public KitchenOrderCompoundItemComponentDto(Guid baseCompoundItemComponentId,
			Guid productId,
			Guid itemSaleEventId,
			Guid itemCookingEventId,
			decimal amount,
			IReadOnlyCollection<KitchenOrderModifierItemDto> modifiers)
		{
			// Modifiers must be non-null but may be empty; the ids and the amount are stored
			// unchecked.
			if (modifiers == null) throw new ArgumentNullException(nameof(modifiers));

			BaseCompoundItemComponentId = baseCompoundItemComponentId;
			ProductId = productId;
			ItemSaleEventId = itemSaleEventId;
			ItemCookingEventId = itemCookingEventId;
			Amount = amount;
			Modifiers = modifiers;
		}
	}
}
