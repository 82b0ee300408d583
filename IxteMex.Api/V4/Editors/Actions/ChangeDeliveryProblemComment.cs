/*
 * Sets the problem comment text of one delivery. PreCheckArguments requires the delivery stub and
 * passes the comment to EditSessionWriter's string constraint check. WriteChanges resolves the
 * delivery and its order, writes the comment and adds the order to the session's changed orders.
 * GetLockableEntitiesIds yields the order id for an existing delivery, and CheckEntityStubs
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
using IxteMex.Api.V4.Extensions;
using JetBrains.Annotations;

namespace IxteMex.Api.V4.Editors.Actions {

    [Serializable]
    internal sealed class ChangeDeliveryProblemComment : IEditActionBase {
        /// <summary>
        /// The comment is written as it stood at the pre-check, and this action checks no delivery
        /// status, so the comment can change in any status.
        /// </summary>
        private static void Apply(string comment, IDelivery delivery,
            IDeliveryOrderBuilder order, SessionContext context) {
            delivery.ProblemComment = comment;
        }

        public string Comment { get; set; }

        public IDeliveryStub Delivery { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            if (Delivery is ExistingEntityStub) {
                yield return ((ExistingDeliveryStub)Delivery).GetOrderId();
            }
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Delivery == null) {
                throw new ArgumentNullException("ChangeDeliveryProblemComment.Delivery");
            }
            PreCheckArguments(Comment, Delivery);
        }

        /// <summary>
        /// The comment rules are applied by PrecheckStringPropertyConstraints, which gets the name
        /// used in its messages and the values false and 1000.
        /// </summary>
        private void PreCheckArguments([Primitive, NotNull] string comment, [NotNull] IDeliveryStub delivery) {
            EditSessionWriter.PrecheckStringPropertyConstraints(comment, "comment", false,
                1000);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i) {

            var comment = Comment;
            var delivery = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
            var order = Delivery.GetOrder(delivery, context.CachedEntities);
            Apply(comment, delivery, order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Delivery is NewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Delivery, sessionNumber, actionIndex);
            }
        }
    }
}
