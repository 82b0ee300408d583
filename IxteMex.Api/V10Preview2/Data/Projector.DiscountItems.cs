/*
 * Converts cash-server service entities for local taxes, discounts and applied discounts into
 * order data objects of the version 10 API, as part of the partial Projector class. The
 * applied-discount conversion builds its Discount through the discount conversion. That conversion
 * in turn projects the discount type and payment item through other CreateFrom overloads, passing
 * the same order down. Each conversion here returns null for a null source.
 */
extern alias IxteMexApiV10;
using System;
using System.Linq;

using log4net;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Concurrent;
using IxteMex.Api.V10Preview2.Data.Orders;
using IxteMex.Api.V10Preview2.Extensions;

using LocalTaxInfo = IxteMex.Api.V10Preview2.Data.Orders.LocalTaxInfo;
using DiscountItem = IxteMex.Api.V10Preview2.Data.Orders.DiscountItem;

namespace IxteMex.Api.V10Preview2.Data {
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Internal class that provides method for Api entities creation from services entities
    /// </summary>
    sealed internal partial class Projector {
        #region Для Orders

        /// <summary>
        /// A missing source sum becomes zero in Sum, while a missing VatSum stays null, so callers
        /// see a tax sum even when none was computed.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Orders.ILocalTaxInfo CreateFrom(Brarovo.CashServer.Services.Data.ILocalTaxInfo source) {
            if (source == null)
                return null;
            return new LocalTaxInfo {
                Name = source.LocalTax.Name,
                IsIncludedInPrice = source.LocalTax.IncludedInPrice,
                Sum = source.Sum?.Total ?? decimal.Zero,
                Percent = source.Percent,
                VatSum = source.VatSum?.Total,
                VatPercent = source.VatPercent
            };
        }

        /// <summary>
        /// The order is not read here; it is handed only to the payment item projection, which
        /// receives whatever TryGetDiscountPaymentItem returns.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountItem CreateFrom(Brarovo.CashServer.Services.Data.Discounts.IDiscountItem source, Brarovo.CashServer.Services.Data.Orders.IBaseOrder order) {
            if (source == null)
                return null;
            return new DiscountItem {
                DiscountType = CreateFrom(source.Type),
                IsSelectivelyApplied = source.IsSelectivelyApplied(),
                DiscountPaymentItem = CreateFrom(source.TryGetDiscountPaymentItem(), order)
            };
        }

        /// <summary>
        /// Discount reuses the discount overload above, so a null source.Discount yields a null
        /// Discount. The per-entry sums come from GetNonZeroDiscountSumsByOrderEntry, not from the
        /// full per-entry map.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Orders.IAppliedDiscountItem CreateFrom(
            Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem source,
            Brarovo.CashServer.Services.Data.Orders.IBaseOrder order) {
            if (source == null)
                return null;
            return new AppliedDiscountItem {
                Discount = CreateFrom(source.Discount, order),
                DiscountSum = source.GetDiscountSum(),
                DiscountSumByOrderItemId = source.GetNonZeroDiscountSumsByOrderEntry(),
                IsRounding = source.IsRoundDiscount()
            };
        }
        #endregion
    }
}
