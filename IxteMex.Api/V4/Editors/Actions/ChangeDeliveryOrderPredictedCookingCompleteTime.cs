/*
 * Sets or clears the predicted cooking completion time of one delivery. PreCheckArguments rejects
 * a missing delivery stub and, when a time is given, checks that it is SQL compatible. The status
 * rule needs the live delivery, so it is checked in Apply, which WriteChanges calls. WriteChanges
 * resolves the delivery and its order, applies the value and adds the order to the changed orders.
 * For an existing delivery the order id is reported for locking, and CheckEntityStubs validates a
 * stub for a delivery created in the same session.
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
    internal sealed class ChangeDeliveryOrderPredictedCookingCompleteTime : IEditActionBase {
        private static void Apply(DateTime? predictedCookingCompleteTime, IDelivery delivery,
            IDeliveryOrderBuilder order, SessionContext context) {
            // The change is allowed only while the delivery is Unconfirmed, New or
            // Waiting. The status check runs before the assignment, so any other status
            // leaves the value untouched.
            EditSessionWriter.CheckDeliveryInSelectedStatuses(delivery,
                d => d.PredictedCookingCompleteTime, DeliveryStatus.Unconfirmed, DeliveryStatus.New, DeliveryStatus.Waiting);
            delivery.PredictedCookingCompleteTime = predictedCookingCompleteTime;
        }

        public DateTime? PredictedCookingCompleteTime { get; set; }

        public IDeliveryStub Delivery { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            if (Delivery is ExistingEntityStub) {
                yield return ((ExistingDeliveryStub)Delivery).GetOrderId();
            }
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Delivery == null) {
                throw new ArgumentNullException("ChangeDeliveryOrderPredictedCookingCompleteTime.Delivery");
            }
            PreCheckArguments(PredictedCookingCompleteTime, Delivery);
        }

        /// <summary>
        /// A null time skips the SQL check, so clearing the value passes here, but the status rule
        /// in Apply still applies when the change is written.
        /// </summary>
        private void PreCheckArguments([Primitive] DateTime? predictedCookingCompleteTime, [NotNull] IDeliveryStub delivery) {
            if (predictedCookingCompleteTime != null) {
                EditSessionWriter.CheckDateTimeIsSqlCompatible(predictedCookingCompleteTime.Value,
                    ExpressionHelper.GetPropertyName(() => predictedCookingCompleteTime));
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i) {

            // The property is copied to a local, and only that local is handed to Apply.
            var predictedCookingCompleteTime = PredictedCookingCompleteTime;
            var delivery = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
            var order = Delivery.GetOrder(delivery, context.CachedEntities);
            // If the status check inside Apply throws, AddChangedOrder is never reached, and the
            // order is not registered as changed.
            Apply(predictedCookingCompleteTime, delivery, order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Delivery is NewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Delivery, sessionNumber, actionIndex);
            }
        }
    }
}
