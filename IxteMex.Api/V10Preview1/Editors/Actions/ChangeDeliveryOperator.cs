extern alias IxteMexApiV10Preview1;
using System;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Edit action that assigns the operator responsible for a delivery.
    /// </summary>
    [Serializable]
    sealed class ChangeDeliveryOperator : IEditActionBase
    {
        string IEditActionBase.Description => GetType().Name;

        public IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub Order { get; set; }

        public IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser DeliveryOperator { get; set; }

        System.Collections.Generic.IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // The operator is not locked; only an existing order id is yielded.
            if (Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity entity)
                yield return entity.Id;
        }

        System.Collections.Generic.IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Brarovo.Data.Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Both arguments are mandatory here, so an operator cannot be cleared through this
            // action.
            if (Order == null)
                throw new ArgumentNullException($"{nameof(ChangeDeliveryOperator)}.{nameof(Order)}");
            if (DeliveryOperator == null)
                throw new ArgumentNullException($"{nameof(ChangeDeliveryOperator)}.{nameof(DeliveryOperator)}");
        }

        void IEditActionBase.WriteChanges(SessionContext context, System.Collections.Generic.IDictionary<int, object> createdEntities, System.Collections.Generic.IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            // The API user is converted to the service user before the write, after the order has
            // been resolved.
            var deliveryOperator = EditSessionWriter.GetUser(DeliveryOperator);
            Apply(order, deliveryOperator, context);
            // Recording the order as changed follows the write so the new operator is included.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New stubs must come from this session; others must be existing delivery orders.
            if (Order is IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
        }

        public override string ToString()
        {
            return $"{GetType().Name}: {nameof(Order)}=\"{(Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity iOrder ? iOrder.Id.ToString() : Order?.ToString() ?? "null")}\", {nameof(DeliveryOperator)}=\"{(DeliveryOperator is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity iDeliveryOperator ? iDeliveryOperator.Id.ToString() : DeliveryOperator?.ToString() ?? "null")}\"";
        }

        private static void Apply(Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder order, Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context)
        {
            order.Delivery.DeliveryOperator = deliveryOperator;
        }
    }
}
