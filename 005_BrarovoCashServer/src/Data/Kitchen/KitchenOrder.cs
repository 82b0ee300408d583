/*
 * Holds one kitchen order as an immutable snapshot. The constructor null-checks its key arguments,
 * copies the item list and external data, fills every readonly field and then runs
 * CheckInvariants. The properties only read those fields back. Beyond the null checks, it enforces
 * a single rule: the three remote fields must be all set or all empty, so IsRemote can test
 * remoteId alone. There are no setters, so changing an order means building a new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
	[FrontRootEntity(IsImmutable=true)]
	internal sealed class KitchenOrder : SynchronizedFrontEntity, IKitchenOrder
	{
		private readonly Guid baseOrderId;
		[DontSerializeIfDefaultValue] private readonly bool isExternal;
		[NotNull] private readonly string externalNumber;
		private readonly bool isDeliveryOrder;
		private readonly int number;
		[DefaultType(typeof(OrderType))] private readonly IOrderType orderType;
		[DefaultType(typeof(Table))] private readonly ITable table;
		[DefaultType(typeof(User))] private readonly IUser waiter;
		private readonly string tabName;
		private readonly DateTime lastKdsChangeTime;
		private readonly DateTime orderOpenTime;
		private readonly int initialGuestsCount;
		private readonly int actualGuestsCount;
		[DontSerializeIfDefaultValue] private readonly bool isTopCookingPriority;
		[DontSerializeIfDefaultValue] private readonly int cookingPriority;
		[DontSerializeIfDefaultValue] private readonly Guid remoteMainCashId;
		[DontSerializeIfDefaultValue] private readonly Guid remoteId;
		[DontSerializeIfDefaultValue] private readonly int remoteRevision;
		/// <summary>
		/// Starts as an empty array so an instance made by the parameterless constructor never
		/// exposes a null Items list. The main constructor replaces it with its own copy of the
		/// given items.
		/// </summary>
		[DefaultCollectionItemType(typeof(KitchenOrderProductItem))]
		private readonly IReadOnlyList<IKitchenOrderCookingItem> items = Array.Empty<IKitchenOrderCookingItem>();
		private readonly string originName;
		private readonly string deliveryComment;
		[CanBeNull] private readonly DateTime? deliveryTime;
		/// <summary>
		/// Filled only by the main constructor with a fresh copy of the caller's dictionary. The
		/// instance never shares the caller's object.
		/// </summary>
		[NotNull] private readonly Dictionary<string, ExternalDataItem> externalData;
		private readonly Guid? groupKitchenOrderId;
		private readonly Guid remoteOrderBaseOrderId;

		/// <summary>
		/// Runs no checks and leaves every field at its default, except items, whose field
		/// initializer still supplies an empty array.
		/// </summary>
		private KitchenOrder()
		{ }

		/// <summary>
		/// Only table, items and externalData are rejected when null, and items is also rejected if
		/// any element is null. An empty items sequence is accepted and yields an order with no
		/// items.
		/// </summary>
		public KitchenOrder(Guid id, Guid baseOrderId, bool isExternal, [NotNull] string externalNumber, bool isDeliveryOrder, int number, [NotNull] IOrderType orderType, [NotNull] ITable table, [NotNull] IUser waiter, [NotNull] string tabName, DateTime lastKdsChangeTime, DateTime orderOpenTime, int initialGuestsCount, int actualGuestsCount, bool isTopCookingPriority, int cookingPriority, Guid remoteMainCashId, Guid remoteId, int remoteRevision, [NotNull] IEnumerable<IKitchenOrderCookingItem> items, [NotNull] string originName, string deliveryComment, DateTime? deliveryTime, Dictionary<string, ExternalDataItem> externalData, Guid? groupKitchenOrderId, Guid remoteOrderBaseOrderId)
			: base(id)
		{
			if (table == null) throw new ArgumentNullException("table");
			if (items == null) throw new ArgumentNullException("items");
			if (externalData == null) throw new ArgumentNullException("externalData");
			if (items.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", "items");

			this.baseOrderId = baseOrderId;
			this.isExternal = isExternal;
			this.externalNumber = externalNumber;
			this.isDeliveryOrder = isDeliveryOrder;
			this.number = number;
			this.orderType = orderType;
			this.table = table;
			this.waiter = waiter;
			this.tabName = tabName;
			this.lastKdsChangeTime = lastKdsChangeTime;
			this.orderOpenTime = orderOpenTime;
			this.initialGuestsCount = initialGuestsCount;
			this.actualGuestsCount = actualGuestsCount;
			this.isTopCookingPriority = isTopCookingPriority;
			this.cookingPriority = cookingPriority;
			this.remoteMainCashId = remoteMainCashId;
			this.remoteId = remoteId;
			this.remoteRevision = remoteRevision;
			// ToList takes a snapshot, so items added to or removed from the caller's sequence
			// later do not change Items.
			this.items = items.ToList();
			this.originName = originName;
			this.deliveryComment = deliveryComment;
			this.deliveryTime = deliveryTime;
			// Copies the pairs into a new dictionary. Keys come from an existing dictionary, so
			// ToDictionary meets no duplicate key here.
			this.externalData = externalData.ToDictionary(p => p.Key, p => p.Value);
			this.groupKitchenOrderId = groupKitchenOrderId;
			this.remoteOrderBaseOrderId = remoteOrderBaseOrderId;

			// Must run last, because it reads Id, which is set by base(id), and the remote fields
			// assigned just above.
			CheckInvariants();
		}

		private void CheckInvariants()
		{
			// An empty Id is rejected even though the base constructor accepted it. The parameter
			// name "id" is reported so the caller sees which argument failed.
			if (Id == Guid.Empty)
				throw new ArgumentException("Id is empty.", "id");

			// The remote trio must be either all unset (Guid.Empty, Guid.Empty, 0) or all set. For
			// example, remoteId set with remoteRevision 3 but remoteMainCashId empty makes both
			// flags false, and the constructor throws.
			bool allRemoteFld0 = remoteMainCashId == Guid.Empty &&
			                     remoteId == Guid.Empty &&
			                     remoteRevision == 0;
			bool allRemoteFld1 = remoteMainCashId != Guid.Empty &&
			                     remoteId != Guid.Empty &&
			                     remoteRevision != 0;
			if (!allRemoteFld0 && !allRemoteFld1)
				throw new ArgumentException(string.Format("Remote args are inconsistent: remoteMainCashId={0}, remoteId={1}, remoteRevision={2}", remoteMainCashId, remoteId, remoteRevision));
		}

		/// <summary>
		/// Checking remoteId alone is enough, because CheckInvariants guarantees that
		/// remoteMainCashId and remoteRevision are set exactly when remoteId is.
		/// </summary>
		public bool IsRemote
		{
			get { return remoteId != Guid.Empty; }
		}
		
		public Guid BaseOrderId			       { get { return baseOrderId; } }
		public bool IsExternal			       { get { return isExternal; } }
		[NotNull] public string ExternalNumber { get { return externalNumber; } }
		public bool IsDeliveryOrder			   { get { return isDeliveryOrder; } }
		public int Number				       { get { return number; } }
		[NotNull] public IOrderType OrderType  { get { return orderType; } }
		[NotNull] public ITable Table		   { get { return table; } }
		[NotNull] public IUser Waiter		   { get { return waiter; } }
		[NotNull] public string TabName        { get { return tabName; } }
		public DateTime LastKdsChangeTime          { get { return lastKdsChangeTime; } }
		public DateTime OrderOpenTime          { get { return orderOpenTime; } }
		public int InitialGuestsCount          { get { return initialGuestsCount; } }
		public int ActualGuestsCount           { get { return actualGuestsCount; } }
		public bool IsTopCookingPriority       { get { return isTopCookingPriority; } }
		public int CookingPriority	           { get { return cookingPriority; } }
		public Guid RemoteMainCashId     { get { return remoteMainCashId; } }
		public Guid RemoteId			               { get { return remoteId; } }
		public int RemoteRevision                      { get { return remoteRevision; } }
		[NotNull] public IReadOnlyList<IKitchenOrderCookingItem> Items      { get { return items; } }
		[NotNull] public string OriginName             { get { return originName; } }
		public string DeliveryComment                  { get { return deliveryComment; } }
		[CanBeNull] public DateTime? DeliveryTime          { get { return deliveryTime; } }
		[NotNull] public Dictionary<string, ExternalDataItem> ExternalData       { get { return externalData; } }
		public Guid? GroupKitchenOrderId               { get { return groupKitchenOrderId; } }
		public Guid RemoteOrderBaseOrderId                { get { return remoteOrderBaseOrderId; } }
	}
}
