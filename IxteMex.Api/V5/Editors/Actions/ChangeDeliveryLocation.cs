/*
 * Sets the latitude and longitude of a delivery order as one action of an edit session.
 * PreCheckArguments rejects a missing Order, and CheckEntityStubs checks an order stub that stands
 * for a new entity. GetLockableEntitiesIds yields the order's Id for locking. WriteChanges
 * resolves the stub to an order builder, copies both coordinates onto its delivery and records the
 * order as changed in the session's cached entities.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMex.Api.Extensions;
using IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Editors.Actions
{
    [Serializable]
    internal sealed class ChangeDeliveryLocation : IEditActionBase
    {
        /// <summary>
        /// Both values are written as given, so a null clears that coordinate; context is not used.
        /// </summary>
        private static void Apply(double? latitude, double? longitude, IDeliveryOrderBuilder order, SessionContext context)
        {
            order.Delivery.Latitude = latitude;
            order.Delivery.Longitude = longitude;
        }

        public Double? Latitude { get; set; }

        public Double? Longitude { get; set; }

        public IDeliveryOrderStub Order { get; set; }

        /// <summary>
        /// Yields one Id when Order implements IEntity, and nothing otherwise.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var entity = Order as IEntity;
            if (entity != null)
            {
                yield return entity.Id;
            }
        }

        /// <summary>
        /// The change demands no permissions.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                throw new ArgumentNullException("ChangeDeliveryLocation.Order");
            }
        }

        void IEditActionBase.WriteChanges(
            SessionContext context, 
            IDictionary<int, object> createdEntities, 
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, 
            int i)
        {
            var latitude = Latitude;
            var longitude = Longitude;
            // Resolves Order to a builder, looking in createdEntities and in the session's cached
            // entities.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(latitude, longitude, order, context);
            // Without this step the edited builder would not be listed among the session's changed
            // delivery orders.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Only stubs implementing INewEntityStub are checked; the session number and action
            // index go along to the check.
            var orderStub = Order as INewEntityStub;
            if (orderStub != null)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)orderStub, sessionNumber, actionIndex);
            }
        }
    }
}
