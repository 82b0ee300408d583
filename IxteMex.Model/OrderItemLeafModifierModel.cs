using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Model.Orders;

namespace IxteMex.Model
{
    /// <summary>
    /// A modifier of a dish that is one choice binding entry of the order item (a simple modifier
    /// or a child of a group modifier). Amount is the conventional amount the picker counts (per
    /// dish unit unless the binding is independent of the dish amount); the entry keeps the
    /// absolute amount. While the dish is new the modifier is tied to its offer
    /// (AvailableModifier), whose Amount follows this one.
    /// </summary>
    internal abstract class OrderItemLeafModifierModel : OrderItemModifierModelBase, IOrderItemLeafModifierModel
    {
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemLeafModifierModel> Tracker;

        protected static readonly DependencyPropertyKey AmountPropertyKey =
            DependencyPropertyHelper<OrderItemLeafModifierModel>.RegisterReadOnly(o => o.Amount, decimal.Zero);
        public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey AmountStringPropertyKey =
            DependencyPropertyHelper<OrderItemLeafModifierModel>.RegisterReadOnly(o => o.AmountString);
        public static readonly DependencyProperty AmountStringProperty = AmountStringPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey PriceListDocumentNamePropertyKey =
            DependencyPropertyHelper<OrderItemLeafModifierModel>.RegisterReadOnly(o => o.PriceListDocumentName);
        public static readonly DependencyProperty PriceListDocumentNameProperty = PriceListDocumentNamePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey SelectivelyAppliedDiscountsPropertyKey =
            DependencyPropertyHelper<OrderItemLeafModifierModel>.RegisterReadOnly(o => o.SelectivelyAppliedDiscounts);
        public static readonly DependencyProperty SelectivelyAppliedDiscountsProperty = SelectivelyAppliedDiscountsPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ScannedCodesCountPropertyKey =
            DependencyPropertyHelper<OrderItemLeafModifierModel>.RegisterReadOnly(o => o.ScannedCodesCount, 0);
        public static readonly DependencyProperty ScannedCodesCountProperty = ScannedCodesCountPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ShowCodesCounterPropertyKey =
            DependencyPropertyHelper<OrderItemLeafModifierModel>.RegisterReadOnly(o => o.ShowCodesCounter, false);
        public static readonly DependencyProperty ShowCodesCounterProperty = ShowCodesCounterPropertyKey.DependencyProperty;

        public static readonly DependencyProperty HasAllergenGroupsProperty =
            DependencyPropertyHelper<OrderItemLeafModifierModel>.Register(o => o.HasAllergenGroups);

        static OrderItemLeafModifierModel()
        {
            // The amount text compares the amount with the binding's default for the dish; the
            // codes counter shows while more marks are expected than scanned (as for the dish).
            Tracker = GetWrapperFor<OrderItemLeafModifierModel>()
                .AddDependency(AmountStringPropertyKey,
                               m => ModifiersHelper.CalculateModifierAmountString(
                                   m.Amount,
                                   m.ChoiceBindingEntry.GetDefaultAmount(m.ParentProduct.BaseOrderItem),
                                   m.ChoiceBindingEntry.IsHideIfDefaultAmountEnabled(),
                                   m.Price > 0,
                                   m.ChoiceBindingEntry.IsAmountIndependentOfParentAmount()),
                               AmountProperty, PriceProperty)
                .AddDependency(SelectivelyAppliedDiscountsPropertyKey,
                               m => m.Order != null
                                   ? SelectivelyAppliedDiscountsStringViewBuilder.CalculateFor(m.Order.Discounts, new[] { (IDishOrderEntry)m.ChoiceBindingEntry })
                                   : null,
                               ObjectPath.CreatePath(OrderProperty).Combine((IOrderModel o) => o.Discounts))
                .AddDependency(ScannedCodesCountPropertyKey,
                               m => m.ChoiceBindingEntry.Codes?.Where(codes => codes != null).Sum(codes => codes.Count) ?? 0,
                               AmountProperty, CommodityMarkProperty)
                .AddDependency(ShowCodesCounterPropertyKey,
                               m => m.IsCommodityMarkRequired && Services.License.IsMultiQtyMarksActive &&
                                    !m.ChoiceBindingEntry.Dish.UseBalanceForSell &&
                                    (m.Amount > 1m || (m.ScannedCodesCount > 0 && m.ScannedCodesCount < (int)m.Amount)),
                               IsCommodityMarkRequiredProperty, AmountProperty, ScannedCodesCountProperty);
        }

        /// <summary>
        /// A modifier of a new dish, tied to the offer it was chosen from.
        /// </summary>
        protected OrderItemLeafModifierModel(
            Guid id,
            IOrderItemProductModel orderItemProduct,
            IOrderModel order,
            [NotNull] IChoiceBindingEntryBuilder choiceBindingEntry,
            IAvailableLeafModifierModel availableModifier,
            IOrderPrices orderPrices = null)
            : this(id, orderItemProduct, order, choiceBindingEntry, orderPrices)
        {
            AvailableModifier = availableModifier;
            if (availableModifier != null)
                availableModifier.Amount = (int)Amount;
        }

        /// <summary>
        /// A modifier read from the order item (a dish already sent has no offers).
        /// </summary>
        protected OrderItemLeafModifierModel(
            Guid id,
            IOrderItemProductModel orderItemProduct,
            IOrderModel order,
            [NotNull] IChoiceBindingEntryBuilder choiceBindingEntry,
            IOrderPrices orderPrices = null)
            : base(id, orderItemProduct, order)
        {
            Update(choiceBindingEntry ?? throw new ArgumentNullException(nameof(choiceBindingEntry)), orderPrices);
            HasAllergenGroups = Services.AllergenGroup.HasAllergenGroups(choiceBindingEntry.Dish.Id);
            StartTracking(Tracker);
        }

        public IChoiceBindingEntryBuilder ChoiceBindingEntry { get; private set; }

        public IAvailableLeafModifierModel AvailableModifier { get; private set; }

        public IDishOrderEntryBuilder BaseOrderEntry => ChoiceBindingEntry;

        public IProduct Product => ChoiceBindingEntry.Dish;

        public string Code => ChoiceBindingEntry.Dish.FastCode;

        public decimal Amount
        {
            get => (decimal)GetValue(AmountProperty);
            private set => SetValue(AmountPropertyKey, value);
        }

        public string AmountString => (string)GetValue(AmountStringProperty);

        public string PriceListDocumentName
        {
            get => (string)GetValue(PriceListDocumentNameProperty);
            private set => SetValue(PriceListDocumentNamePropertyKey, value);
        }

        public string SelectivelyAppliedDiscounts => (string)GetValue(SelectivelyAppliedDiscountsProperty);

        public int ScannedCodesCount => (int)GetValue(ScannedCodesCountProperty);

        public bool ShowCodesCounter => (bool)GetValue(ShowCodesCounterProperty);

        public bool HasAllergenGroups
        {
            get => (bool)GetValue(HasAllergenGroupsProperty);
            set => SetValue(HasAllergenGroupsProperty, value);
        }

        public abstract bool CanUncheck { get; }

        public override string Name => ChoiceBindingEntry.GetEntryName();

        public override IReadOnlyList<IOrderItemModel> Children => throw new NotSupportedException();

        public override bool HasChildren => false;

        public override bool IncludeInLinearList => true;

        /// <summary>
        /// Takes the entry (a newer copy of the same entry on an order update): amount, mark and
        /// prices.
        /// </summary>
        public void Update(IChoiceBindingEntryBuilder cbe, IOrderPrices orderPrices = null)
        {
            ChoiceBindingEntry = cbe ?? throw new ArgumentNullException(nameof(cbe));
            Amount = cbe.CalculateRelativeAmount(ParentProduct.Amount);
            LocalizedName = cbe.GetEntryLocalizedName();
            IsCommodityMarkRequired = !cbe.IsCommodityMarkScanningSkipped && cbe.Dish.CanSetMark();
            CommodityMark = cbe.CommodityMark != null
                ? new CommodityMarkInfo(cbe.CommodityMark.Barcode, cbe.CommodityMark.Container, cbe.CommodityMark.FractionalAmount)
                : null;
            UpdateSalePrice(orderPrices);
        }

        /// <summary>
        /// Sets the conventional amount; the entry gets the absolute amount for the dish's amount.
        /// </summary>
        public void ChangeAmount(decimal amount)
        {
            ChoiceBindingEntry.Amount = Services.Orders.GetAbsoluteModifierAmount(ChoiceBindingEntry, ParentProduct.Amount, (int)amount);
            Amount = amount;
            if (AvailableModifier != null)
                AvailableModifier.Amount = (int)amount;
            UpdateSalePrice();
        }

        public override void UpdateSalePrice(IOrderPrices orderPrices = null)
        {
            if (IsDisposed || Order == null || Order.Builder.Items.Count == 0)
                return;

            var prices = orderPrices ?? Order.OrderPrices;
            Price = prices[ChoiceBindingEntry].Cost;
            PriceListDocumentName = Services.PriceList.GetPriceListDocument(ChoiceBindingEntry.PriceListDocumentId)?.Name;
        }

        /// <summary>
        /// As for the dish: only delivery and banquet orders keep a predefined price.
        /// </summary>
        public override void UpdatePredefinedPriceIfNeed()
        {
            if (IsDisposed || !Order.Builder.IsDeliveryOrBanquetOrder())
                return;

            var prices = Services.PriceList.CalculateOrderPricesIgnoringPredefinedPrice(ParentProduct.BaseOrderItem.AsSequence(), Order.Builder);
            ChoiceBindingEntry.PredefinedPrice = prices[ChoiceBindingEntry].Price;
        }

        public decimal GetSalePriceIgnoringPredefinedPrice()
        {
            var prices = Services.PriceList.CalculateOrderPricesIgnoringPredefinedPrice(ParentProduct.BaseOrderItem.AsSequence(), Order.Builder);
            return prices[ChoiceBindingEntry].Cost;
        }

        public override void SetPriceListDocumentId(Guid? priceListDocumentId)
        {
            ChoiceBindingEntry.PriceListDocumentId = priceListDocumentId;
        }

        public IReadOnlyCollection<IAllergenGroup> GetAllergenGroups()
        {
            return Services.AllergenGroup.GetAllergenGroupsForProduct(ChoiceBindingEntry.Dish.Id).ToList();
        }

        public override void SetDeleted()
        {
            Deleted = true;
        }

        /// <summary>
        /// Once the dish is sent its offers are gone, so the modifier drops its offer.
        /// </summary>
        protected override void OnFirstTimePrinted()
        {
            AvailableModifier = null;
        }
    }
}
