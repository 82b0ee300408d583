/*
 * Models one returned order line as dependency properties: callers push in Amount, SalePrice or
 * OpenPrice, local taxes, rounding and discount, and a shared tracker recomputes the read-only
 * Price, Sum, TotalSum and CanRemoveOne whenever an input changes. The tracker's rules are
 * registered once in the static constructor, and each instance subscribes to them in its own
 * constructor after its fixed identity fields are set. Price feeds both sums, so changing either
 * price flows through Price into Sum and TotalSum. VatSum, DiscountSum, IsVatIncluded and
 * PayableAmount are only stored and enter no derived value here.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model
{
    /// <summary>
    /// One line in a sale return. Price, Sum, TotalSum and CanRemoveOne are derived automatically;
    /// the remaining sums and flags are set from outside.
    /// </summary>
    internal sealed class ReturnProductItem : DisposableModelBase<ReturnProductItem>, IReturnProductItem
    {
        /// <summary>
        /// One tracker is shared by all instances; it holds only the derivation rules, and
        /// StartTracking attaches each instance to them.
        /// </summary>
        private static readonly DependenciesTracker<ReturnProductItem> dependencyTracker = new DependenciesTracker<ReturnProductItem>();

        public static readonly DependencyProperty AmountProperty;

        public static readonly DependencyProperty PayableAmountProperty;
        public static readonly DependencyProperty SalePriceProperty;
        public static readonly DependencyProperty OpenPriceProperty;
        /// <summary>
        /// Price, TotalSum, Sum and CanRemoveOne are written only through their private keys, which
        /// only the tracker uses, so outside code can read these values but never assign them.
        /// </summary>
        private static readonly DependencyPropertyKey PricePropertyKey;
        public static readonly DependencyProperty PriceProperty;
        private static readonly DependencyPropertyKey TotalSumPropertyKey;
        public static readonly DependencyProperty TotalSumProperty;
        private static readonly DependencyPropertyKey SumPropertyKey;
        public static readonly DependencyProperty SumProperty;
        public static readonly DependencyProperty ExcludedLocalTaxesSumProperty;
        public static readonly DependencyProperty VatSumProperty;
        public static readonly DependencyProperty IsVatIncludedProperty;
        public static readonly DependencyProperty DiscountSumProperty;

        private static readonly DependencyPropertyKey CanRemoveOnePropertyKey;
        public static readonly DependencyProperty CanRemoveOneProperty;

        public static readonly DependencyProperty ParentProperty;

        public static readonly DependencyProperty IsInMultipleSelectionProperty;

        public static readonly DependencyProperty CanReturnItemProperty;

        public static readonly DependencyProperty SumRoundingValueProperty;
        static ReturnProductItem()
        {
            AmountProperty = Register<decimal>(o => o.Amount, decimal.Zero);

            PayableAmountProperty = Register<decimal>(o => o.PayableAmount, decimal.Zero);
            SalePriceProperty = Register<decimal>(o => o.SalePrice, decimal.Zero);
            OpenPriceProperty = Register<decimal?>(o => o.OpenPrice);
            PricePropertyKey = RegisterReadOnly<decimal>(o => o.Price, decimal.Zero);
            PriceProperty = PricePropertyKey.DependencyProperty;
            TotalSumPropertyKey = RegisterReadOnly<decimal>(o => o.TotalSum, decimal.Zero);
            TotalSumProperty = TotalSumPropertyKey.DependencyProperty;
            SumPropertyKey = RegisterReadOnly<decimal>(o => o.Sum, decimal.Zero);
            SumProperty = SumPropertyKey.DependencyProperty;

            ExcludedLocalTaxesSumProperty = Register<decimal>(o => o.ExcludedLocalTaxesSum, decimal.Zero);

            VatSumProperty = Register<decimal>(o => o.VatSum, decimal.Zero);

            IsVatIncludedProperty = Register<bool>(o => o.IsVatIncluded, false);

            DiscountSumProperty = Register<decimal>(o => o.DiscountSum, decimal.Zero);

            CanRemoveOnePropertyKey = RegisterReadOnly<bool>(o => o.CanRemoveOne, false);
            CanRemoveOneProperty = CanRemoveOnePropertyKey.DependencyProperty;

            ParentProperty = Register<IReturnProductItem>(o => o.Parent);

            IsInMultipleSelectionProperty = Register<bool>(o => o.IsInMultipleSelection, false);

            // Unlike the other flags, CanReturnItem defaults to true, so an item counts as
            // returnable until something clears it.
            CanReturnItemProperty = Register<bool>(o => o.CanReturnItem, true);

            SumRoundingValueProperty = Register<decimal>(o => o.SumRoundingValue, decimal.Zero);


            // An open price, even zero, takes precedence over the sale price; only a null
            // OpenPrice falls back to SalePrice.
            dependencyTracker
                .AddDependency(PricePropertyKey, m => m.OpenPrice ?? m.SalePrice, OpenPriceProperty, SalePriceProperty)
                .AddDependency(SumPropertyKey, m => CurrencyHelper.CurrencySpecificMoneyRound(m.Amount * m.Price), AmountProperty, PriceProperty)
                .AddDependency(TotalSumPropertyKey, m => CurrencyHelper.CurrencySpecificMoneyRound(m.Amount * m.Price + m.ExcludedLocalTaxesSum + m.SumRoundingValue),
                    AmountProperty, PriceProperty, ExcludedLocalTaxesSumProperty, SumRoundingValueProperty)
                .AddDependency(CanRemoveOnePropertyKey, m => m.Amount > decimal.One, AmountProperty);
        }

        public IProductModel Product { get; }

        public IProductSize ProductSize { get; }

        public Guid? SourceEventId { get; }

        public bool ShowReturnState { get; set; }

        public Guid Id { get; }

        /// <summary>
        /// Setting Amount recomputes Sum, TotalSum and CanRemoveOne. It is not linked to
        /// PayableAmount or AmountReturned, which keep their own values.
        /// </summary>
        public decimal Amount
        {
            get { return (decimal)GetValue(AmountProperty); }
            set { SetValue(AmountProperty, value); }
        }

        public decimal PayableAmount
        {
            get { return (decimal) GetValue(PayableAmountProperty); }
            set { SetValue(PayableAmountProperty, value); }
        }

        public decimal SalePrice
        {
            get { return (decimal)GetValue(SalePriceProperty); }
            set { SetValue(SalePriceProperty, value); }
        }

        /// <summary>
        /// Setting this back to null makes Price fall back to SalePrice, and Sum and TotalSum
        /// follow.
        /// </summary>
        public decimal? OpenPrice
        {
            get { return (decimal?)GetValue(OpenPriceProperty); }
            set { SetValue(OpenPriceProperty, value); }
        }

        public decimal Price
        {
            get { return (decimal)GetValue(PriceProperty); }
        }

        /// <summary>
        /// TotalSum adds ExcludedLocalTaxesSum and SumRoundingValue to the unrounded Amount * Price
        /// and rounds the total once, instead of building on the already rounded Sum. For example,
        /// Amount 2, Price 10.50, taxes 1.20 and rounding -0.20 give 22.00 before
        /// CurrencySpecificMoneyRound.
        /// </summary>
        public decimal TotalSum
        {
            get { return (decimal)GetValue(TotalSumProperty); }
        }

        /// <summary>
        /// Sum is CurrencySpecificMoneyRound(Amount * Price). It is recomputed when Amount or Price
        /// changes, and neither DiscountSum nor the local taxes are subtracted from it.
        /// </summary>
        public decimal Sum
        {
            get { return (decimal)GetValue(SumProperty); }
        }

        public decimal ExcludedLocalTaxesSum
        {
            get { return (decimal)GetValue(ExcludedLocalTaxesSumProperty); }
            set { SetValue(ExcludedLocalTaxesSumProperty, value); }
        }

        public decimal VatSum
        {
            get { return (decimal) GetValue(VatSumProperty); }
            set { SetValue(VatSumProperty, value); }
        }

        public bool IsVatIncluded
        {
            get { return (bool)GetValue(IsVatIncludedProperty); }
            set { SetValue(IsVatIncludedProperty, value); }
        }

        public decimal DiscountSum
        {
            get { return (decimal) GetValue(DiscountSumProperty); }
            set { SetValue(DiscountSumProperty, value); }
        }

        /// <summary>
        /// Fixed at construction and not tied to Amount; nothing here keeps the two consistent.
        /// </summary>
        public decimal AmountReturned { get; }

        /// <summary>
        /// True only when Amount is strictly above one, so Amount 1 or a fractional 0.5 gives
        /// false, while 1.5 gives true.
        /// </summary>
        public bool CanRemoveOne
        {
            get { return (bool) GetValue(CanRemoveOneProperty); }
        }

        public IReturnProductItem Parent
        {
            get { return (IReturnProductItem) GetValue(ParentProperty); }
            set { SetValue(ParentProperty, value); }
        }

        public IClosedOrderItemLocalTaxes LocalTaxes { get; set; }

        public bool IsInMultipleSelection
        {
            get { return (bool) GetValue(IsInMultipleSelectionProperty); }
            set { SetValue(IsInMultipleSelectionProperty, value); }
        }

        public bool CanReturnItem
        {
            get { return (bool) GetValue(CanReturnItemProperty); }
            set { SetValue(CanReturnItemProperty, value); }
        }

        /// <summary>
        /// SumRoundingValue is added unrounded into TotalSum only. Sum ignores it.
        /// </summary>
        public decimal SumRoundingValue
        {
            get { return (decimal) GetValue(SumRoundingValueProperty); }
            set { SetValue(SumRoundingValueProperty, value); }
        }

        /// <summary>
        /// amountReturned goes only into AmountReturned and does not set Amount, which stays at
        /// zero until a caller assigns it.
        /// </summary>
        public ReturnProductItem(Guid itemId, IProductModel product, IProductSize productSize, Guid? itemSaleEventId, decimal amountReturned)
        {
            // Product is the only argument checked; productSize and itemSaleEventId may be null.
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }

            Id = itemId;
            Product = product;
            ProductSize = productSize;
            SourceEventId = itemSaleEventId;
            AmountReturned = amountReturned;

            // Tracking starts with all inputs at their registered defaults, so Price, Sum and
            // TotalSum begin at zero until SalePrice and Amount are assigned.
            StartTracking(dependencyTracker);
        }
    }
}
