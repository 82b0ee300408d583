/*
 * Sets the last-verified delivery restrictions hash on one delivery order as a step of an edit
 * session. PreCheckArguments rejects a missing order stub. CheckEntityStubs validates that stub
 * either as a new entity, using the session number and action index, or as an existing delivery
 * order. WriteChanges then turns the stub into an order builder through the created entities and
 * the session cache, assigns the hash and registers the order as changed.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Editors.Stubs;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;

namespace IxteMex.Api.V6.Editors.Actions
{
    [Serializable]
    internal sealed class ChangeDeliveryLastVerifiedRestrictionsHash : IEditActionBase
    {
        public String LastVerifiedDeliveryRestrictionsHash { get; set; }

        public IDeliveryOrderStub Order { get; set; }

        /// <summary>
        /// The hash is assigned exactly as given, null included, with no comparison to the value
        /// already on the delivery.
        /// </summary>
        private static void Apply(String lastVerifiedDeliveryRestrictionsHash,
                                  Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder order,
                                  SessionContext context)
        {
            order.Delivery.LastVerifiedDeliveryRestrictionsHash = lastVerifiedDeliveryRestrictionsHash;
        }

        /// <summary>
        /// Only a stub that implements IEntity contributes an id. Any other stub yields an empty
        /// sequence, so no entity id is offered for locking.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var deliveryOrderIdOrDefault = Order as IEntity;
            if(deliveryOrderIdOrDefault != null)
            {
                yield return deliveryOrderIdOrDefault.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Brarovo.Data.Permission>();
        }
        
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if(Order == null)
            {
                throw new ArgumentNullException(@"ChangeDeliveryLastVerifiedRestrictionsHash.Order");
            }
        }
        
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var oLastVerifiedDeliveryRestrictionsHash = LastVerifiedDeliveryRestrictionsHash;
            var oOrder = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(oLastVerifiedDeliveryRestrictionsHash, oOrder, context);
            context.CachedEntities.AddChangedDeliveryOrder(oOrder);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Any stub that is not an INewEntityStub is cast to IEntity. A stub implementing
            // neither interface makes that cast throw InvalidCastException instead of reaching the
            // existing-entity check.
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>((IEntity)Order);
            }
        }
    }
}
