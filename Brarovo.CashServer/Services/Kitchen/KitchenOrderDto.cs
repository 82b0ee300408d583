/*
 * Serializable kitchen view of an order. It holds the order's id and number, its type, table and
 * waiter, its open time, the initial and actual guest counts, the cooking priority, the external
 * number, tab and origin names, and the list of cooking items.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Kitchen
{
	/// <summary>
	/// KnownType lists the product and compound item DTOs, so the serializer can handle both behind
	/// the interface type of Items.
	/// </summary>
	[DataContract, KnownType(typeof(KitchenOrderProductItemDto)), KnownType(typeof(KitchenOrderCompoundItemDto))]
	public sealed class KitchenOrderDto
	{
		[DataMember]
		public Guid BaseOrderId { get; internal set; }

		[DataMember]
		public int Number { get; internal set; }

		[DataMember]
		public Guid? OrderTypeId { get; internal set; }

		[DataMember]
		public Guid TableId { get; internal set; }

		[DataMember]
		public Guid? WaiterId { get; internal set; }

		[DataMember]
		public DateTime OrderOpenTime { get; internal set; }

		[DataMember]
		public int InitialGuestsCount { get; internal set; }

		[DataMember]
		public int ActualGuestsCount { get; internal set; }

		/// <summary>
		/// Unlike the identity fields, the priority and name properties have public setters and can
		/// change after construction.
		/// </summary>
		[DataMember]
		public int CookingPriority { get; set; }

		[DataMember]
		public bool IsTopCookingPriority { get; set; }

		[DataMember]
		public string ExternalNumber { get; set; }

		[DataMember]
		public string TabName { get; set; }

		[DataMember]
		public string OriginName { get; set; }

		[DataMember]
		public List<IKitchenOrderCookingItemDto> Items { get; internal set; }

		public KitchenOrderDto(Guid baseOrderId,
			int number,
			Guid? orderTypeId,
			Guid tableId,
			Guid? waiterId,
			DateTime orderOpenTime,
			int initialGuestsCount,
			int actualGuestsCount,
			int cookingPriority,
			bool isTopCookingPriority,
			string externalNumber,
			string tabName,
			string originName,
			List<IKitchenOrderCookingItemDto> items)
		{
			// Only items is checked: it may be empty, and the string fields may be null.
			if (items == null) throw new ArgumentNullException(nameof(items));

			BaseOrderId = baseOrderId;
			Number = number;
			OrderTypeId = orderTypeId;
			TableId = tableId;
			WaiterId = waiterId;
			OrderOpenTime = orderOpenTime;
			InitialGuestsCount = initialGuestsCount;
			ActualGuestsCount = actualGuestsCount;
			CookingPriority = cookingPriority;
			IsTopCookingPriority = isTopCookingPriority;
			ExternalNumber = externalNumber;
			TabName = tabName;
			OriginName = originName;
			Items = items;
		}
	}
}
