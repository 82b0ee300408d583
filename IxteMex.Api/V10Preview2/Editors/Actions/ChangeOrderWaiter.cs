/*
 * Reassigns the waiter of an order as one action in an edit session. PreCheckArguments rejects
 * missing Order or Waiter stubs, and CheckEntityStubs validates the order stub as either a new or
 * an existing entity. WriteChanges resolves both stubs to real objects, runs the business checks,
 * applies the change and then records the order as changed in the session cache.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.V10Preview2.Editors.Actions;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Изменяющий официанта заказа
    /// </summary>
    [Serializable]
    internal sealed partial class ChangeOrderWaiter : IEditActionBase
    {
        /// <summary>
        /// Throws from the first failed check: the session user must be a cashier, the waiter must
        /// be eligible and not deleted, and the order must be open, not a delivery and accessible
        /// to the user.
        /// </summary>
        private void CheckArguments(IBaseOrderBuilder order, IUser waiter, SessionContext context)
        {
            EditSessionWriter.CheckCashier(context.User);
            EditSessionWriter.CheckOrderWaiterForChanging(waiter);
            EditSessionWriter.CheckOrderStatusIsNotClosedOrDeleted(order.Status);
            EditSessionWriter.CheckOrderIsNotDelivery(order);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            EditSessionWriter.CheckUserIsNotDeleted(waiter);
        }

        private static void Apply(IBaseOrderBuilder order, IUser waiter, SessionContext context)
        {
            // Reassigning the same waiter (matched by Id) skips the service call, though
            // WriteChanges still marks the order as changed.
            if (order.Waiter.Id == waiter.Id)
                return;

            ServiceFactory.Instance.Orders.ChangeWaiter(order, waiter, false);
        }

        public IOrderStub Order { get; set; }

        public IxteMexApiV10::IxteMex.Api.Data.Security.IUser Waiter { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only stubs that are IEntity carry an Id to lock, so any other order stub locks
            // nothing.
            if (Order is IEntity orderEntityStub)
                yield return orderEntityStub.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // Returns no extra permissions, because order access is checked per order in
            // CheckArguments.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // The exception names the property, for example "ChangeOrderWaiter.Order".
            if (Order == null)
                throw new ArgumentNullException(nameof(ChangeOrderWaiter) + "." + nameof(Order));
            if (Waiter == null)
                throw new ArgumentNullException(nameof(ChangeOrderWaiter) + "." + nameof(Waiter));
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, Object> createdEntities, IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities, Int32 i)
        {
            // Passing createdEntities lets the stub resolve to an order built by an earlier action
            // in the same session.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var waiter = EditSessionWriter.GetUser(Waiter);

            CheckArguments(order, waiter, context);
            Apply(order, waiter, context);

            // ReSharper disable once SuspiciousTypeConversion.Global
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex)
        {
            // New stubs are checked against this session number and action index, and existing
            // ones as order entities.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
        }

        /// <summary>
        /// Entity stubs print their Id, other values their own ToString, and null prints "null".
        /// </summary>
        public override string ToString()
        {
            // Возможна ручная реализация метода ToString класса
            // Implementation of class ToString method is possible to do manually
            return $"{GetType().Name}: {nameof(Order)}=\"{(Order is IEntity orderEntity ? orderEntity.Id.ToString() : Order?.ToString() ?? "null")}\", {nameof(Waiter)}=\"{(Waiter is IEntity waiterEntity ? waiterEntity.Id.ToString() : Waiter?.ToString() ?? "null")}\"";
        }
    }
}
