extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Edit action that sets the moved-to and moved-from references of a delivery. Unlike the other
    /// delivery edits, a null argument here means "keep the current value", so this action can set
    /// a reference but never clear it.
    /// </summary>
    [Serializable]
    sealed class ChangeDeliveryMoveIds : IEditActionBase
    {
        string IEditActionBase.Description => GetType().Name;

        public Guid? MovedToDeliveryId { get; set; }

        public Guid? MovedToTerminalGroupId { get; set; }

        public Guid? MovedFromDeliveryId { get; set; }

        public Guid? MovedFromTerminalGroupId { get; set; }

        public IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub Order { get; set; }

        System.Collections.Generic.IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // A new-entity stub has no id yet and contributes no lock.
            if (Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity entity)
                yield return entity.Id;
        }

        System.Collections.Generic.IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Brarovo.Data.Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // All four ids may be null; only the order is checked.
            if (Order == null)
                throw new ArgumentNullException($"{nameof(ChangeDeliveryMoveIds)}.{nameof(Order)}");
        }

        void IEditActionBase.WriteChanges(SessionContext context, System.Collections.Generic.IDictionary<int, object> createdEntities, System.Collections.Generic.IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var movedToDeliveryId = MovedToDeliveryId;
            var movedToTerminalGroupId = MovedToTerminalGroupId;
            var movedFromDeliveryId = MovedFromDeliveryId;
            var movedFromTerminalGroupId = MovedFromTerminalGroupId;
            // The order is resolved after the arguments are copied, and each id is then applied
            // independently.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(movedToDeliveryId, movedToTerminalGroupId, movedFromDeliveryId, movedFromTerminalGroupId, order, context);
            // The order is recorded as changed even when all four ids are null and nothing was
            // written.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
        }

        public override string ToString()
        {
            return $"{GetType().Name}: {nameof(MovedToDeliveryId)}=\"{MovedToDeliveryId}\", {nameof(MovedToTerminalGroupId)}=\"{MovedToTerminalGroupId}\", {nameof(MovedFromDeliveryId)}=\"{MovedFromDeliveryId}\", {nameof(MovedFromTerminalGroupId)}=\"{MovedFromTerminalGroupId}\", {nameof(Order)}=\"{(Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null")}\"";
        }

        private static void Apply(Guid? movedToDeliveryId, Guid? movedToTerminalGroupId, Guid? movedFromDeliveryId, Guid? movedFromTerminalGroupId, Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder order, SessionContext context)
        {
            // Each field is written only when a value is supplied, so passing only
            // MovedToDeliveryId leaves the other three untouched.
            if (movedToDeliveryId.HasValue)
                order.Delivery.MovedToDeliveryId = movedToDeliveryId;
            if (movedToTerminalGroupId.HasValue)
                order.Delivery.MovedToTerminalGroupId = movedToTerminalGroupId;
            if (movedFromDeliveryId.HasValue)
                order.Delivery.MovedFromDeliveryId = movedFromDeliveryId;
            if (movedFromTerminalGroupId.HasValue)
                order.Delivery.MovedFromTerminalGroupId = movedFromTerminalGroupId;
        }
    }
}
