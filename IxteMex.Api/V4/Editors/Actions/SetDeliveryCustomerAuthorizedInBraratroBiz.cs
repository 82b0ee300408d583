/*
 * An edit action, driven through IEditActionBase, that sets a delivery's
 * IsCustomerAuthorizedInBraratroBiz flag to true. PreCheckArguments rejects a null Delivery stub,
 * and CheckEntityStubs validates a stub that refers to a new entity. GetLockableEntitiesIds yields
 * the order id of an existing delivery for locking. WriteChanges resolves the stub to a delivery
 * and its order, applies the change, and then registers the order as changed in the session cache.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMex.Api.V4.Extensions;
using IDelivery = Brarovo.CashServer.Services.Data.IDelivery;

namespace IxteMex.Api.V4.Editors.Actions
{
    /// <summary>
    /// Edit action that flags a delivery's customer as authorized in BraratroBiz; the flag is only
    /// ever set to true here, never cleared.
    /// </summary>
    [Serializable]
    internal sealed class SetDeliveryCustomerAuthorizedInBraratroBiz : IEditActionBase
    {
        private static void Apply(IDelivery delivery, IDeliveryOrderBuilder order, SessionContext context)
        {
            // The check runs before the write, so the flag is assigned only after it passes for
            // the property that the lambda selects.
            EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(delivery, d => d.IsCustomerAuthorizedInBraratroBiz);
            delivery.IsCustomerAuthorizedInBraratroBiz = true;
        }

        /// <summary>
        /// Holds either an existing-entity or a new-entity stub; the members below tell them apart
        /// by type.
        /// </summary>
        public IDeliveryStub Delivery { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an existing delivery yields an id, and a new-entity stub leaves the sequence
            // empty. The id that is locked belongs to the delivery's order, not to the delivery
            // itself.
            var existingStub = Delivery as ExistingEntityStub;
            if (existingStub != null)
            {
                yield return ((ExistingDeliveryStub) existingStub).GetOrderId();
            }
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Delivery == null) throw new ArgumentNullException("SetDeliveryCustomerAuthorizedInBraratroBiz.Delivery");
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i)
        {
            // Resolves the stub against the entities created earlier in this session and against
            // the session's cached entities.
            var deliveryAncestor = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
            var orderAncestor = Delivery.GetOrder(deliveryAncestor, context.CachedEntities);
            Apply(deliveryAncestor, orderAncestor, context);
            // It is the order, not the delivery, that is recorded as changed in the cache after
            // the flag is set.
            context.CachedEntities.AddChangedOrder(orderAncestor);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            var newStub = Delivery as NewEntityStub;
            // Existing stubs need no check here; only a new stub is validated, against the session
            // number and the action index.
            if (newStub != null) EditSessionWriter.CheckNewEntityStub(newStub, sessionNumber, actionIndex);
        }
    }
}
