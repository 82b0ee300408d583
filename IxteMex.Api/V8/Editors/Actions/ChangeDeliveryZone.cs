/*
 * Sets the delivery zone of one delivery order as a step in an edit session. PreCheckArguments
 * rejects a missing Order, and CheckEntityStubs validates the order reference as either new or
 * existing. WriteChanges then resolves the order builder, applies Zone and records the order as
 * changed in the session cache. No permissions are demanded, and only an existing order is offered
 * for locking.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.Editors.Actions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
    using Brarovo.Data;
    using IxteMexApiV8::IxteMex.Api.Data.Common;
    using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
    using IxteMexApiV8::IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using IxteMexApiV8::IxteMex.Api.Extensions;

    [Serializable]
    internal sealed class ChangeDeliveryZone : IEditActionBase
    {
        private static void Apply(string zone, IDeliveryOrderBuilder order, SessionContext context)
        {
            // Zone is written as given, including null, because no step here validates it.
            order.Delivery.Zone = zone;
        }

        public string Zone { get; set; }

        public IDeliveryOrderStub Order { get; set; }

        #region IEditActionBase implementation

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only a stub that is an IEntity yields an Id to lock, so an order created in the same
            // session locks nothing.
            if (Order is IEntity orderEntity)
                yield return orderEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
                throw new ArgumentNullException("ChangeDeliveryZone.Order");
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            var zone = Zone;
            // Resolves the stub against both the entities created earlier in this session and the
            // cached entities.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

            Apply(zone, order, context);

            // Marks the order as changed in the cache after the zone is applied.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity stub is checked with the session number and action index, while any
            // other stub must refer to an existing delivery order entity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        #endregion

        #region Object overrides

        public override string ToString()
        {
            return string.Format(
                "{0}: Zone=\"{1}\", Order=\"{2}\"",
                GetType().Name,
                Zone,
                (Order as IEntity)?.Id.ToString() ?? (Order?.ToString() ?? "null"));
        }

        #endregion
    }
}
