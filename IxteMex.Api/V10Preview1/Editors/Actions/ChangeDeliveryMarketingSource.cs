extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Edit action that assigns or clears the marketing source of a delivery.
    /// </summary>
    [Serializable]
    sealed class ChangeDeliveryMarketingSource : IEditActionBase
    {
        string IEditActionBase.Description => GetType().Name;

        public IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub Order { get; set; }

        public IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IMarketingSource MarketingSource { get; set; }

        System.Collections.Generic.IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only the order is locked; the marketing source is looked up but never locked.
            if (Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity entity)
                yield return entity.Id;
        }

        System.Collections.Generic.IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Brarovo.Data.Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // MarketingSource is optional; null removes the current source from the delivery.
            if (Order == null)
                throw new ArgumentNullException($"{nameof(ChangeDeliveryMarketingSource)}.{nameof(Order)}");
        }

        void IEditActionBase.WriteChanges(SessionContext context, System.Collections.Generic.IDictionary<int, object> createdEntities, System.Collections.Generic.IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            // The lookup is skipped for null, so clearing the source never reaches
            // GetMarketingSource.
            var marketingSource = MarketingSource == null ? null : EditSessionWriter.GetMarketingSource(MarketingSource);
            Apply(order, marketingSource, context);
            // The change is recorded only after the new source has been applied.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New stubs are checked against session and action numbers, existing ones against the
            // delivery order entity type.
            if (Order is IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
        }

        public override string ToString()
        {
            // Each reference is logged by entity id where it has one, otherwise by its own text,
            // or "null".
            return $"{GetType().Name}: {nameof(Order)}=\"{(Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity iOrder ? iOrder.Id.ToString() : Order?.ToString() ?? "null")}\", {nameof(MarketingSource)}=\"{(MarketingSource is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity iMarketingSource ? iMarketingSource.Id.ToString() : MarketingSource?.ToString() ?? "null")}\"";
        }

        private static void Apply(Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder order, Brarovo.CashServer.Services.Data.IMarketingSource marketingSource, SessionContext context)
        {
            order.Delivery.MarketingSource = marketingSource;
        }
    }
}
