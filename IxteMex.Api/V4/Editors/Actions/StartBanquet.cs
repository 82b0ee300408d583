/*
 * Starts a banquet reservation. The reservation and the waiter are validated first. The waiter is
 * then assigned to the banquet's order and to every item in it, the reservation is marked Eating,
 * and its guest-arrival and modification times are stamped. WriteChanges drives the sequence
 * resolve, check, apply, and both the reservation and its order are recorded as changed in the
 * session's cached entities. Reserve is typed as an existing-reserve stub, so only a reservation
 * that already exists can be targeted.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMexApiV4::IxteMex.Api.V4.Data.Common;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

namespace IxteMex.Api.V4.Editors.Actions
{
    [Serializable]
    internal sealed class StartBanquet : IEditActionBase
    {
        #region IEditActionBase Implementation

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only the reservation is locked; its bound order is reached through OrderId rather
            // than through a stub of its own.
            if (Reserve is ExistingEntityStub reserve) yield return reserve.Id;
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Reserve == null)
                throw new ArgumentNullException(nameof(StartBanquet) + '.' + nameof(Reserve));

            if (Waiter == null)
                throw new ArgumentNullException(nameof(StartBanquet) + '.' + nameof(Waiter));
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities,
            int i)
        {
            var reserveBuilder = EditSessionWriter.GetReserve(createdEntities, context.CachedEntities, Reserve);
            var waiterBase = EditSessionWriter.GetUser(Waiter);

            // Waiter checks come after the reservation and permission checks, so a bad reservation
            // is reported before a bad waiter.
            CheckArguments(reserveBuilder, waiterBase, context);

            Apply(reserveBuilder, waiterBase, context);
            context.CachedEntities.AddChangedReserve(reserveBuilder);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) { }

        #endregion

        private static void Apply(IReserveBuilder reserve, IUser waiter, SessionContext context)
        {
            // A single timestamp is taken so GuestComing and the modification info carry the same
            // value.
            var time = DateTime.Now;
            // The order is looked up by the reservation's OrderId. CheckArguments has already
            // required this ID to be non-empty and to exist either on the front or among the
            // session's changed orders.
            var order = EditSessionWriter.GetOrder(context.CachedEntities, reserve.OrderId);

            order.Waiter = waiter;
            order.Items.ForEach(item => item.Waiter = waiter);

            reserve.Status = ReserveStatus.Eating;
            reserve.GuestComing = time;
            EditSessionWriter.UpdateReserveModificationInfo(reserve, context.User, time);

            // The order is registered here, separately from the reservation, which WriteChanges
            // records after Apply returns.
            context.CachedEntities.AddChangedOrder(order);
        }

        private void CheckArguments(IReserveBuilder reserve, IUser waiter, SessionContext context)
        {
            if (!reserve.IsBanquet)
                throw new ConstraintViolationException("Cannot start reserve. Start operation is supported only for banquets.");

            if (reserve.OrderId == Guid.Empty)
                throw new ConstraintViolationException("Cannot start banquet which hasn't order binding.");

            // An order counts as present if the front knows it, or if an earlier action in this
            // session put it into ChangedOrders. The banquet is treated as corrupted only when
            // both tests fail.
            if (!ServiceFactory.Instance.FrontEntities.Contains(reserve.OrderId) &&
                context.CachedEntities.ChangedOrders.All(order => order.Id != reserve.OrderId))
                throw new ConstraintViolationException("Banquet is corrupted: it's order doesn't exist. Call RecoverCorruptedReserve first.");

            EditSessionWriter.CheckReserveEditPermission(context.User);
            EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

            if (!waiter.IsEmployee)
                throw new ArgumentException("Waiter must be an employee user.", nameof(waiter));

            if (!waiter.Allowed(Permission.CAN_HAVE_ORDERS))
                throw new ArgumentException(
                    string.Format("Waiter must have {0} permission.", Permission.CAN_HAVE_ORDERS.LocalName),
                    nameof(waiter));
        }

        #region Properties

        public IExistingReserveStub Reserve { get; set; }

        public IxteMexApiV4::IxteMex.Api.V4.Data.Security.IUser Waiter { get; set; }

        #endregion
    }
}
