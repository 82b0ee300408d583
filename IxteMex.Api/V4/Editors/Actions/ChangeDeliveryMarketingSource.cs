/*
 * Sets or clears the marketing source of one delivery. PreCheckArguments requires only the
 * delivery stub, so a missing marketing source is accepted. WriteChanges resolves the delivery and
 * its order, converts the API marketing source into the cash-server type, assigns it and adds the
 * order to the session's changed orders. GetLockableEntitiesIds names the order of an existing
 * delivery, and CheckEntityStubs validates a stub for a delivery created in the same session.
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
using IMarketingSource = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IMarketingSource;
using IDelivery = Brarovo.CashServer.Services.Data.IDelivery;

namespace IxteMex.Api.V4.Editors.Actions {

    [Serializable]
    internal sealed class ChangeDeliveryMarketingSource : IEditActionBase {
        /// <summary>
        /// The parameter is the cash-server marketing source, not the API type held by the
        /// MarketingSource property, and null removes the source from the delivery.
        /// </summary>
        private static void Apply(IDelivery delivery, Brarovo.CashServer.Services.Data.IMarketingSource marketingSource,
            IDeliveryOrderBuilder order, SessionContext context) {
            delivery.MarketingSource = marketingSource;
        }

        public IDeliveryStub Delivery { get; set; }

        public IMarketingSource MarketingSource { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            if (Delivery is ExistingEntityStub) {
                yield return ((ExistingDeliveryStub)Delivery).GetOrderId();
            }
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Delivery == null) {
                throw new ArgumentNullException("ChangeDeliveryMarketingSource.Delivery");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i) {

            var delivery = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
            // A null MarketingSource skips the conversion and passes null on, which clears the
            // delivery's marketing source.
            var marketingSource = MarketingSource == null ? null : EditSessionWriter.GetMarketingSource(MarketingSource);

            var order = Delivery.GetOrder(delivery, context.CachedEntities);
            Apply(delivery, marketingSource, order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Delivery is NewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Delivery, sessionNumber, actionIndex);
            }
        }
    }
}
