/*
 * Edit action that sets the zone string on one delivery order within an edit session. After the
 * argument and stub checks, WriteChanges resolves the order's builder from the session's created
 * and cached entities, copies Zone onto its delivery unchanged and records the builder as changed.
 * The order's id is the only entity offered for locking, and no permissions are required.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class ChangeDeliveryZone : IEditActionBase
    {
        /// <summary>
        /// Delivery Zone.
        /// </summary>
        public string Zone { get; set; }

        /// <summary>
        /// Delivery.
        /// </summary>
        public IDeliveryOrderStub Order { get; set; }

        #region Implementation of IEditActionBase

        string IEditActionBase.Description { get { return GetType().Name; } }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // A null Order gives an empty sequence rather than an exception; PreCheckArguments is
            // where null is rejected.
            IEntity lockableEntity = Order;
            if (lockableEntity != null)
            {
                yield return lockableEntity.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                // The parameter name is reported as "ChangeDeliveryZone.Order".
                throw new ArgumentNullException($"{nameof(ChangeDeliveryZone)}.{nameof(Order)}");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var zone = Zone;
            IDeliveryOrderBuilder order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(zone, order, context);
            // Called after Apply, so the order recorded as changed already holds the new zone.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New stubs are checked against the session number and action index, others as an
            // existing IDeliveryOrderEntity.
            if (Order is INewEntityStub) EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        #endregion

        private static void Apply(string zone, IDeliveryOrderBuilder order, SessionContext context)
        {
            // Zone is copied as given, including null or empty.
            order.Delivery.Zone = zone;
        }

        public override string ToString()
        {
            // A null Zone prints as Zone=""; Order prints as its Id, else its own text, else
            // "null".
            return GetType().Name + ": Zone=\"" + Zone + "\", Order=\"" + (((Order as IEntity)?.Id.ToString()) ?? ((object)Order ?? "null")) + "\"";
        }
    }
}
