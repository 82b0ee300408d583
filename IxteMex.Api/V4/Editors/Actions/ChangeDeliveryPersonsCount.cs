/*
 * Sets the number of guests on the order behind one delivery. PreCheckArguments requires the
 * delivery stub and keeps the count between 1 and 50. WriteChanges resolves the delivery and its
 * order, writes the count to the order and adds the order to the changed orders.
 * GetLockableEntitiesIds gives the order id of an existing delivery, and CheckEntityStubs
 * validates a stub for a delivery created in the same session.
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
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IxteMex.Api.V4.Extensions;
using JetBrains.Annotations;

namespace IxteMex.Api.V4.Editors.Actions {

    [Serializable]
    internal sealed class ChangeDeliveryPersonsCount : IEditActionBase {
        /// <summary>
        /// The count goes to the order builder's InitialGuestsAmount, not to the delivery, and the
        /// delivery status is not checked.
        /// </summary>
        private static void Apply(int personsCount, IDelivery delivery,
            IDeliveryOrderBuilder order, SessionContext context) {
            order.InitialGuestsAmount = personsCount;
        }

        public int PersonsCount { get; set; }

        public IDeliveryStub Delivery { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            if (Delivery is ExistingEntityStub) {
                yield return ((ExistingDeliveryStub)Delivery).GetOrderId();
            }
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Delivery == null) {
                throw new ArgumentNullException("ChangeDeliveryPersonsCount.Delivery");
            }
            PreCheckArguments(PersonsCount, Delivery);
        }

        /// <summary>
        /// Both bounds are inclusive, so 1 and 50 pass. A count of 0 or below fails the first
        /// check, and 51 fails the second with a message naming 51 and 50. An unset PersonsCount is
        /// 0, so it is rejected.
        /// </summary>
        private void PreCheckArguments(int personsCount, [NotNull] IDeliveryStub delivery) {
            if (personsCount < 1) {
                throw new ConstraintViolationException("Persons count should be positive.");
            }
            if (personsCount > 50) {
                throw new ConstraintViolationException("Persons count {0} is too large, it cannot be greater than {1}.",
                    personsCount, 50);
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i) {

            var personsCount = PersonsCount;
            var delivery = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
            var order = Delivery.GetOrder(delivery, context.CachedEntities);
            Apply(personsCount, delivery, order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Delivery is NewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Delivery, sessionNumber, actionIndex);
            }
        }
    }
}
