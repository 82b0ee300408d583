/*
 * Assigns an order type to an order as one step of an edit session. Checks run in two stages.
 * PreCheckArguments rejects null arguments and inactive API order types before anything is
 * resolved. WriteChanges then resolves the type and the order, requires the type's service type to
 * be Common, sets the type on the order builder and records the order as changed in the session's
 * cached entities.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV4::IxteMex.Api.V4.Data.Common;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;

namespace IxteMex.Api.V4.Editors.Actions
{
    [Serializable]
    internal sealed class SetOrderType : IEditActionBase
    {
        #region IEditActionBase Implementation

        /// <summary>
        /// Only an order that already exists is offered for locking; when Order is a new-entity
        /// stub the sequence is empty.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is ExistingEntityStub order) yield return order.Id;
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Type == null)
                throw new ArgumentNullException(nameof(SetOrderType) + '.' + nameof(Type));

            if (Order == null)
                throw new ArgumentNullException(nameof(SetOrderType) + '.' + nameof(Order));

            // Runs after both null checks, so the private overload can read type.IsActive without
            // a null guard.
            PreCheckArguments(Type, Order);
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities,
            int i)
        {
            var orderTypeBase = EditSessionWriter.GetOrderType(Type);
            // Passing createdEntities together with the cached entities lets the stub resolve
            // either to a stored order or to one made by an earlier action of the same session.
            var orderBase = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);

            CheckArguments(orderTypeBase, orderBase, context);

            Apply(orderTypeBase, orderBase, context);
            // Recording the order puts it in ChangedOrders, which later actions in the session
            // consult, as StartBanquet does when it checks that a banquet's order exists.
            context.CachedEntities.AddChangedOrder(orderBase);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Any Order that is not an ExistingEntityStub is cast to NewEntityStub, so a stub of
            // another kind throws InvalidCastException here.
            if (Order is ExistingEntityStub)
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>((ExistingEntityStub)Order);
            else
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
        }

        #endregion

        private static void Apply(IOrderType orderType, IBaseOrderBuilder order, SessionContext context)
        {
            order.OrderType = orderType;
        }

        private void PreCheckArguments(IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IOrderType type, IOrderStub order)
        {
            if (!type.IsActive)
                throw new EntityUsingException(
                    type.Id,
                    "Order type {0} ({1}) is inactive. Only active order types can be set to order.",
                    type.Name,
                    type.Id);
        }

        private void CheckArguments(IOrderType type, IBaseOrderBuilder order, SessionContext context)
        {
            if (type.OrderServiceType != OrderServiceTypes.Common)
                throw new ConstraintViolationException("Order service type of order type must be 'Common'.");
        }

        #region Properties

        public IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IOrderType Type { get; set; }

        public IOrderStub Order { get; set; }

        #endregion
    }
}
