extern alias IxteMexApiV10Preview1;
using System;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Edit action that sets the map coordinates of a delivery. Both values are written together,
    /// so null clears that coordinate, and no range check is made on either one.
    /// </summary>
    [Serializable]
    sealed class ChangeDeliveryLocation : IEditActionBase
    {
        string IEditActionBase.Description => GetType().Name;

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub Order { get; set; }

        System.Collections.Generic.IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // A stub for an order created in this session has no id yet and is not locked.
            if (Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity entity)
                yield return entity.Id;
        }

        System.Collections.Generic.IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Brarovo.Data.Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Latitude and longitude may both be null; only the order is mandatory.
            if (Order == null)
                throw new ArgumentNullException($"{nameof(ChangeDeliveryLocation)}.{nameof(Order)}");
        }

        void IEditActionBase.WriteChanges(SessionContext context, System.Collections.Generic.IDictionary<int, object> createdEntities, System.Collections.Generic.IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var latitude = Latitude;
            var longitude = Longitude;
            // Resolving the order also validates the stub against entities created earlier in the
            // session.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(latitude, longitude, order, context);
            // Recording the order after the write lets it be saved with the new coordinates.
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
            // Nullable doubles with no value print as empty text inside the quotes, not as "null".
            return $"{GetType().Name}: {nameof(Latitude)}=\"{Latitude}\", {nameof(Longitude)}=\"{Longitude}\", {nameof(Order)}=\"{(Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null")}\"";
        }

        private static void Apply(double? latitude, double? longitude, Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder order, SessionContext context)
        {
            order.Delivery.Latitude = latitude;
            order.Delivery.Longitude = longitude;
        }
    }
}
