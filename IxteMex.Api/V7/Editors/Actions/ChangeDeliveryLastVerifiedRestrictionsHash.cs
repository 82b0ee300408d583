/*
 * Sets the stored hash of last verified delivery restrictions on a delivery order. The order stub
 * is resolved to a builder from the session's created or cached entities. The new hash is assigned
 * directly, and the order is registered as changed. No status or type rules apply, unlike the
 * courier-service action.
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
    /// Меняет/устанавливает "Хеш проверенных условий на доставку" в учетке доставки
    /// </summary>
    [Serializable]
    sealed class ChangeDeliveryLastVerifiedRestrictionsHash : IEditActionBase
    {
        /// <summary>
        /// Возвращает или задает новое значение хеша проверенных условий на доставку.
        /// </summary>
        public string LastVerifiedDeliveryRestrictionsHash { get; set; }

        /// <summary>
        /// Возвращает или задает доставку, у которой нужно изменить хеш проверенных условий на доставку.
        /// </summary>
        public IDeliveryOrderStub Order { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only stubs implementing IEntity contribute an Id to lock; other stubs yield nothing.
            if (Order is IEntity entity)
                yield return entity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        private static void Apply(string lastVerifiedDeliveryRestrictionsHash, IDeliveryOrderBuilder order, SessionContext context)
        {
            // The value is assigned as given, with no format or length check; a null hash replaces
            // any stored one.
            order.Delivery.LastVerifiedDeliveryRestrictionsHash = lastVerifiedDeliveryRestrictionsHash;
        }

        /// <summary>
        /// Only the order is required; a null hash is accepted and written.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
                throw new ArgumentNullException($"{nameof(ChangeDeliveryLastVerifiedRestrictionsHash)}.{nameof(Order)}");
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var lastVerifiedDeliveryRestrictionsHash = LastVerifiedDeliveryRestrictionsHash;
            // Resolves the stub to a builder, looking first among entities created earlier in this
            // session and in the session cache.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

            Apply(lastVerifiedDeliveryRestrictionsHash, order, context);

            // Marks the order as changed so the session persists the new hash.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New stubs are validated against session and action position; others must refer to an
            // existing delivery-order entity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        public override string ToString()
        {
            // A null hash interpolates as an empty string, so it prints as empty quotes rather
            // than null.
            return $"{GetType().Name}: "
                   + $"{nameof(LastVerifiedDeliveryRestrictionsHash)}=\"{LastVerifiedDeliveryRestrictionsHash}\", "
                   + $"{nameof(Order)}=\"{(Order is IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null")}\"";
        }
    }
}
