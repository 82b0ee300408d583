/*
 * Sets or clears the problem flag on one delivery order as an action within an edit session.
 * WriteChanges resolves the target order from entities created earlier in the session or from the
 * session cache, sets the flag through Apply, and then registers the order as changed in that
 * cache. Entity IDs for locking come only from orders that are already entities.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.CookingPlaces;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Orders;
using Brarovo.Data;
using Brarovo.Data.Printing.Designer;
using Brarovo.Data.Printing.Designer.Query;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMex.Api.Exceptions;

using Brarovo.CashServer.Services.Data.Deliveries;

#pragma warning disable 618    //  Ignore obsolete warnings.

namespace IxteMex.Api.V10.Editors.Actions
{
    [Serializable]
    internal sealed class ChangeDeliveryProblemStatus : IEditActionBase
    {
        private static void Apply(
                bool hasProblem,
                IDeliveryOrderBuilder order,
                SessionContext context)
        {
            order.Delivery.HasProblem = hasProblem;
        }

        public bool HasProblem { get; set; }

        public IDeliveryOrderStub Order { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // A new-entity stub that does not implement IEntity yields no ID, so nothing is locked
            // for it.
            if (Order is IEntity orderEntity) yield return orderEntity.Id;
        }

        /// <summary>
        /// An empty array means that no permissions are required.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => new Permission[] { };

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null) throw new ArgumentNullException($"{nameof(ChangeDeliveryProblemStatus)}.{nameof(Order)}");
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var hasProblem = HasProblem;
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

            Apply(hasProblem, order, context);

            // Records the order in the session cache among the changed delivery orders.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new stub is checked against the session number and the action index. Any other
            // stub must refer to an existing delivery order entity.
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
            }
        }

        public override string ToString()
        {
            // Shows the order's ID when it is an entity, otherwise its string form, or "null" when
            // Order is null.
            return $"{GetType().Name}: {nameof(HasProblem)}=\"{HasProblem}\", {nameof(Order)}=\"{(Order is IEntity orderEntity ? orderEntity.Id.ToString() : Order?.ToString() ?? "null")}\"";
        }
    }
}
