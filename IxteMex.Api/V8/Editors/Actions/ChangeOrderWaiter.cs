/*
 * Reassigns an order's waiter as one action in an edit session. PreCheckArguments rejects a
 * missing Order or Waiter stub, and CheckEntityStubs validates the order stub as either a new or
 * an existing entity. WriteChanges then resolves both stubs to a live order builder and user, runs
 * the status and permission checks, applies the change and records the order as changed in the
 * session cache. The order's id is offered for locking only when the stub is an IEntity, and no
 * extra permissions are requested.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Editors.Actions
{
    [Serializable]
    sealed partial class ChangeOrderWaiter : IEditActionBase
    {
        private void CheckArguments(IBaseOrderBuilder order, IUser waiter, SessionContext context)
        {
            // The acting user comes from the session context, while the waiter check applies to
            // the resolved target user.
            EditSessionWriter.CheckCashier(context.User);
            EditSessionWriter.CheckOrderWaiterForChanging(waiter);
            // Any status but closed or deleted is accepted, not only open orders.
            EditSessionWriter.CheckOrderStatusIsNotClosedOrDeleted(order.Status);
            EditSessionWriter.CheckOrderIsNotDelivery(order);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            EditSessionWriter.CheckUserIsNotDeleted(waiter);
        }

        private static void Apply(IBaseOrderBuilder order, IUser waiter, SessionContext context)
        {
            // When the waiter is already assigned, the service is not called, but WriteChanges
            // still adds the order to the changed-orders cache.
            if (order.Waiter.Id == waiter.Id)
            {
                return;
            }
            
            ServiceFactory.Instance.Orders.ChangeWaiter(order, waiter, false);
        }
        
        public IOrderStub Order { get; set; }

        public IxteMexApiV8::IxteMex.Api.Data.Security.IUser Waiter { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // A stub that is not an IEntity yields no id, so nothing is locked for it.
            if (Order is IEntity orderEntity)
            {
                yield return orderEntity.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Enumerable.Empty<Permission>();

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                // The message argument is used as the parameter name, for example
                // "ChangeOrderWaiter.Order".
                throw new ArgumentNullException($"{nameof(ChangeOrderWaiter)}.{nameof(Order)}");
            }
            
            if (Waiter == null)
            {
                throw new ArgumentNullException($"{nameof(ChangeOrderWaiter)}.{nameof(Waiter)}");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The order stub is resolved against the entities created so far in this session as
            // well as the cached entities.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var waiter = EditSessionWriter.GetUser(Waiter);

            // These checks run on the resolved entities. PreCheckArguments only tested the stubs
            // for null.
            CheckArguments(order, waiter, context);
            Apply(order, waiter, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
        }

        /// <summary>
        /// Prints the entity Id when a stub is an IEntity, otherwise the stub's own text, or "null"
        /// when it is missing.
        /// </summary>
        public override string ToString() =>
            $"{GetType().Name}: Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", Waiter=\"{(Waiter as IEntity)?.Id.ToString() ?? Waiter?.ToString() ?? "null"}\"";
    }
}
