/*
 * Edit action that copies SplitBetweenPersons onto a delivery order's Delivery. PreCheckArguments
 * rejects a null Order. CheckEntityStubs routes the stub to the new-entity or existing-entity
 * check. GetLockableEntitiesIds returns the order's Id only when the stub is an IEntity.
 * WriteChanges looks up the order builder, applies the value, and adds the order to the session's
 * changed delivery orders. No permissions are demanded.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V8.Editors.Actions
{
    [Serializable]
    internal sealed class ChangeDeliverySplitBetweenPersons : IEditActionBase
    {
        /// <summary>
        /// Sets only Delivery.SplitBetweenPersons. The context parameter goes unused.
        /// </summary>
        private static void Apply(bool splitBetweenPersons, [NotNull] IDeliveryOrderBuilder order, [NotNull] SessionContext context)
        {
            order.Delivery.SplitBetweenPersons = splitBetweenPersons;
        }

        public bool SplitBetweenPersons { get; set; }

        [NotNull]
        public IDeliveryOrderStub Order { get; set; }

        string IEditActionBase.Description
        {
            get
            {
                return GetType().Name;
            }
        }

        /// <summary>
        /// The iterator is lazy, so the type test runs when the caller enumerates. It yields an
        /// empty sequence when Order is not an IEntity.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity deliveryOrder)
            {
                yield return deliveryOrder.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        /// <summary>
        /// Throws ArgumentNullException for a missing Order. SplitBetweenPersons, being a bool,
        /// needs no check.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                throw new ArgumentNullException("ChangeDeliverySplitBetweenPersons.Order");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var splitBetweenPersons = SplitBetweenPersons;
            // Obtains the builder through EditSessionWriter from createdEntities or
            // context.CachedEntities, based on the Order stub.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(splitBetweenPersons, order, context);
            // Registers the order as changed after the new value is applied.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Stubs implementing INewEntityStub go to the new-entity check with session and action
            // positions. Everything else is cast to IEntity and checked as an existing delivery
            // order entity.
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)(object)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>((IEntity)(object)Order);
            }
        }

        public override string ToString()
        {
            // Example: an existing order with SplitBetweenPersons false gives
            // ChangeDeliverySplitBetweenPersons: SplitBetweenPersons="False", Order="<id>". A stub
            // without an Id uses its ToString, and null gives "null".
            return GetType().Name + ": SplitBetweenPersons=\"" + SplitBetweenPersons + "\", Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") + "\"";
        }
    }
}
