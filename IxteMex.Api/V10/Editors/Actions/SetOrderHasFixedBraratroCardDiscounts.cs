/*
 * Records a true/false fixed-discount flag on an order's card info as one edit action in a
 * session. PreCheckArguments rejects a null Order, and CheckEntityStubs validates the stub as
 * either new or existing. WriteChanges resolves the stub to an order builder, checks the user's
 * access, sets the flag through Apply, then marks the order as changed in the session cache.
 */
namespace IxteMex.Api.V10.Editors.Actions
{
    [System.Serializable]
    internal sealed class SetOrderHasFixedBraratroCardDiscounts : IEditActionBase
    {
        /// <summary>
        /// Overwrites the flag with the given value, so applying the same value twice leaves the
        /// order as it was.
        /// </summary>
        private static void Apply(bool hasFixedBraratroCardDiscounts, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order, SessionContext context)
        {
            order.BraratroCard51Info.HasFixedDiscounts = hasFixedBraratroCardDiscounts;
        }

        public bool HasFixedBraratroCardDiscounts { get; set; }
        public IxteMex.Api.Editors.Stubs.IOrderStub Order { get; set; }

        string IEditActionBase.Description
        {
            get
            {
                return GetType().Name;
            }
        }
        System.Collections.Generic.IEnumerable<System.Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only a stub that is also an entity yields an ID to lock; any other stub yields an
            // empty sequence.
            if (Order is IxteMex.Api.Data.Common.IEntity orderEntity)
                yield return orderEntity.Id;
        }
        System.Collections.Generic.IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No permission is demanded up front; access is checked per order inside WriteChanges
            // instead.
            return System.Array.Empty<Brarovo.Data.Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order is null)
                throw new System.ArgumentNullException("SetOrderHasFixedBraratroCardDiscounts.Order");
        }
        /// <summary>
        /// Unlike the other actions, this one has no CheckArguments step. Only the order access
        /// check runs before the flag is written; no status or card-presence check does.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, System.Collections.Generic.IDictionary<int, object> createdEntities, System.Collections.Generic.IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var hasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
            // Both the created-entities map and the cache are passed, so the stub can resolve from
            // either one.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            Apply(hasFixedBraratroCardDiscounts, order, context);
            // Runs after Apply, so the order is recorded as changed with the new flag already set.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity stub is checked against this session and action index; any other stub
            // is checked as an existing base-order entity.
            if (Order is IxteMex.Api.Editors.Stubs.INewEntityStub newEntityStubOrder)
                EditSessionWriter.CheckNewEntityStub((IxteMex.Api.Editors.Stubs.NewEntityStub)newEntityStubOrder, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
        }

        public override string ToString()
        {
            // An entity order prints its Id, a non-entity stub its own ToString, and a null Order
            // the text null.
            return $"{GetType().Name}: HasFixedBraratroCardDiscounts=\"{HasFixedBraratroCardDiscounts}\", Order=\"{(Order is IxteMex.Api.Data.Common.IEntity orderEntity ? orderEntity.Id.ToString() : Order?.ToString() ?? "null")}\"";
        }
    }
}
