/*
 * Represents one line of a correction cheque for a given product and exposes its name, amount,
 * price, tax category and commodity-mark state as dependency properties. The static constructor
 * sets up a shared tracker that recomputes three read-only flags (whether to show the codes
 * counter, whether the amount is editable, whether the mark is editable) when the scanned-code
 * count, product markability or skip flag change. Markability is fixed in the constructor before
 * the instance is registered with the tracker. Name, amount and price mirror their values into
 * fields through change callbacks, so getters read the field and setters skip unchanged values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

using System.Windows;

namespace IxteMex.Model.Hardware.CashRegisters
{
    internal sealed class CorrectionChequeItemModel : ModelBase<CorrectionChequeItemModel>, ICorrectionChequeItemModel
    {
        #region tracker

        /// <summary>
        /// One tracker serves every instance: the rules are declared once in the static constructor
        /// and each instance joins through Tracker.Register.
        /// </summary>
        private static readonly DependenciesTracker<CorrectionChequeItemModel> Tracker = new DependenciesTracker<CorrectionChequeItemModel>();

        #endregion

        #region dependency properties

        public static readonly DependencyProperty ProductFullNameProperty =
            Register((CorrectionChequeItemModel o) => o.ProductFullName, ProductFullNameChanged_UpdateCache);

        public static readonly DependencyProperty AmountProperty =
            Register((CorrectionChequeItemModel o) => o.Amount, AmountChanged_UpdateCache);

        public static readonly DependencyProperty PriceProperty =
            Register((CorrectionChequeItemModel o) => o.Price, PriceChanged_UpdateCache);

        public static readonly DependencyProperty TaxCategoryProperty =
            Register((CorrectionChequeItemModel o) => o.TaxCategory);

        private static readonly DependencyPropertyKey ShowCodesCounterPropertyKey =
            RegisterReadOnly((CorrectionChequeItemModel o) => o.ShowCodesCounter);
        public static readonly DependencyProperty ShowCodesCounterProperty = ShowCodesCounterPropertyKey.DependencyProperty;

        public static readonly DependencyProperty ScannedCodesCountProperty =
            Register((CorrectionChequeItemModel o) => o.ScannedCodesCount);

        private static readonly DependencyPropertyKey CanEditAmountPropertyKey =
            RegisterReadOnly((CorrectionChequeItemModel o) => o.CanEditAmount, true);
        public static readonly DependencyProperty CanEditAmountProperty = CanEditAmountPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanEditMarkPropertyKey =
            RegisterReadOnly((CorrectionChequeItemModel o) => o.CanEditMark);
        public static readonly DependencyProperty CanEditMarkProperty = CanEditMarkPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ProductCanHaveMarkPropertyKey =
            RegisterReadOnly((CorrectionChequeItemModel o) => o.ProductCanHaveMark);
        public static readonly DependencyProperty ProductCanHaveMarkProperty = ProductCanHaveMarkPropertyKey.DependencyProperty;

        public static readonly DependencyProperty IsCommodityMarkScanningSkippedProperty =
            Register((CorrectionChequeItemModel o) => o.IsCommodityMarkScanningSkipped);

        #endregion

        static CorrectionChequeItemModel()
        {
            // Example: with the licence active, a markable product that is not forced into single
            // mode and 3 scanned codes, ShowCodesCounter is true; with 0 codes it is false.
            // CanEditAmount is false in single mode and, for a markable product, needs the
            // licence. CanEditMark needs a markable product and no skip, plus single entry: no
            // licence, forced single mode, or nothing scanned yet. Only the listed properties are
            // given as triggers; the licence and the product's container and balance settings are
            // read when a flag is evaluated but are not among them.
            Tracker.AddDependency(ShowCodesCounterPropertyKey, m =>
                    IsMultiQtyMarksActive && m.ProductCanHaveMark && !m.IsForcedSingleMode && m.ScannedCodesCount > 0,
                    ScannedCodesCountProperty, ProductCanHaveMarkProperty)

                .AddDependency(CanEditAmountPropertyKey, m =>
                        !m.IsForcedSingleMode && (!m.ProductCanHaveMark || IsMultiQtyMarksActive),
                    ScannedCodesCountProperty, ProductCanHaveMarkProperty)

                .AddDependency(CanEditMarkPropertyKey, m =>
                        m.ProductCanHaveMark && !m.IsCommodityMarkScanningSkipped && (!IsMultiQtyMarksActive || m.IsForcedSingleMode || m.ScannedCodesCount == 0),
                    ScannedCodesCountProperty, ProductCanHaveMarkProperty, IsCommodityMarkScanningSkippedProperty);
        }

        /// <summary>
        /// Read from the licence service each time a flag is evaluated, not stored per instance.
        /// </summary>
        private static bool IsMultiQtyMarksActive => Services.License.IsMultiQtyMarksActive;

        #region ICorrectionChequeItemModel

        public IProductModel Product { get; }
        public ICommodityMarkInfo CommodityMark { get; set; }
        public IList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; set; }

        /// <summary>
        /// True only for a markable product that has containers or is sold by balance; for example,
        /// a markable product with one container is forced single even with the licence active.
        /// </summary>
        private bool IsForcedSingleMode => ProductCanHaveMark && (Product.BaseProduct.Containers.Any() || Product.BaseProduct.UseBalanceForSell);

        #endregion

        public CorrectionChequeItemModel(IProductModel product)
        {
            if (product == null) throw new ArgumentNullException(nameof(product));

            Product = product;

            // Computed once from the base product; the key is private, so nothing outside this
            // class can change it later.
            SetValue(ProductCanHaveMarkPropertyKey, Product.BaseProduct.CanSetMark());

            // Registered after markability is set, so that value is already in place when the
            // instance joins the tracker.
            Tracker.Register(this);
        }

        #region cached props

        string _productFullName_cached;

        /// <summary>
        /// The callback runs for every change of the property, including ones made directly through
        /// SetValue, so the field stays in step with the dependency property.
        /// </summary>
        private static void ProductFullNameChanged_UpdateCache(CorrectionChequeItemModel self, DpChangedEventArgs<string> e)
        {
            self._productFullName_cached = e.NewValue;
        }

        decimal _amount_cached;

        private static void AmountChanged_UpdateCache(CorrectionChequeItemModel self, DpChangedEventArgs<decimal> e)
        {
            self._amount_cached = e.NewValue;
        }

        decimal _price_cached;

        private static void PriceChanged_UpdateCache(CorrectionChequeItemModel self, DpChangedEventArgs<decimal> e)
        {
            self._price_cached = e.NewValue;
        }

        #endregion

        #region public properties

        public string ProductFullName
        {
            get { return _productFullName_cached; }
            set
            {
                // Both null means no change; when both are non-null, string.Equals compares them
                // ordinally and an equal value skips SetValue.
                if (_productFullName_cached == null && value == null) return;
                if (value != null && _productFullName_cached != null && value.Equals(_productFullName_cached)) return;
                SetValue(ProductFullNameProperty, value);
            }
        }

        public decimal Amount
        {
            get { return _amount_cached; }
            set
            {
                // Decimal equality ignores scale, so assigning 1.00 when 1.0 is stored counts as
                // unchanged and raises no update.
                if (_amount_cached == value) return;

                SetValue(AmountProperty, value);
            }
        }

        public decimal Price
        {
            get { return _price_cached; }
            set
            {
                if (_price_cached == value) return;

                SetValue(PriceProperty, value);
            }
        }

        /// <summary>
        /// Not mirrored into a field; every read goes through GetValue.
        /// </summary>
        public Maybe<ITaxCategory> TaxCategory
        {
            get { return (Maybe<ITaxCategory>)GetValue(TaxCategoryProperty); }
            set { SetValue(TaxCategoryProperty, value); }
        }

        public bool ShowCodesCounter => (bool)GetValue(ShowCodesCounterProperty);

        /// <summary>
        /// Setting this re-evaluates all three tracked flags, since it is a trigger for each of
        /// them.
        /// </summary>
        public int ScannedCodesCount
        {
            get => (int)GetValue(ScannedCodesCountProperty);
            set => SetValue(ScannedCodesCountProperty, value);
        }

        public bool CanEditAmount => (bool)GetValue(CanEditAmountProperty);

        public bool CanEditMark => (bool)GetValue(CanEditMarkProperty);

        public bool ProductCanHaveMark => (bool)GetValue(ProductCanHaveMarkProperty);

        /// <summary>
        /// Setting this to true makes CanEditMark false regardless of the other conditions.
        /// </summary>
        public bool IsCommodityMarkScanningSkipped
        {
            get { return (bool)GetValue(IsCommodityMarkScanningSkippedProperty); }
            set { SetValue(IsCommodityMarkScanningSkippedProperty, value); }
        }

        #endregion
    }
}
