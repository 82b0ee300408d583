/*
 * Marks a delivery order as delivered within an edit session by passing its builder to the
 * deliveries service on ServiceFactory.Instance. PreCheckArguments rejects a missing Order, and
 * CheckEntityStubs validates it as a new-entity stub or an existing delivery order. Only existing
 * orders yield an id for locking. WriteChanges resolves the builder, applies the change and then
 * records the order as changed in the session cache.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Runtime;
using IEntity = IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V10.Editors.Actions {
    [Serializable]
    internal sealed class SetDeliveryDelivered : IEditActionBase {
        private static void Apply(IDeliveryOrderBuilder order, SessionContext context) {
            // This action runs no check of its own on the delivery's state; whatever rules apply
            // come from the service call.
            ServiceFactory.Instance.Deliveries.SetDeliveryDelivered(order);
        }

        public IDeliveryOrderStub Order {
            get;
            set;
        }

        /// <inheritdoc />
        string IEditActionBase.Description {
            get {
                return GetType().Name;
            }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            // New-entity stubs that do not implement IEntity yield nothing, so the sequence is
            // empty for them.
            if (Order is IEntity order) {
                yield return order.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
            // An empty array means the action needs no extra permission.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Order == null) {
                throw new ArgumentNullException("SetDeliveryDelivered.Order");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
            // The builder may come from an order created earlier in the session or from the cache,
            // depending on the stub.
            IDeliveryOrderBuilder order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(order, context);
            // If the service call throws, this line is skipped and the order is not recorded as
            // changed.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Order is INewEntityStub) {
                // A class implementing INewEntityStub that is not a NewEntityStub fails this cast.
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) (object) Order, sessionNumber, actionIndex);
            } else {
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>((IEntity) (object) Order);
            }
        }

        /// <inheritdoc />
        public override string ToString() {
            string typeName = GetType().Name;
            string orderText;
            // For example, an existing order gives the text SetDeliveryDelivered: Order="<its
            // Id>".
            if (!(Order is IEntity order)) {
                orderText = Order?.ToString() ?? "null";
            } else {
                orderText = order.Id.ToString();
            }
            return typeName + ": Order=\"" + orderText + "\"";
        }
    }
}
