/*
 * Sets or clears the predicted delivery time of one delivery. PreCheckArguments rejects a missing
 * delivery stub and, for a given time, checks that it is SQL compatible. The status rule depends
 * on the live delivery, so it waits until Apply inside WriteChanges. WriteChanges resolves the
 * delivery and its order, applies the time and adds the order to the session's changed orders.
 * GetLockableEntitiesIds reports the order id of an existing delivery, and CheckEntityStubs
 * validates a stub for a delivery created earlier in the same session.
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
using Brarovo.Framework.Common;
using JetBrains.Annotations;

namespace IxteMex.Api.V4.Editors.Actions {

    [Serializable]
    internal sealed class ChangeDeliveryPredictedDeliveryTime : IEditActionBase {
        private static void Apply(DateTime? predictedDeliveryTime, IDelivery delivery,
            IDeliveryOrderBuilder order, SessionContext context) {
            // Allowed only in the Unconfirmed, New or Waiting statuses. The
            // check runs before the value is written.
            EditSessionWriter.CheckDeliveryInSelectedStatuses(delivery,
                d => d.PredictedDeliveryTime, DeliveryStatus.Unconfirmed, DeliveryStatus.New, DeliveryStatus.Waiting);
            delivery.PredictedDeliveryTime = predictedDeliveryTime;
        }

        public DateTime? PredictedDeliveryTime { get; set; }

        public IDeliveryStub Delivery { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            if (Delivery is ExistingEntityStub) {
                yield return ((ExistingDeliveryStub)Delivery).GetOrderId();
            }
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Delivery == null) {
                throw new ArgumentNullException("ChangeDeliveryPredictedDeliveryTime.Delivery");
            }
            PreCheckArguments(PredictedDeliveryTime, Delivery);
        }

        /// <summary>
        /// Null skips the SQL compatibility check and, once written, clears the predicted delivery
        /// time. Only a given value is checked.
        /// </summary>
        private void PreCheckArguments([Primitive] DateTime? predictedDeliveryTime, [NotNull] IDeliveryStub delivery) {
            if (predictedDeliveryTime != null) {
                EditSessionWriter.CheckDateTimeIsSqlCompatible(predictedDeliveryTime.Value,
                    ExpressionHelper.GetPropertyName(() => predictedDeliveryTime));
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i) {

            // Copying the property into a local means Apply gets the same value that was
            // pre-checked.
            var predictedDeliveryTime = PredictedDeliveryTime;
            var delivery = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
            var order = Delivery.GetOrder(delivery, context.CachedEntities);
            // A failed status check inside Apply throws out of WriteChanges before
            // AddChangedOrder, so the order is left off the changed orders.
            Apply(predictedDeliveryTime, delivery, order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Delivery is NewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Delivery, sessionNumber, actionIndex);
            }
        }
    }
}
