/*
 * Switches the "delivery by different couriers" flag of a delivery order within an edit session.
 * The order stub is checked first by PreCheckArguments and then by CheckEntityStubs. WriteChanges
 * resolves the stub to a builder, writes SplitBetweenPersons to its delivery and adds the order to
 * the session cache's changed delivery orders.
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
    /// Изменение состояния "Доставка разными курьерами" для заказа по доставке
    /// </summary>
    [Serializable]
    internal sealed class ChangeDeliverySplitBetweenPersons : IEditActionBase
    {
        /// <summary>
        /// Доставка разными курьерами
        /// </summary>
        public bool SplitBetweenPersons { get; set; }

        /// <summary>
        /// Заказ по доставке, не null
        /// </summary>
        public IDeliveryOrderStub Order { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Lock ids come only from stubs that are IEntity instances, so a stub of any other
            // kind adds no lock.
            var orderAsEntity = Order as IEntity;
            if (orderAsEntity != null)
                yield return orderAsEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No permissions are demanded by this action.
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {            
            // A missing Order throws ArgumentNullException naming the class-qualified property.
            if (Order == null)
                throw new ArgumentNullException("ChangeDeliverySplitBetweenPersons.Order");
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var splitBetweenPersonsValue = SplitBetweenPersons;
            // The builder comes from the created-entities map and the session cache, so a stub for
            // an order made earlier in the same session can still be resolved.
            var orderValue = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(splitBetweenPersonsValue, orderValue, context);
            // The order is registered only after the flag is written, so the cache holds the
            // updated builder.
            context.CachedEntities.AddChangedDeliveryOrder(orderValue);
        }

        static void Apply(bool splitBetweenPersons, IDeliveryOrderBuilder order, SessionContext context)
        {
            // The value goes onto the order's Delivery, which is where the couriers setting is
            // kept.
            order.Delivery.SplitBetweenPersons = splitBetweenPersons;
            return;
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity stub is cast to NewEntityStub and checked with the session number and
            // action index; otherwise the stub is checked as an existing delivery order entity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
            
        }

        /// <summary>
        /// Returns text representation of ChangeDeliverySplitBetweenPersons. Useful for logging.
        /// </summary>
        public override string ToString() => $"{GetType().Name}: SplitBetweenPersons=\"{SplitBetweenPersons}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
    }
}
