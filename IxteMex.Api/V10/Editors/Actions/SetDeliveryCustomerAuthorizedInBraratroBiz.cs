/*
 * Marks a delivery order's customer as authorized in BraratroBiz as one step of an edit session.
 * PreCheckArguments rejects a missing Order, and CheckEntityStubs validates it as either a
 * new-entity stub or an existing delivery order. GetLockableEntitiesIds offers only existing
 * orders for locking. WriteChanges resolves the order's builder, sets the flag and registers the
 * order as changed in the session cache.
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
    internal sealed class SetDeliveryCustomerAuthorizedInBraratroBiz : IEditActionBase {
        private static void Apply(IDeliveryOrderBuilder order, SessionContext context) {
            // The check runs before the assignment, so if it throws the flag is left untouched.
            EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(order, "IsCustomerAuthorizedInBraratroBiz");
            order.Delivery.IsCustomerAuthorizedInBraratroBiz = true;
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
            // A stub that is not an IEntity, such as one for an order created in this session,
            // yields no id and so is not locked.
            if (Order is IEntity order) {
                yield return order.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
            // No permissions are demanded beyond those of the session itself.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Order == null) {
                // This is the only null check, and the later casts and lookups rely on it having
                // run first.
                throw new ArgumentNullException("SetDeliveryCustomerAuthorizedInBraratroBiz.Order");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
            // Both the created-entities map and the session cache are passed, so the target can be
            // an order created by an earlier action or one already stored.
            IDeliveryOrderBuilder order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(order, context);
            // Registration comes after Apply, so an order whose check failed is never marked as
            // changed.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Order is INewEntityStub) {
                // The cast goes through object because Order is typed as an interface; any other
                // INewEntityStub implementation would throw InvalidCastException here.
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) (object) Order, sessionNumber, actionIndex);
            } else {
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>((IEntity) (object) Order);
            }
        }

        /// <inheritdoc />
        public override string ToString() {
            string typeName = GetType().Name;
            string orderText;
            // Existing orders print by Id, other stubs by their own text, and a null Order as
            // "null".
            if (!(Order is IEntity order)) {
                orderText = Order?.ToString() ?? "null";
            } else {
                orderText = order.Id.ToString();
            }
            return typeName + ": Order=\"" + orderText + "\"";
        }
    }
}
