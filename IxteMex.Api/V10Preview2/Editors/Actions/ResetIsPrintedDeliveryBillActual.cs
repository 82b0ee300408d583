/*
 * Edit action that sets a delivery order's IsPrintedBillActual flag to false. PreCheckArguments
 * rejects a missing Order, and CheckEntityStubs checks it as a new-entity stub or as an existing
 * delivery order. WriteChanges resolves the order builder, Apply checks the delivery state before
 * changing the flag, and the changed order is registered in the session cache. No permissions are
 * demanded.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Edit action that changes flag that indicates if print bill of delivery order is actual.
    /// </summary>
    [Serializable]
    internal sealed class ResetIsPrintedDeliveryBillActual : IEditActionBase
    {
        /// <summary>
        /// Order to change.
        /// </summary>
        public IDeliveryOrderStub Order { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an order that implements IEntity yields its Id for locking; a stub that doesn't
            // yields nothing.
            if (Order is IEntity entity)
                yield return entity.Id;
        }

        /// <summary>
        /// Returns an empty sequence, so this action adds no permission requirement.
        /// </summary>
        IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions() => Enumerable.Empty<Brarovo.Data.Permission>();

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
                throw new ArgumentNullException("ResetIsPrintedDeliveryBillActual.Order");
        }

        private static void Apply(IDeliveryOrderBuilder order, SessionContext context)
        {
            // The state check runs before the assignment, so it sees the delivery before this
            // change.
            EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(order, "IsPrintedBillActual");
            order.Delivery.IsPrintedBillActual = false;
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i
        )
        {
            // The builder is looked up from entities created earlier in the session or from the
            // cached entities, based on the Order stub.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(order, context);
            // Registered after Apply so the cache holds the order with the flag already cleared.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New-entity stubs are checked with the session number and action index; any other
            // Order is checked as an existing delivery order entity.
            if (Order is INewEntityStub stub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)stub, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
            }
        }

        /// <summary>
        /// Shows the Id for an existing entity, otherwise the stub's own text, or "null" when Order
        /// is unset.
        /// </summary>
        public override string ToString() => GetType().Name + @": Order=""" + (Order is IEntity entity ? entity.Id.ToString() : (Order?.ToString() ?? "null")) + @"""";
    }
}
