/*
 * Sets or clears the problem flag of one delivery. PreCheckArguments requires only the delivery
 * stub. WriteChanges resolves the delivery and its order, writes the flag and adds the order to
 * the session's changed orders. GetLockableEntitiesIds names the order of an existing delivery,
 * and CheckEntityStubs validates a stub for a delivery created earlier in the same session.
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
    internal sealed class ChangeDeliveryProblemStatus : IEditActionBase {
        /// <summary>
        /// Only the flag is written, and the problem comment stays as it was. An unset HasProblem
        /// is false, so such an action clears the flag.
        /// </summary>
        private static void Apply(bool hasProblem, IDelivery delivery,
            IDeliveryOrderBuilder order, SessionContext context) {
            delivery.HasProblem = hasProblem;
        }

        public bool HasProblem { get; set; }

        public IDeliveryStub Delivery { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            if (Delivery is ExistingEntityStub) {
                yield return ((ExistingDeliveryStub)Delivery).GetOrderId();
            }
        }

        /// <summary>
        /// Only the stub needs checking, since a bool has no invalid value.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Delivery == null) {
                throw new ArgumentNullException("ChangeDeliveryProblemStatus.Delivery");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i) {

            var hasProblem = HasProblem;
            var delivery = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
            var order = Delivery.GetOrder(delivery, context.CachedEntities);
            Apply(hasProblem, delivery, order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Delivery is NewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Delivery, sessionNumber, actionIndex);
            }
        }
    }
}
