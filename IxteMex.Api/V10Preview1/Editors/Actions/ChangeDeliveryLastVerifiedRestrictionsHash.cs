extern alias IxteMexApiV10Preview1;
using System;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Edit action that overwrites the delivery's last verified restrictions hash. A null hash is
    /// written as is, so it clears the stored value rather than leaving it unchanged.
    /// </summary>
    [Serializable]
    sealed class ChangeDeliveryLastVerifiedRestrictionsHash : IEditActionBase
    {

        string IEditActionBase.Description => GetType().Name;

        public string LastVerifiedDeliveryRestrictionsHash { get; set; }

        public IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub Order { get; set; }

        System.Collections.Generic.IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an existing entity has an id to lock; a new-entity stub yields nothing, so no
            // lock is requested for an order created in the same session.
            if (Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity entity)
                yield return entity.Id;
        }

        System.Collections.Generic.IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No permission is demanded beyond what the session itself requires.
            return Array.Empty<Brarovo.Data.Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Only the order is required; the hash may be null.
            if (Order == null)
                throw new ArgumentNullException($"{nameof(ChangeDeliveryLastVerifiedRestrictionsHash)}.{nameof(Order)}");
        }

        void IEditActionBase.WriteChanges(SessionContext context, System.Collections.Generic.IDictionary<int, object> createdEntities, System.Collections.Generic.IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var lastVerifiedDeliveryRestrictionsHash = LastVerifiedDeliveryRestrictionsHash;
            // The order is resolved before writing, whether it was created earlier in this session
            // or already exists in the cache.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(lastVerifiedDeliveryRestrictionsHash, order, context);
            // The order is recorded as changed only after the write has been applied.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity stub must belong to this session and an earlier action; any other stub
            // must refer to an existing delivery order entity.
            if (Order is IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
        }

        public override string ToString()
        {
            return $"{GetType().Name}: {nameof(LastVerifiedDeliveryRestrictionsHash)}=\"{LastVerifiedDeliveryRestrictionsHash}\", {nameof(Order)}=\"{(Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null")}\"";
        }

        private static void Apply(string lastVerifiedDeliveryRestrictionsHash, Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder order, SessionContext context)
        {
            order.Delivery.LastVerifiedDeliveryRestrictionsHash = lastVerifiedDeliveryRestrictionsHash;
        }
    }
}
