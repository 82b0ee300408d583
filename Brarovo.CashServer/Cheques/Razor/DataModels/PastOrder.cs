/*
 * Wraps a past-order DTO as the past-order model used by cheque templates. The constructor builds
 * the wrapper lists for items, deleted items, payments and donations once, and parses the fiscal
 * cheque numbers to integers. Scalar values such as number, times and table are read from the DTO
 * on each property access. The nested item and payment wrappers keep the WrapContext passed in and
 * call it only when a template reads a product, size or payment type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using IxteMex.Api.Data.Common;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    /// <see cref="IPastOrder"/>
    internal sealed class PastOrder : IPastOrder
    {
        /// <summary>
        /// Source DTO; Number, OpenTime, CloseTime, TableNumber and PublicExternalData are read
        /// from it on each access rather than copied.
        /// </summary>
        private readonly PastOrderDto order;

        /// <summary>
        /// Built once in the constructor; order.Items is projected without a null check, so a
        /// constructed object always has this list.
        /// </summary>
        private readonly IReadOnlyCollection<IPastOrderItem> items;

        /// <summary>
        /// Stays null when the DTO's list is null, so templates can tell a missing list from an
        /// empty one.
        /// </summary>
        private readonly IReadOnlyCollection<IPastOrderItem>? itemsDeletedWithoutWriteoff;

        /// <summary>
        /// Same null-preserving rule as the list above, for items deleted with a writeoff.
        /// </summary>
        private readonly IReadOnlyCollection<IPastOrderItem>? itemsDeletedWithWriteoff;

        /// <summary>
        /// Payment wrappers, each built with isDonation set to false.
        /// </summary>
        private readonly IReadOnlyCollection<IPastOrderPaymentItem> payments;

        /// <summary>
        /// Donation wrappers use the same wrapper type as payments and differ only by isDonation
        /// set to true.
        /// </summary>
        private readonly IReadOnlyCollection<IPastOrderPaymentItem> donations;

        /// <summary>
        /// Holds only the DTO fiscal numbers that parse as integers, in their original order;
        /// FiscalChequeNumber returns the last one, and FiscalChequeNumbersString still exposes the
        /// unparsed strings.
        /// </summary>
        private readonly IReadOnlyCollection<int> fiscalChequeNumbers;

        #region init

        /// <see cref="PastOrder"/>
        internal PastOrder(PastOrderDto order, WrapContext context)
        {
            // Both arguments are checked first because every wrapper built below takes the order's
            // data and the context.
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            this.order = order;
            // ToList materializes the wrappers now, so each item gets one PastOrderItem, and later
            // enumerations of Items return those same objects.
            items = order.Items.Select(poi => (IPastOrderItem)new PastOrderItem(poi, context)).ToList();
            // The ?. operator keeps the list null when the DTO has none instead of producing an
            // empty list.
            itemsDeletedWithoutWriteoff = order.ItemsDeletedWithoutWriteoff?.Select(poi => (IPastOrderItem)new PastOrderItem(poi, context)).ToList();
            itemsDeletedWithWriteoff = order.ItemsDeletedWithWriteoff?.Select(poi => (IPastOrderItem)new PastOrderItem(poi, context)).ToList();
            // The false argument marks these as ordinary payments; donations below pass true, and
            // IsDonation is the only value that tells the two apart.
            payments = order.Payments.Select(pop => (IPastOrderPaymentItem)new PastOrderPaymentItem(pop, false, context)).ToList();
            donations = order.Donations.Select(pop => (IPastOrderPaymentItem)new PastOrderPaymentItem(pop, true, context)).ToList();
            // Strings are parsed with invariant culture and NumberStyles.Integer, and failures are
            // dropped: for example ["12", "x7", " 15"] gives [12, 15], since Integer allows
            // surrounding white space. A null or empty source gives an empty array, and
            // FiscalChequeNumber then returns null.
            fiscalChequeNumbers = order.FiscalChequeNumbers?.Any() == true
                ? order.FiscalChequeNumbers.Select(s => (isNumeric: int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var num), num)).Where(x => x.isNumeric).Select(x => x.num).ToList()
                : (new int[] { });
        }

        #endregion init

        #region models

        /// <summary><see cref="PastOrderItemDto"/> in format for bill</summary>
        private sealed class PastOrderItem : IPastOrderItem
        {
            /// <summary>
            /// Item DTO read on each property access; FoodValue passes !IsMainDish to
            /// TryGetFoodValue and wraps a non-null result, otherwise it returns null.
            /// </summary>
            private readonly PastOrderItemDto orderItem;

            /// <summary>
            /// Used only when Product or ProductSize is read, so the wrapping happens at access
            /// time, not at construction.
            /// </summary>
            private readonly WrapContext context;

            #region init

            /// <see cref="PastOrderItem"/>
            /// <exception cref="ArgumentNullException"><paramref name="orderItem"/> or <paramref name="context"/> is <see langword="null"/>.</exception>
            internal PastOrderItem(PastOrderItemDto orderItem, WrapContext context)
            {
                if (orderItem == null)
                    throw new ArgumentNullException(nameof(orderItem));

                if (context == null)
                    throw new ArgumentNullException(nameof(context));

                this.orderItem = orderItem;
                this.context = context;
            }

            #endregion init

            #region properties

            /// <see cref="IPastOrderItem.SumWithDiscounts"/>
            public decimal SumWithDiscounts => orderItem.SumWithDiscounts;

            /// <see cref="IPastOrderItem.SumWithoutDiscounts"/>
            public decimal SumWithoutDiscounts => orderItem.SumWithoutDiscounts;

            /// <see cref="IPastOrderItem.Amount"/>
            public decimal Amount => orderItem.Amount;

            /// <see cref="IPastOrderItem.Price"/>
            public decimal Price => orderItem.Price;

            /// <see cref="IPastOrderItem.Product"/>
            public IProduct Product => context.WrapOrGetWrapped(orderItem.Product);

            /// <see cref="IPastOrderItem.ProductSize"/>
            public IProductItemSize? ProductSize => context.NullSafeWrapOrGetWrapped(orderItem.ProductSize);

            /// <see cref="IPastOrderItem.VatRate"/>
            public decimal VatRate => orderItem.VatRate;

            /// <see cref="IPastOrderItem.VatSum"/>
            public decimal VatSum => orderItem.VatSum;

            /// <see cref="IPastOrderItem.FoodValue"/>
            public IFoodValue? FoodValue => orderItem.Product.TryGetFoodValue(orderItem.ProductSize, !orderItem.IsMainDish) is { } foodValue
                ? new FoodValue(foodValue)
                : (IFoodValue?)null;

            #endregion properties
        }

        /// <summary><see cref="PastOrderPaymentDto"/> in format for bill</summary>
        private sealed class PastOrderPaymentItem : IPastOrderPaymentItem
        {
            /// <summary>
            /// Payment DTO; Sum and IsPrepay read through to it on each access.
            /// </summary>
            private readonly PastOrderPaymentDto paymentItem;

            /// <summary>
            /// Used to wrap PaymentType each time Type is read.
            /// </summary>
            private readonly WrapContext context;

            #region init

            /// <see cref="PastOrderPaymentItem"/>
            /// <exception cref="ArgumentNullException"><paramref name="paymentItem"/> or <paramref name="context"/> is <see langword="null"/>.</exception>
            internal PastOrderPaymentItem(PastOrderPaymentDto paymentItem, bool isDonation, WrapContext context)
            {
                if (paymentItem == null)
                    throw new ArgumentNullException(nameof(paymentItem));

                if (context == null)
                    throw new ArgumentNullException(nameof(context));

                this.paymentItem = paymentItem;
                this.context = context;
                // The flag comes from the caller rather than from the DTO, because payments and
                // donations are both PastOrderPaymentDto and only the list they came from differs.
                this.IsDonation = isDonation;
            }

            #endregion init

            #region properties

            /// <see cref="IPastOrderPaymentItem.Type"/>
            public IPaymentType Type => context.WrapOrGetWrapped(paymentItem.PaymentType);

            /// <see cref="IPastOrderPaymentItem.Sum"/>
            public decimal Sum => paymentItem.Sum;

            /// <see cref="IPastOrderPaymentItem.IsPrepay"/>
            public bool IsPrepay => paymentItem.IsPrepay;

            /// <see cref="IPastOrderPaymentItem.IsDonation"/>
            public bool IsDonation { get; }

            #endregion properties
        }

        #endregion models

        #region IPastOrder implementation

        /// <see cref="IPastOrder.Number"/>
        public int Number => order.Number;

        /// <see cref="IPastOrder.OpenTime"/>
        public DateTime OpenTime => order.OpenTime;

        /// <see cref="IPastOrder.CloseTime"/>
        public DateTime CloseTime => order.CloseTime;

        /// <see cref="IPastOrder.TableNumber"/>
        public int TableNumber => order.TableNumber;

        /// <see cref="IPastOrder.FiscalChequeNumber"/>
        public int? FiscalChequeNumber => fiscalChequeNumbers.Count > 0 ? fiscalChequeNumbers.Last() : null;

        /// <see cref="IPastOrder.PublicExternalData"/>
        public IDictionary<string, string> PublicExternalData => (Dictionary<string, string>)order.PublicExternalData;

        /// <see cref="IPastOrder.FiscalChequeNumbers"/>
        public IEnumerable<int> FiscalChequeNumbers => fiscalChequeNumbers;

        /// <see cref="IPastOrder.FiscalChequeNumbersString"/>
        public IEnumerable<string>? FiscalChequeNumbersString => order.FiscalChequeNumbers;

        /// <see cref="IPastOrder.Items"/>
        public IEnumerable<IPastOrderItem> Items => items;

        /// <see cref="IPastOrder.ItemsDeletedWithoutWriteoff"/>
        public IEnumerable<IPastOrderItem>? ItemsDeletedWithoutWriteoff => itemsDeletedWithoutWriteoff;

        /// <see cref="IPastOrder.ItemsDeletedWithWriteoff"/>
        public IEnumerable<IPastOrderItem>? ItemsDeletedWithWriteoff => itemsDeletedWithWriteoff;

        /// <see cref="IPastOrder.Payments"/>
        public IEnumerable<IPastOrderPaymentItem> Payments => payments;

        /// <see cref="IPastOrder.Donations"/>
        public IEnumerable<IPastOrderPaymentItem> Donations => donations;

        #endregion IPastOrder implementation
    }
}
