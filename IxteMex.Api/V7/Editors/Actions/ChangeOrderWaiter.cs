/*
 * Reassigns the waiter on an order as one action of an edit session. The session first calls
 * PreCheckArguments for null checks and CheckEntityStubs to validate the order stub. WriteChanges
 * then resolves the order builder and the service user, runs the business checks, applies the
 * change and marks the order as changed in the session cache. GetRequiredPermissions lists none,
 * so the cashier and access checks happen only at write time.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.Portions;
using Brarovo.Data.Print;
using Brarovo.Data.Tips;
using Brarovo.Data.UserSecurity;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using IDeliveryOrder = IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IEntity = IxteMexApiV7::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V7.Editors.Actions
{
    [Serializable]
    internal sealed partial class ChangeOrderWaiter : IEditActionBase
    {
        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // If the order stub is not an IEntity, no id is yielded and nothing is locked for this
            // action.
            if (Order is IEntity entity)
                yield return entity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
                throw new ArgumentNullException("ChangeOrderWaiter.Order");
            if (Waiter == null)
                throw new ArgumentNullException("ChangeOrderWaiter.Waiter");
        }

        private static void Apply(IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IUser waiter, SessionContext context)
        {
            // Comparing ids makes reassigning the current waiter a no-op, so the service is not
            // called.
            if (order.Waiter.Id == waiter.Id)
            {
                return;
            }
            ServiceFactory.Instance.Orders.ChangeWaiter(order, waiter, false);
        }

        private void CheckArguments(IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IUser waiter, SessionContext context)
        {
            // WriteChanges calls these checks before Apply, so any check that throws leaves the
            // order untouched.
            EditSessionWriter.CheckCashier(context.User);
            EditSessionWriter.CheckOrderWaiterForChanging(waiter);
            // Any status but closed or deleted is accepted, not only open orders.
            EditSessionWriter.CheckOrderStatusIsNotClosedOrDeleted(order.Status);
            // Delivery orders are rejected here even when every other check passes.
            EditSessionWriter.CheckOrderIsNotDelivery(order);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            EditSessionWriter.CheckUserIsNotDeleted(waiter);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
            {
                // A new-entity stub is validated against the session number and this action's
                // index rather than against stored entities.
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
        }

        public IOrderStub Order { get; set; }

        public IxteMexApiV7::IxteMex.Api.Data.Security.IUser Waiter { get; set; }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // Both the entities created so far in this session and the cached ones are passed in,
            // so the stub can be resolved from either.
            IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            Brarovo.CashServer.Services.Data.IUser waiter = EditSessionWriter.GetUser(Waiter);
            CheckArguments(order, waiter, context);
            Apply(order, waiter, context);
            // The order is recorded as changed even when Apply returned early because the waiter
            // was unchanged.
            context.CachedEntities.AddChangedOrder(order);
        }

        public override string ToString()
        {
            // A null reference prints as "null", for example Order="null", and otherwise only the
            // Id is printed.
            return string.Format("{0}: Order=\"{1}\", Waiter=\"{2}\"",
                GetType().Name,
                Order == null ? (Order?.ToString() ?? "null") : Order.Id.ToString(),
                Waiter == null ? (Waiter?.ToString() ?? "null") : Waiter.Id.ToString());
        }
    }
}
