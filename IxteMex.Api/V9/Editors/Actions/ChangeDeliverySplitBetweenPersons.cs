/*
 * Records an edit that sets the split-between-persons flag on a delivery order's delivery. The
 * edit session drives it through the explicit interface members. PreCheckArguments rejects a null
 * Order, and CheckEntityStubs validates Order as a new or existing stub. GetLockableEntitiesIds
 * yields the order's Id when Order is an IEntity. WriteChanges resolves the order builder, sets
 * the flag through Apply and registers the order as changed.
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
    internal sealed class ChangeDeliverySplitBetweenPersons: IEditActionBase
    {
        /// <inheritdoc cref="IChangeDeliverySplitBetweenPersonsEditor.SplitBetweenPersons" />
        public bool                       SplitBetweenPersons { get; set; }

        /// <inheritdoc cref="IEditActionBase.Description" />
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Target order, which is either a new-entity stub or a stub for an existing delivery order
        /// entity.
        /// </summary>
        public IDeliveryOrderStub         Order { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // A stub that does not implement IEntity yields an empty sequence, so no lock is
            // requested for it.
            var orderEntity = Order as IEntity;
            if (orderEntity != null)
                yield return orderEntity.Id;
        }

        /// <summary>
        /// No permission is listed for this action, so the sequence is empty.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

        /// <summary>Provides check arguments action.</summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Null is not INewEntityStub, so without this check a null Order would fall to the
            // existing-stub branch of CheckEntityStubs.
            if (Order == null)
                throw new ArgumentNullException("ChangeDeliverySplitBetweenPersons.Order");
        }

        static void Apply(
            bool                               splitBetweenPersons,
            IDeliveryOrderBuilder              order,
            SessionContext context)
        {
            // Overwrites whatever flag the delivery had. Writing the same value again still leads
            // WriteChanges to register the order as changed.
            order.Delivery.SplitBetweenPersons = splitBetweenPersons;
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
            var splitBetweenPersons = SplitBetweenPersons;
            // Both the created-entities map and the session cache are passed, so the lookup can
            // draw on entities created during writing as well as cached ones.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(splitBetweenPersons, order, context);
            // Registered after Apply, so the cached changed order already carries the new flag.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new stub is checked against the session number and action index. Anything else
            // must refer to an existing IDeliveryOrderEntity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        /// <summary>Returns a string that represents the current action.</summary>
        public override string ToString()
        {
            // Order prints as its Id for an IEntity, otherwise its own ToString, otherwise "null".
            // For example, true prints SplitBetweenPersons="True".
            return $"{GetType().Name}: SplitBetweenPersons=\"{SplitBetweenPersons}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
        }
    }
}
