/*
 * Clears the printed-bill-actual flag on a delivery order inside an edit session. The Order stub
 * is validated by CheckEntityStubs and PreCheckArguments; WriteChanges then resolves it to an
 * order builder, runs a state check on the delivery, sets the flag to false and registers the
 * order as changed in the session cache. No permissions are requested.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors;
using Stubs = IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10.Editors.Actions
{
    [Serializable]
    internal sealed class ResetIsPrintedDeliveryBillActual : IEditActionBase
    {
        private static void Apply(IDeliveryOrderBuilder order, SessionContext context)
        {
            EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(order, "IsPrintedBillActual");
			order.Delivery.IsPrintedBillActual = false;
        }

        #region Implementation of IEditAction

        string IEditActionBase.Description { get { return GetType().Name; } }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an Order that is also an IEntity yields its Id for locking; otherwise nothing
            // is yielded.
            if (Order is IEntity orderEntity)
                yield return orderEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // An empty sequence, so this action requires no permissions.
            yield break;
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Rejects a missing Order before any change is written.
            if (Order == null)
                throw new ArgumentNullException("ResetIsPrintedDeliveryBillActual.Order");
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The order is looked up among entities created earlier in the session or in the
            // cached entities.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(order, context);
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity stub is checked against the session number and action index; any other
            // stub is checked as an existing delivery order.
            if (Order is Stubs.INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((Stubs.NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        #endregion

        #region Implementation of IEditAction

        public override string ToString()
        {
            // With Order null this gives ResetIsPrintedDeliveryBillActual: Order="null".
            return GetType().Name + ": Order=\"" + (Order is IEntity ? Order.Id.ToString() : Order?.ToString() ?? "null") + "\"";
        }

        #endregion Implementation of IEditAction

        #region Properties

        /// <summary>
        /// Заказ
        /// </summary>
        public Stubs.IDeliveryOrderStub Order { get; set; }

        #endregion Properties

    }
}
