/*
 * Records an edit that sets the zone string on a delivery order's delivery. The edit session
 * drives it through the explicit interface members. PreCheckArguments rejects a null Order, and
 * CheckEntityStubs validates the stub. GetLockableEntitiesIds yields the order's Id when Order is
 * an IEntity. WriteChanges resolves the order builder, assigns Zone through Apply and registers
 * the order as changed.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;

// ReSharper disable CheckNamespace
namespace IxteMex.Api.V9.Editors.Actions
{
    // ReSharper restore CheckNamespace
    // ReSharper disable once UnusedMember.Global
    [Serializable]
    internal sealed class ChangeDeliveryZone: IEditActionBase
    {
        /// <inheritdoc cref="IChangeDeliveryZoneEditor.Zone" />
        public string                     Zone { get; set; }

        /// <inheritdoc cref="IEditActionBase.Description" />
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Target order, which is either a new-entity stub or a stub for an existing delivery order
        /// entity.
        /// </summary>
        public IDeliveryOrderStub         Order { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // A stub that is not an IEntity yields nothing, so no lock is requested for it.
            var orderEntity = Order as IEntity;
            if (orderEntity != null)
                yield return orderEntity.Id;
        }

        /// <summary>
        /// The action lists no required permission.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

        /// <summary>Provides check arguments action.</summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Only Order is checked here. A null or empty Zone passes and is written unchanged.
            if (Order == null)
                throw new ArgumentNullException("ChangeDeliveryZone.Order");
        }

        static void Apply(
            string                             zone,
            IDeliveryOrderBuilder              order,
            SessionContext context)
        {
            // Replaces the previous zone outright, with no trimming or validation of the string.
            order.Delivery.Zone = zone;
        }

        /// <summary>Provides step 4 of edit session execution(write changes into aggregate).</summary>
        /// <param name="context">Edit session context(DB session wrapper, aggregate and current user).</param>
        /// <param name="createdEntities">List of created new entities during writing.</param>
        /// <param name="actionNumbersToCreatedApiEntities">List of ActionResults.</param>
        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            var zone = Zone;
            // The created-entities map and the session cache are both passed, so the lookup can
            // use entities created during writing.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(zone, order, context);
            // Called after Apply, so the changed order recorded in the cache holds the new zone.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new stub is checked against the session number and action index. Any other stub
            // must refer to an existing IDeliveryOrderEntity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        /// <summary>Returns a string that represents the current action.</summary>
        public override string ToString()
        {
            // Zone is printed verbatim, so a null Zone appears as Zone="".
            return $"{GetType().Name}: Zone=\"{Zone}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
        }
    }
}
