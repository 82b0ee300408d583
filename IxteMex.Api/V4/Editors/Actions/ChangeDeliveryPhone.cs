/*
 * Replaces the phone number of one delivery. PreCheckArguments rejects a missing phone, then a
 * missing delivery stub, and then passes the phone to EditSessionWriter.PrecheckPhone.
 * WriteChanges resolves the delivery and its order, checks the delivery status, writes the phone
 * and adds the order to the changed orders. GetLockableEntitiesIds yields the order id for an
 * existing delivery, and CheckEntityStubs validates a stub for a delivery created in the same
 * session.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using IxteMex.Api.Extensions;
using IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMex.Api.V4.Extensions;
using JetBrains.Annotations;
using IDelivery = Brarovo.CashServer.Services.Data.IDelivery;

namespace IxteMex.Api.V4.Editors.Actions {

    [Serializable]
    internal sealed class ChangeDeliveryPhone : IEditActionBase {
        private static void Apply(string phone, IDelivery delivery,
            IDeliveryOrderBuilder order, SessionContext context) {

            // The status check on the live delivery runs first, so if it throws, the phone stays
            // as it was and WriteChanges stops before the order is registered.
            EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(delivery, d => d.Phone);
            delivery.Phone = phone;
        }

        public string Phone { get; set; }

        public IDeliveryStub Delivery { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            if (Delivery is ExistingEntityStub) {
                yield return ((ExistingDeliveryStub)Delivery).GetOrderId();
            }
        }

        /// <summary>
        /// Phone is checked before Delivery, so a request missing both reports the phone. A null
        /// phone is always rejected, so this action cannot clear the phone.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Phone == null) {
                throw new ArgumentNullException("ChangeDeliveryPhone.Phone");
            }
            if (Delivery == null) {
                throw new ArgumentNullException("ChangeDeliveryPhone.Delivery");
            }

            PreCheckArguments(Phone, Delivery);
        }

        private void PreCheckArguments([Primitive, NotEmpty] string phone, [NotNull] IDeliveryStub delivery) {
            EditSessionWriter.PrecheckPhone(phone);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i) {

            var phone = Phone;
            var delivery = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
            var order = Delivery.GetOrder(delivery, context.CachedEntities);
            Apply(phone, delivery, order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Delivery is NewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Delivery, sessionNumber, actionIndex);
            }
        }
    }
}
