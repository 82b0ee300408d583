/*
 * Sets whether one delivery is split between persons. PreCheckArguments requires only the delivery
 * stub. WriteChanges resolves the delivery and its order, writes the flag and adds the order to
 * the session's changed orders. GetLockableEntitiesIds yields the order id for an existing
 * delivery, and CheckEntityStubs validates a stub for a delivery created in the same session.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using IxteMex.Api.Extensions;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMex.Api.V4.Extensions;

namespace IxteMex.Api.V4.Editors.Actions {

    [Serializable]
    internal sealed class ChangeDeliverySplitBetweenPersons : IEditActionBase {
        /// <summary>
        /// The flag goes to the delivery itself with no status check. An unset SplitBetweenPersons
        /// is false, so such an action turns splitting off.
        /// </summary>
        private static void Apply(bool splitBetweenPersons, IDelivery delivery,
            IDeliveryOrderBuilder order, SessionContext context) {
            delivery.SplitBetweenPersons = splitBetweenPersons;
        }

        public bool SplitBetweenPersons { get; set; }

        public IDeliveryStub Delivery { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            if (Delivery is ExistingEntityStub) {
                yield return ((ExistingDeliveryStub)Delivery).GetOrderId();
            }
        }

        /// <summary>
        /// No check on the flag is needed beyond the stub, since a bool has no invalid value.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Delivery == null) {
                throw new ArgumentNullException("ChangeDeliverySplitBetweenPersons.Delivery");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i) {

            // The flag is copied to a local before the delivery is resolved, and only that local
            // is passed to Apply.
            var splitBetweenPersons = SplitBetweenPersons;
            var delivery = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
            var order = Delivery.GetOrder(delivery, context.CachedEntities);
            Apply(splitBetweenPersons, delivery, order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Delivery is NewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Delivery, sessionNumber, actionIndex);
            }
        }
    }
}
