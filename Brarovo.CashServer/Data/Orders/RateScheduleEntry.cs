/*
 * Represents a tariff-schedule entry inside an order: a ChildOrderEntry that adds a rate, an
 * optional start time and the elapsed time. All pricing, tax, marking and code data goes unchanged
 * to the base constructor. The three schedule fields are assigned afterwards, and then
 * CheckInvariants verifies that any rate given is backed by a service product.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;


namespace Brarovo.CashServer.Data.Orders {
    /// <summary>
    /// Элемент заказа - расписание тарифа.
    /// </summary>
    [CashServerDataClass]
    public sealed class RateScheduleEntry : ChildOrderEntry, IRateScheduleEntry {
        /// <summary>
        /// May be null. When it is set, CheckInvariants requires its RateService to be a service.
        /// </summary>
        private readonly Rate rate;
        private readonly DateTime? startTime;
        private readonly TimeSpan elapsedTime;

        /// <summary>
        /// Used only for deserialization. It bypasses CheckInvariants, so a rate read this way is
        /// not re-checked.
        /// </summary>
        private RateScheduleEntry() {
        }

        public RateScheduleEntry(
            Guid id, 
            decimal amount, 
            IProduct dish,
            string dishCustomName,
            decimal? fixedPrice,
            decimal? confirmedResultSum,
            decimal? predefinedPrice,
            VatData fixedVat,
            bool? fixedIncludeNdsInDishPrice,
            decimal? fixedVatSum,
            decimal? fixedAllTaxesSum,
            IOrderEntryLocalTax fixedLocalTaxes,
            Guid itemSaleEventId,
            IProductCategory category,
            Guid? priceListDocumentId,
            Guid releasedProductId,
            ICommodityMarkInfo commodityMark,
            IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes,
            Rate rate, 
            DateTime? startTime, 
            TimeSpan elapsedTime
        ) : base(
            id, 
            amount, 
            dish, 
            dishCustomName, 
            fixedPrice,
            confirmedResultSum,
            predefinedPrice,
            fixedVat,
            fixedIncludeNdsInDishPrice,
            fixedVatSum,
            fixedAllTaxesSum,
            fixedLocalTaxes,
            itemSaleEventId,
            category,
            priceListDocumentId,
            releasedProductId,
            commodityMark,
            codes
        ) {
            this.rate = rate;
            this.startTime = startTime;
            this.elapsedTime = elapsedTime;
            // Runs after the three assignments because it reads the Rate property.
            CheckInvariants();
        }

        private void CheckInvariants() {
            // The null check short-circuits, so a missing rate is allowed. A rate whose service
            // reports IsService false throws ArgumentException.
            if (this.Rate != null && !this.Rate.RateService.IsService) {
                throw new ArgumentException("rate service must be service", nameof(this.Rate));
            }
        }

        public Rate Rate => rate;

        public DateTime? StartTime => startTime;

        public TimeSpan ElapsedTime => elapsedTime;
    }
}
