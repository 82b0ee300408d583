/*
 * Sets or clears the coordinates of one delivery in an edit session. The action holds a delivery
 * stub and two nullable coordinates. PreCheckArguments rejects only a missing stub. WriteChanges
 * resolves the stub to a delivery and its order, writes the coordinates and adds the order to the
 * session's changed orders. For an existing delivery, GetLockableEntitiesIds reports the order id;
 * CheckEntityStubs validates a stub for a delivery created earlier in the same session.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMex.Api.V4.Extensions;
using IDelivery = Brarovo.CashServer.Services.Data.IDelivery;

namespace IxteMex.Api.V4.Editors.Actions {

    [Serializable]
    internal sealed class ChangeDeliveryLocation : IEditActionBase {
        /// <summary>
        /// Both values are written as given, so null clears a coordinate, and this action applies
        /// no range check to either value.
        /// </summary>
        private static void Apply(double? latitude, double? longitude, IDelivery delivery,
            IDeliveryOrderBuilder order, SessionContext context) {

            delivery.Latitude = latitude;
            delivery.Longitude = longitude;
        }

        public double? Latitude { get; set; }
        public double? Longitude { get; set; }

        public IDeliveryStub Delivery { get; set; }

        /// <summary>
        /// A stub for an existing delivery yields the id of its order; a stub for a new delivery
        /// yields nothing.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            if (Delivery is ExistingEntityStub) {
                yield return ((ExistingDeliveryStub)Delivery).GetOrderId();
            }
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Delivery == null) {
                throw new ArgumentNullException("ChangeDeliveryLocation.Delivery");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i) {

            var latitude = Latitude;
            var longitude = Longitude;
            // GetDelivery gets the stub together with the entities created earlier in this session
            // and the session cache, so the stub can name a new or an existing delivery.
            var delivery = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
            var order = Delivery.GetOrder(delivery, context.CachedEntities);
            Apply(latitude, longitude, delivery, order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Delivery is NewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Delivery, sessionNumber, actionIndex);
            }
        }
    }
}
