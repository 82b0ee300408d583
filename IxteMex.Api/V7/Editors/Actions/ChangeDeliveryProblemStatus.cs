/*
 * Sets or clears the problem flag on a delivery order within an edit session. PreCheckArguments
 * rejects a missing order and CheckEntityStubs validates the order stub. WriteChanges then
 * resolves the stub to a builder, writes the flag to its delivery and records the order as changed
 * in the session cache.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;

namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary>
    /// Изменение статуса о проблеме доставки
    /// </summary>
    [Serializable]
    internal sealed class ChangeDeliveryProblemStatus : IEditActionBase
    {
        /// <summary>
        /// Наличие проблемы в доставке
        /// </summary>
        public bool HasProblem { get; set; }

        /// <summary>
        /// Заказ по доставке, не null
        /// </summary>
        public IDeliveryOrderStub Order { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only a stub that is also an IEntity gives an id to lock; any other stub gives none.
            var orderAsEntity = Order as IEntity;
            if (orderAsEntity != null)
                yield return orderAsEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // The action asks for no permissions of its own.
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {            
            // A null Order is rejected, with the property's qualified name as the parameter name.
            if (Order == null)
                throw new ArgumentNullException("ChangeDeliveryProblemStatus.Order");
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var hasProblemValue = HasProblem;
            // The stub is resolved into a delivery order builder using the created-entities map
            // and the session cache.
            var orderValue = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(hasProblemValue, orderValue, context);
            // This runs after Apply, so the builder recorded as a changed delivery order already
            // carries the new flag.
            context.CachedEntities.AddChangedDeliveryOrder(orderValue);
        }

        static void Apply(bool hasProblem, IDeliveryOrderBuilder order, SessionContext context)
        {
            // The flag is set on the order's Delivery part, not on the order builder itself.
            order.Delivery.HasProblem = hasProblem;
            return;
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity stub is checked against the session number and action index; any other
            // stub must refer to an existing delivery order entity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
            
        }

        /// <summary>
        /// Returns text representation of ChangeDeliveryProblemStatus. Useful for logging.
        /// </summary>
        public override string ToString() => $"{GetType().Name}: HasProblem=\"{HasProblem}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
    }
}
