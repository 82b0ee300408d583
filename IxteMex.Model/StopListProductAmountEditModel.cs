/*
 * Edits the stop-list amount for one product, optionally for one size, where a null size means the
 * whole product. Changing SelectedProductSize fires a callback that reloads the stored amount from
 * the stop-list service into a newly created number input. The same reload recomputes whether the
 * entry can be removed. GetAmount reads the value the user entered back from that input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using Brarovo.Framework.Common;
using System.Windows;

namespace IxteMex.Model
{
    [DebuggerDisplay("{ToActionLogString()}")]
    internal sealed class StopListProductAmountEditModel : DisposableModelBase<StopListProductAmountEditModel>, IActionLogDisplayable, IStopListProductAmountEditModel
    {
        public static readonly DependencyProperty SelectedProductSizeProperty = DependencyPropertyHelper<StopListProductAmountEditModel>.Register<IProductSize>(o => o.SelectedProductSize, SelectedProductSizeChanged_UpdateCache);
        public static readonly DependencyProperty AmountInputProperty = DependencyPropertyHelper<StopListProductAmountEditModel>.Register<INumberValueInputModel>(o => o.AmountInput);
        private static readonly DependencyPropertyKey CanRemoveFromStopListPropertyKey = DependencyPropertyHelper<StopListProductAmountEditModel>.RegisterReadOnly<bool>(o => o.CanRemoveFromStopList);
        public static readonly DependencyProperty CanRemoveFromStopListProperty = CanRemoveFromStopListPropertyKey.DependencyProperty;

        public IProduct Product { get; }

        public string LocalizedName { get; }

        public decimal GetAmount() => AmountInput.DecimalValue;

        public IEnumerable<IProductSize> AvailableProductSizes { get; }

        public StopListProductAmountEditModel(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            Product = product;
            LocalizedName = product.GetLocalizedName();
            // Null when the product has no scale. Sizes are ordered by Index, and the OrderBy is
            // deferred, so the sort runs on every enumeration.
            AvailableProductSizes = ServiceFactory.Instance.Products.GetProductScale(product)?.GetAvailableSizes(product.DisabledSizes).OrderBy(size => size.Index);
            // The constructor then calls the reload directly, so the first load does not depend on
            // this assignment raising a change callback.
            SelectedProductSize = null;
            CalcaulateOnAmountChanged();
        }

        public void CalcaulateOnAmountChanged()
        {
            var amount = Services.StopList.GetAmount(Product, SelectedProductSize);
            
            // Each call creates a new input, registers it for disposal and replaces AmountInput,
            // so bindings must follow the property rather than hold the old instance.
            AmountInput = AddDisposable(ModelFactory.GetNumberValueInput(NumberValueInputModelMode.Weight, 1000m));
            AmountInput.Precision = 3;
            // A missing, zero or negative stored amount shows as 0. For example, -1 displays as 0.
            AmountInput.SetValue(amount.HasValue && amount > 0 ? amount.Value : 0);
            
            // With no size, removal is allowed if a product-level amount exists or the product is
            // in the stop list. With a size, it is allowed if that size or the whole product has
            // an amount. The non-short-circuit | evaluates both service queries.
            CanRemoveFromStopList = SelectedProductSize == null
                ? Services.StopList.GetAmount(Product, null).HasValue | Services.StopList.IsInStopList(Product)
                : Services.StopList.GetAmount(Product, SelectedProductSize).HasValue | Services.StopList.GetAmount(Product, null).HasValue;
        }

        public string ToActionLogString()
        {
            return $"{Product.Name}, {GetAmount()}";
        }

        private void SelectedProductSizeChanged()
        {
            CalcaulateOnAmountChanged();
        }

        /// <summary>
        /// The dependency-property callback is static, so it forwards to the instance handler.
        /// </summary>
        private static void SelectedProductSizeChanged_UpdateCache(StopListProductAmountEditModel self, Brarovo.Framework.DpChangedEventArgs<Brarovo.CashServer.Services.Data.IProductSize> e)
        {
            self.SelectedProductSizeChanged();
        }

        public IProductSize SelectedProductSize
        {
            get { return (IProductSize)GetValue(SelectedProductSizeProperty); }
            set { SetValue(SelectedProductSizeProperty, value); }
        }

        public INumberValueInputModel AmountInput
        {
            get { return (INumberValueInputModel)GetValue(AmountInputProperty); }
            set { SetValue(AmountInputProperty, value); }
        }

        public bool CanRemoveFromStopList
        {
            get { return (bool) GetValue(CanRemoveFromStopListProperty); }
            // The setter goes through the property key because CanRemoveFromStopList is registered
            // read-only.
            internal set { SetValue(CanRemoveFromStopListPropertyKey, value); }
        }
    }
}
