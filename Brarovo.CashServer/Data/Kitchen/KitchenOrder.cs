/*
 * Holds one kitchen-side snapshot of an order: header data such as number, table, waiter, guest
 * counts and times, plus its cooking items, combos and external data. The public constructor
 * checks its reference arguments, copies the item, combo and external-data collections into its
 * own list and dictionary, and assigns every field. It then runs CheckInvariants, so a constructed
 * instance is either fully local or fully tied to a remote cash. All fields are readonly and each
 * property just returns its field, so no member changes the object after construction. The remote
 * identity triple alone decides IsRemote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Data;
using CashServerEntities = Brarovo.CashServer.Data.Entities.CashServerEntities;

namespace Brarovo.CashServer.Data.Kitchen
{
    [FrontRootEntity(IsImmutable = true)]
    public sealed class KitchenOrder : SynchronizedFrontEntity, IKitchenOrder
    {
        /// <summary>
        /// Parameterless path that skips all validation and CheckInvariants. Fields keep their
        /// initializers, so Items and Combos are empty arrays rather than null, while every other
        /// reference field stays null.
        /// </summary>
        private KitchenOrder()
        {
        }

        /// <summary>
        /// Only table, items, externalData and combos are null-checked; orderType, waiter,
        /// statusTransitions, the strings and groupKitchenOrderId may be null. Id is not checked
        /// here but later by CheckInvariants.
        /// </summary>
        public KitchenOrder(
            Guid id,
            Guid baseOrderId,
            bool isExternal,
            string externalNumber,
            bool isDeliveryOrder,
            int number,
            IOrderType orderType,
            ITable table,
            IUser waiter,
            string tabName,
            DateTime lastKdsChangeTime,
            DateTime orderOpenTime,
            int initialGuestsCount,
            int actualGuestsCount,
            OrderProcessingStatus? manualStatus,
            bool isTopCookingPriority,
            int cookingPriority,
            Guid remoteMainCashId,
            Guid remoteId,
            int remoteRevision,
            IKitchenOrderStatusTransitions statusTransitions,
            IEnumerable<IKitchenOrderCookingItem> items,
            string originName,
            string deliveryComment,
            DateTime? deliveryTime,
            Dictionary<string, ExternalDataItem> externalData,
            Guid? groupKitchenOrderId,
            Guid remoteOrderBaseOrderId,
            IEnumerable<IKitchenOrderCombo> combos
        )
            : base(id)
        {
            if (table == null)
            { throw new ArgumentNullException(nameof(table)); }
            if (items == null)
            { throw new ArgumentNullException(nameof(items)); }
            if (externalData == null)
            { throw new ArgumentNullException(nameof(externalData)); }
            if (combos == null)
            { throw new ArgumentNullException(nameof(combos)); }
            // Element checks run after the null checks, so a null collection raises
            // ArgumentNullException and a collection holding a null raises ArgumentException. Each
            // check enumerates the sequence, and ToList below enumerates it again.
            if (items.Any(i => i == null))
            { throw new ArgumentException("Collection contains null elements", nameof(items)); }
            if (combos.Any(i => i == null))
            { throw new ArgumentException("Collection contains null elements", nameof(combos)); }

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
            this.manualStatus = manualStatus;
            this.isTopCookingPriority = isTopCookingPriority;
            this.cookingPriority = cookingPriority;
            this.remoteMainCashId = remoteMainCashId;
            this.remoteId = remoteId;
            this.remoteRevision = remoteRevision;
            this.statusTransitions = statusTransitions;
            // ToList and ToDictionary build new collections, so adding to or removing from the
            // caller's sequence or dictionary afterwards does not change this order; the elements
            // themselves are shared.
            this.items = items.ToList();
            this.originName = originName;
            this.deliveryComment = deliveryComment;
            this.deliveryTime = deliveryTime;
            this.externalData = externalData.ToDictionary(p => p.Key, p => p.Value);
            this.groupKitchenOrderId = groupKitchenOrderId;
            this.remoteOrderBaseOrderId = remoteOrderBaseOrderId;
            this.combos = combos.ToList();

            // Must run last because it reads Id and the remote properties, which return the fields
            // assigned above; called earlier it would see default values and reject a remote
            // order.
            CheckInvariants();
        }

        /// <summary>
        /// Throws for an empty Id and for a remote identity that is only partly set. localArgs
        /// means all three remote values are default, remoteArgs means all three are set, and
        /// anything else fails. Example: RemoteMainCashId and RemoteId set but RemoteRevision 0
        /// makes both flags false, so it throws. A negative revision counts as set.
        /// </summary>
        void CheckInvariants()
        {
            if (Id == Guid.Empty)
                throw new ArgumentException("Id is empty.", nameof(Id));
            var localArgs = RemoteMainCashId == Guid.Empty && RemoteId == Guid.Empty && RemoteRevision == 0;
            var remoteArgs = RemoteMainCashId != Guid.Empty && RemoteId != Guid.Empty && RemoteRevision != 0;
            if (!localArgs && !remoteArgs)
                throw new ArgumentException(
                    $"Remote args are inconsistent: remoteMainCashId={RemoteMainCashId}, remoteId={RemoteId}, remoteRevision={RemoteRevision}");
        }

        /// <summary>
        /// Tests RemoteId alone; because CheckInvariants ties the three remote values together, for
        /// an instance built by the public constructor a non-empty RemoteId means the cash id and
        /// revision are set as well.
        /// </summary>
        public bool IsRemote
            => RemoteId != Guid.Empty;

        public Guid BaseOrderId
            => baseOrderId;
        public bool IsExternal
            => isExternal;
        public string ExternalNumber
            => externalNumber;
        public bool IsDeliveryOrder
            => isDeliveryOrder;
        public int Number
            => number;
        public IOrderType OrderType
            => orderType;
        public ITable Table
            => table;
        public IUser Waiter
            => waiter;
        public string TabName
            => tabName;
        public DateTime LastKdsChangeTime
            => lastKdsChangeTime;
        public DateTime OrderOpenTime
            => orderOpenTime;
        public int InitialGuestsCount
            => initialGuestsCount;
        public int ActualGuestsCount
            => actualGuestsCount;
        public OrderProcessingStatus? ManualStatus
            => manualStatus;
        public bool IsTopCookingPriority
            => isTopCookingPriority;
        public int CookingPriority
            => cookingPriority;
        public Guid RemoteMainCashId
            => remoteMainCashId;
        public Guid RemoteId
            => remoteId;
        public int RemoteRevision
            => remoteRevision;
        public IKitchenOrderStatusTransitions StatusTransitions
            => statusTransitions;
        public IReadOnlyList<IKitchenOrderCookingItem> Items
            => items;
        public string OriginName
            => originName;
        public string DeliveryComment
            => deliveryComment;
        public DateTime? DeliveryTime
            => deliveryTime;
        /// <summary>
        /// Returns the dictionary built in the constructor itself, not a new copy on each call.
        /// </summary>
        public Dictionary<string, ExternalDataItem> ExternalData
            => externalData;
        public Guid? GroupKitchenOrderId
            => groupKitchenOrderId;
        public Guid RemoteOrderBaseOrderId
            => remoteOrderBaseOrderId;
        public IReadOnlyList<IKitchenOrderCombo> Combos
            => combos;

        private readonly Guid baseOrderId;
        [DontSerializeIfDefaultValue]
        private readonly bool isExternal;
        private readonly string externalNumber;
        private readonly bool isDeliveryOrder;
        private readonly int number;
        [DefaultType(typeof(CashServerEntities.OrderType))]
        private readonly IOrderType orderType;
        [DefaultType(typeof(Table))]
        private readonly ITable table;
        [DefaultType(typeof(User))]
        private readonly IUser waiter;
        private readonly string tabName;
        private readonly DateTime lastKdsChangeTime;
        private readonly DateTime orderOpenTime;
        private readonly int initialGuestsCount;
        private readonly int actualGuestsCount;
        private readonly OrderProcessingStatus? manualStatus;
        [DontSerializeIfDefaultValue]
        private readonly bool isTopCookingPriority;
        [DontSerializeIfDefaultValue]
        private readonly int cookingPriority;
        [DontSerializeIfDefaultValue]
        private readonly Guid remoteMainCashId;
        [DontSerializeIfDefaultValue]
        private readonly Guid remoteId;
        [DontSerializeIfDefaultValue]
        private readonly int remoteRevision;
        [DefaultType(typeof(KitchenOrderStatusTransitions))]
        private readonly IKitchenOrderStatusTransitions statusTransitions;
        /// <summary>
        /// Initialised to an empty array so an instance made by the private constructor exposes an
        /// empty list instead of null; the public constructor replaces it with its own copy.
        /// </summary>
        [DefaultCollectionItemType(typeof(KitchenOrderProductItem))]
        private readonly IReadOnlyList<IKitchenOrderCookingItem> items = Array.Empty<IKitchenOrderCookingItem>();
        private readonly string originName;
        private readonly string deliveryComment;
        private readonly DateTime? deliveryTime;
        private readonly Dictionary<string, ExternalDataItem> externalData;
        private readonly Guid? groupKitchenOrderId;
        private readonly Guid remoteOrderBaseOrderId;
        /// <summary>
        /// Same empty-array default as items, for the same reason.
        /// </summary>
        [DefaultCollectionItemType(typeof(KitchenOrderCombo))]
        private readonly IReadOnlyList<IKitchenOrderCombo> combos = Array.Empty<IKitchenOrderCombo>();
    }
}
