/*
 * Sets the latitude and longitude of a delivery order's destination. Both values are nullable and
 * are written together onto the resolved order builder. The order is then registered as changed.
 * Only the presence of the order is validated beforehand.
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
    /// Меняет/устанавливает "Координаты места доставки" в учетке доставки
    /// </summary>
    [Serializable]
    sealed class ChangeDeliveryLocation : IEditActionBase
    {
        /// <summary>
        /// Возвращает или задает Широту.
        /// </summary>
        public double? Latitude { get; set; }

        /// <summary>
        /// Возвращает или задает Долготу.
        /// </summary>
        public double? Longitude { get; set; }

        /// <summary>
        /// Возвращает или задает доставку, у которой нужно изменить координаты места доставки.
        /// </summary>
        public IDeliveryOrderStub Order { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Yields the order Id for locking only when the stub is an IEntity.
            if (Order is IEntity entity)
                yield return entity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        private static void Apply(double? latitude, double? longitude, IDeliveryOrderBuilder order, SessionContext context)
        {
            // Both coordinates are overwritten together with no range check. For example, Latitude
            // 55.75 with Longitude null stores 55.75 and clears the longitude.
            order.Delivery.Latitude = latitude;
            order.Delivery.Longitude = longitude;
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Coordinates are not required, so an action with both left null clears the stored
            // location.
            if (Order == null)
                throw new ArgumentNullException($"{nameof(ChangeDeliveryLocation)}.{nameof(Order)}");
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var latitude = Latitude;
            var longitude = Longitude;
            // Lookup covers orders created earlier in the same session as well as cached existing
            // ones.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

            Apply(latitude, longitude, order, context);

            // Registering after Apply means a failed lookup leaves nothing marked as changed.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new stub is checked against the session and action index; otherwise it must name
            // an existing delivery order.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        public override string ToString()
        {
            // Null coordinates print as empty quotes because null interpolates as an empty string.
            return $"{GetType().Name}: "
                   + $"{nameof(Latitude)}=\"{Latitude}\", "
                   + $"{nameof(Longitude)}=\"{Longitude}\", "
                   + $"{nameof(Order)}=\"{(Order is IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null")}\"";
        }
    }
}
