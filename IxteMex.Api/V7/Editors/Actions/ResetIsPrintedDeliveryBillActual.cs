/*
 * Clears the delivery's printed-bill-actual flag on a delivery order as one action of an edit
 * session. Checks come first: Order must be non-null, and the stub is validated as either a new or
 * an existing delivery order. At write time the order builder is looked up, the delivery state is
 * checked, the flag is set to false and the order is recorded as changed in the session cache. No
 * permissions are demanded.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IEntity = IxteMexApiV7::IxteMex.Api.Data.Common.IEntity;
using SPermission = Brarovo.Data.Permission;

namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary>
    /// Сбрасывает признак актуальности напечатанного счета для доставки.
    /// </summary>
    [Serializable]
    internal sealed class ResetIsPrintedDeliveryBillActual : IEditActionBase
    {
        #region Properties

        /// <summary>
        /// Заказ с доставкой.
        /// </summary>
        public IDeliveryOrderStub Order { get; set; }
        #endregion

        #region IEditActionBase

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        System.Collections.Generic.IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var order = Order as IEntity;
            // Only an order stub that is an IEntity offers its Id for locking; any other stub
            // yields no ids.
            if (order != null) yield return order.Id;
        }

        IEnumerable<SPermission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<SPermission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                throw new ArgumentNullException("ResetIsPrintedDeliveryBillActual.Order");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The builder comes either from createdEntities, for an order made by an earlier
            // action, or from the session's cached entities.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(order, context);
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
            {
                // A new stub is checked against the session number and action index, which place
                // it within the session.
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
            }
        }

        #endregion


        private static void Apply(IDeliveryOrderBuilder order, SessionContext context)
        {
            // The state check runs before the assignment, so the flag only changes on a delivery
            // that passed it.
            EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(order, "IsPrintedBillActual");
            order.Delivery.IsPrintedBillActual = false;
        }

        public override string ToString()
        {
            // With Order unset this gives ResetIsPrintedDeliveryBillActual: Order="null"; an
            // IEntity order shows its Id.
            return GetType().Name + ": Order=\"" + (Order is IEntity ? Order.Id.ToString() : Order?.ToString() ?? "null") + "\"";
        }
    }
}
