/*
 * Records on a delivery order the Id of the delivery its order was moved to. The order stub is
 * resolved to a builder from the session's created or cached entities. The given Id is assigned to
 * MovedToDeliveryId, and the order is registered as changed. Only the order's presence is checked
 * first.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary>
    /// Меняет/устанавливает "Id доставки, в которую перенесен заказ" в учетке доставки
    /// </summary>
    [Serializable]
    sealed class ChangeDeliveryMovedId : IEditActionBase
    {
        /// <summary>
        /// Возвращает или задает Id доставки, в которую перенесен заказ.
        /// </summary>
        public Guid MovedDeliveryId { get; set; }

        /// <summary>
        /// Возвращает или задает доставку, у которой нужно изменить Id доставки, в которую перенесен заказ.
        /// </summary>
        public IDeliveryOrderStub Order { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Locks only the order being edited, and only when its stub carries an Id; the target
            // delivery named by MovedDeliveryId is not locked.
            if (Order is IEntity entity)
                yield return entity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        private static void Apply(Guid movedDeliveryId, IDeliveryOrderBuilder order, SessionContext context)
        {
            // The Id is stored as given; this code does not look up or validate the target
            // delivery.
            order.Delivery.MovedToDeliveryId = movedDeliveryId;
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // MovedDeliveryId is a non-nullable Guid, so there is no null to check; only the order
            // is validated.
            if (Order == null)
                throw new ArgumentNullException($"{nameof(ChangeDeliveryMovedId)}.{nameof(Order)}");
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var movedDeliveryId = MovedDeliveryId;
            // Resolves the stub from entities created earlier in the session or from the session
            // cache.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

            Apply(movedDeliveryId, order, context);

            // Marks the order as changed only after the Id has been assigned.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New stubs are checked against session and action index; existing ones must be
            // delivery-order entities.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        public override string ToString()
        {
            // The target Id is printed directly, while the order prints as its Id, its ToString,
            // or null.
            return $"{GetType().Name}: "
                   + $"{nameof(MovedDeliveryId)}=\"{MovedDeliveryId}\", "
                   + $"{nameof(Order)}=\"{(Order is IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null")}\"";
        }
    }
}
