/*
 * Assigns an operator to one delivery and refuses to replace one that is already set.
 * PreCheckArguments rejects a missing delivery stub or a missing operator. WriteChanges resolves
 * the delivery, its order and the cash-server user, checks the current delivery, assigns the
 * operator and adds the order to the session's changed orders. GetLockableEntitiesIds yields the
 * order id for an existing delivery, and CheckEntityStubs validates a stub for a delivery created
 * earlier in the session.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using IxteMex.Api.Extensions;
using IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IxteMex.Api.V4.Extensions;
using JetBrains.Annotations;
using IUser = IxteMexApiV4::IxteMex.Api.V4.Data.Security.IUser;

namespace IxteMex.Api.V4.Editors.Actions {

    [Serializable]
    internal sealed class ChangeDeliveryOperator : IEditActionBase {
        private static void Apply(IDelivery delivery, Brarovo.CashServer.Services.Data.IUser deliveryOperator,
            IDeliveryOrderBuilder order, SessionContext context) {
            delivery.DeliveryOperator = deliveryOperator;
        }

        public IDeliveryStub Delivery { get; set; }

        public IUser DeliveryOperator { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            if (Delivery is ExistingEntityStub) {
                yield return ((ExistingDeliveryStub)Delivery).GetOrderId();
            }
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Delivery == null) {
                throw new ArgumentNullException("ChangeDeliveryOperator.Delivery");
            }
            if (DeliveryOperator == null) {
                throw new ArgumentNullException("ChangeDeliveryOperator.DeliveryOperator");
            }
        }

        /// <summary>
        /// This check runs on the resolved delivery rather than the stub, because only the current
        /// delivery state shows whether an operator is already set. Any existing operator causes a
        /// refusal, even the same user, through an EntityUsingException that carries the delivery
        /// id.
        /// </summary>
        private void CheckArguments([Primitive, NotNull] IDelivery delivery,
            [NotNull] Brarovo.CashServer.Services.Data.IUser deliveryOperator, IDeliveryOrderBuilder order, SessionContext context) {
            if (delivery.DeliveryOperator != null) {
                throw new EntityUsingException(delivery.Id, "Can change operator only if it was not set.");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i) {

            var delivery = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
            var deliveryOperator =EditSessionWriter.GetUser(DeliveryOperator);

            var order = Delivery.GetOrder(delivery, context.CachedEntities);
            // CheckArguments runs before Apply, so a refused change throws before the delivery is
            // touched and before the order is added to the changed orders.
            CheckArguments(delivery, deliveryOperator, order, context);
            Apply(delivery, deliveryOperator, order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Delivery is NewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Delivery, sessionNumber, actionIndex);
            }
        }
    }
}
