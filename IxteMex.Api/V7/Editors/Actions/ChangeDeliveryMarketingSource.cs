/*
 * Sets or clears the marketing source on a delivery order. WriteChanges resolves the order stub to
 * a builder and converts the API marketing source into the service-side marketing source. Apply
 * assigns it, and the order is then registered as changed. A null marketing source is passed
 * through as null, which removes the stored value.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary>
    /// Меняет/устанавливает "Источник маркетинга" в учетке доставки
    /// </summary>
    [Serializable]
    sealed class ChangeDeliveryMarketingSource : IEditActionBase
    {
        /// <summary>
        /// Возвращает или задает доставку, у которой необходимо изменить источник маркетинга.
        /// </summary>
        public IDeliveryOrderStub Order { get; set; }

        /// <summary>
        /// Возвращает или задает новое значение источника маркетинга. Если установить этот параметр в null, существующее значение исчезнет.
        /// </summary>
        public IMarketingSource MarketingSource { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an order stub implementing IEntity yields an Id to lock; the marketing source
            // is never locked.
            if (Order is IEntity entity)
                yield return entity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        /// <summary>
        /// The parameter is the service-side marketing source type, already converted from the API
        /// type by the caller.
        /// </summary>
        private static void Apply(IDeliveryOrderBuilder order, Brarovo.CashServer.Services.Data.IMarketingSource marketingSource, SessionContext context)
        {
            order.Delivery.MarketingSource = marketingSource;
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Only the order is required; MarketingSource may be null to clear the value.
            if (Order == null)
                throw new ArgumentNullException($"{nameof(ChangeDeliveryMarketingSource)}.{nameof(Order)}");
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            // Conversion is skipped for null, so GetMarketingSource only ever receives a non-null
            // source.
            var marketingSource = MarketingSource == null ? null : EditSessionWriter.GetMarketingSource(MarketingSource);

            Apply(order, marketingSource, context);

            // Registers the order so the session persists the new or cleared source.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new stub is validated against session number and action index; anything else is
            // checked as an existing delivery-order entity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        public override string ToString()
        {
            // The second pattern variable is named entity1 because entity is already declared in
            // the same expression; each value prints as its Id, its ToString, or null.
            return $"{GetType().Name}: "
                   + $"{nameof(Order)}=\"{(Order is IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null")}\", "
                   + $"{nameof(MarketingSource)}=\"{(MarketingSource is IEntity entity1 ? entity1.Id.ToString() : MarketingSource?.ToString() ?? "null")}\"";
        }
    }
}
