/*
 * Defines the base that bonus items derive from, plus a holder for the orders and reserves tied to
 * a cafe session. Each bonus item applies itself to an order with Process, undoes that with
 * Cancel, and checks a sum with Validate. CafeSessionRelatedEntities copies its input sequences
 * into lists when it is built, so later changes to the caller's sequences do not reach it. Closed
 * orders and closed reserves can be appended afterwards, while storned and deleted orders stay
 * fixed. GetLockables joins all four collections into one sequence of lockable items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.Services.Data
{
    public abstract class BaseBonusItem
    {
        [PublicAPI, UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public abstract String Name { get; }

        public abstract void Process(IBaseOrder order, IOrderCloseParameters closeParameters);

        public abstract void Cancel(IBaseOrder order);

        public abstract bool Validate(decimal sum);

        /// <summary>
        /// Defaults: the item is kept when leaving the payment page and may be deleted; subclasses
        /// override these to change either behaviour.
        /// </summary>
        public virtual bool RemoveOnLeavingPaymentPage { get { return false; } }
        public virtual bool AllowDelete { get { return true; } }


        /// <summary>
        /// По идее никогда не вызывается, т.к. бонусные карты удаляются только из другого узла.
        /// </summary>
        public virtual void OnRemove(Guid orderId)
        {}

        /// <summary>
        /// The text is the prefix "Bonus: " followed by Name, so a Name of "X" gives "Bonus: X".
        /// </summary>
        public override string ToString()
        {
            return "Bonus: " + Name;
        }
    }
    
    public sealed class CafeSessionRelatedEntities
    {
        [UsedImplicitly, PublicAPI]
        public IReadOnlyCollection<IBaseOrderEntity> ClosedOrders { get { return closedOrders; } }

        [UsedImplicitly, PublicAPI]
        public IReadOnlyCollection<IBaseOrderEntity> StornedOrders { get { return stornedOrders; } }

        [UsedImplicitly, PublicAPI]
        public IReadOnlyCollection<IBaseOrderEntity> DeletedOrders { get { return deletedOrders; } }

        [UsedImplicitly, PublicAPI]
        public IReadOnlyCollection<IReserveEntity> ClosedReserves { get { return closedReserves; } }

        /// <summary>
        /// Closed orders and closed reserves are kept as List so the Add methods can append to
        /// them; storned and deleted orders are only read after construction.
        /// </summary>
        private readonly List<IBaseOrderEntity> closedOrders;
        private readonly IReadOnlyCollection<IBaseOrderEntity> stornedOrders;
        private readonly IReadOnlyCollection<IBaseOrderEntity> deletedOrders;
        private readonly List<IReserveEntity> closedReserves;

        public CafeSessionRelatedEntities(
            [NotNull] IEnumerable<IBaseOrderEntity> closedOrders,
            [NotNull] IEnumerable<IBaseOrderEntity> stornedOrders,
            [NotNull] IEnumerable<IBaseOrderEntity> deletedOrders,
            [NotNull] IEnumerable<IReserveEntity> closedReserves)
        {
            if (closedOrders == null) throw new ArgumentNullException("closedOrders");
            if (stornedOrders == null) throw new ArgumentNullException("stornedOrders");
            if (deletedOrders == null) throw new ArgumentNullException("deletedOrders");
            // ToList makes a new list, so this holder owns its own copy of each collection.
            this.stornedOrders = stornedOrders.ToList();
            this.closedOrders = closedOrders.ToList();
            this.deletedOrders = deletedOrders.ToList();
            this.closedReserves = closedReserves.ToList();
        }

        /// <summary>
        /// The explicit type argument lets order entities and reserve entities join one ILockable
        /// sequence. Concat is deferred, so the lists are read only when the result is enumerated,
        /// and items added after this call are still included.
        /// </summary>
        public IEnumerable<LockInfo.ILockable> GetLockables()
        {
            return closedOrders
                .Concat<LockInfo.ILockable>(deletedOrders)
                .Concat(stornedOrders)
                .Concat(closedReserves);
        }

        public void AddClosedOrders([NotNull] IEnumerable<IBaseOrderEntity> additionalClosedOrders)
        {
            if (additionalClosedOrders == null) throw new ArgumentNullException("additionalClosedOrders");
            // Appends to the copy made in the constructor; the caller's original sequence is not
            // touched.
            closedOrders.AddRange(additionalClosedOrders);
        }

        public void AddClosedReserves([NotNull] IEnumerable<IReserveEntity> additionalClosedReserves)
        {
            if (additionalClosedReserves == null) throw new ArgumentNullException("additionalClosedReserves");
            closedReserves.AddRange(additionalClosedReserves);
        }
    }
}
