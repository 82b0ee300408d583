using System;
using System.Collections.Generic;
using System.Windows;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Model.Orders;

namespace IxteMex.Model
{
    /// <summary>
    /// A modifier of a compound dish (of the compound itself or of one of its components): one
    /// choice binding entry of the compound order item. Its State follows its parent (the
    /// subclass's tracker sets it); Amount is the conventional amount per parent unit.
    /// </summary>
    internal abstract class OrderItemCompoundModifierModelBase : OrderItemModel, IOrderItemCompoundModifierModelBase
    {
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemCompoundModifierModelBase> Tracker;

        protected static readonly DependencyPropertyKey StatePropertyKey =
            DependencyPropertyHelper<OrderItemCompoundModifierModelBase>.RegisterReadOnly(o => o.State);
        public static readonly DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey AmountPropertyKey =
            DependencyPropertyHelper<OrderItemCompoundModifierModelBase>.RegisterReadOnly(o => o.Amount, decimal.Zero, (self, e) => self.UpdateAmountString());
        public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey PricePropertyKey =
            DependencyPropertyHelper<OrderItemCompoundModifierModelBase>.RegisterReadOnly(o => o.Price, decimal.Zero, (self, e) => self.UpdateAmountString());
        public static readonly DependencyProperty PriceProperty = PricePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey PriceListDocumentNamePropertyKey =
            DependencyPropertyHelper<OrderItemCompoundModifierModelBase>.RegisterReadOnly(o => o.PriceListDocumentName);
        public static readonly DependencyProperty PriceListDocumentNameProperty = PriceListDocumentNamePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey SelectivelyAppliedDiscountsPropertyKey =
            DependencyPropertyHelper<OrderItemCompoundModifierModelBase>.RegisterReadOnly(o => o.SelectivelyAppliedDiscounts);
        public static readonly DependencyProperty SelectivelyAppliedDiscountsProperty = SelectivelyAppliedDiscountsPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey AmountStringPropertyKey =
            DependencyPropertyHelper<OrderItemCompoundModifierModelBase>.RegisterReadOnly(o => o.AmountString);
        public static readonly DependencyProperty AmountStringProperty = AmountStringPropertyKey.DependencyProperty;

        public static readonly DependencyProperty HasAllergenGroupsProperty =
            DependencyPropertyHelper<OrderItemCompoundModifierModelBase>.Register(o => o.HasAllergenGroups);

        static OrderItemCompoundModifierModelBase()
        {
            // A compound's modifiers change with the compound only: no amount actions and no
            // deletion of their own.
            Tracker = GetWrapperFor<OrderItemCompoundModifierModelBase>()
                .AddDependency(SelectivelyAppliedDiscountsPropertyKey,
                               m => m.Order != null
                                   ? SelectivelyAppliedDiscountsStringViewBuilder.CalculateFor(m.Order.Discounts, new[] { (IDishOrderEntry)m.ChoiceBindingEntry })
                                   : null,
                               ObjectPath.CreatePath(OrderProperty).Combine((IOrderModel o) => o.Discounts))
                .OverrideDependency(CanChangeAmountPropertyKey, (m, b) => false)
                .OverrideDependency(CanAddOnePropertyKey, (m, b) => false)
                .OverrideDependency(CanRemoveOnePropertyKey, (m, b) => false)
                .OverrideDependency(CanDeletePropertyKey, (m, b) => false);
        }

        protected OrderItemCompoundModifierModelBase(Guid id, IOrderModel order, IChoiceBindingEntry choiceBindingEntry)
            : base(id, order)
        {
            ChoiceBindingEntry = choiceBindingEntry ?? throw new ArgumentNullException(nameof(choiceBindingEntry));
            HasAllergenGroups = Services.AllergenGroup.HasAllergenGroups(choiceBindingEntry.Dish.Id);
            StartTracking(Tracker);
        }

        public IChoiceBindingEntry ChoiceBindingEntry { get; private set; }

        public IProduct Product => ChoiceBindingEntry.Dish;

        public IFixedChildChoiceBinding ChildBinding => ChoiceBindingEntry.ChildChoiceBinding;

        public IFixedSimpleChoiceBinding SimpleBinding => ChoiceBindingEntry.SimpleChoiceBinding;

        /// <summary>
        /// The modifier's group (null for a simple modifier).
        /// </summary>
        public IProductGroup ProductGroup => ChoiceBindingEntry.ParentGroupModifer;

        /// <summary>
        /// Rank among the modifiers of its level: the rank of its binding.
        /// </summary>
        public int OrderRank => ChildBinding?.Rank ?? SimpleBinding.Rank;

        public decimal Amount
        {
            get => (decimal)GetValue(AmountProperty);
            protected set => SetValue(AmountPropertyKey, value);
        }

        public string AmountString => (string)GetValue(AmountStringProperty);

        public decimal Price
        {
            get => (decimal)GetValue(PriceProperty);
            private set => SetValue(PricePropertyKey, value);
        }

        public string PriceListDocumentName
        {
            get => (string)GetValue(PriceListDocumentNameProperty);
            private set => SetValue(PriceListDocumentNamePropertyKey, value);
        }

        public OrderProductState State => (OrderProductState)GetValue(StateProperty);

        public string SelectivelyAppliedDiscounts => (string)GetValue(SelectivelyAppliedDiscountsProperty);

        public bool ShowCompoundModifierTooltipBorder => this is IOrderItemCompoundModifierModel;

        public bool ShowComponentModifierTooltipBorder => this is IOrderItemComponentModifierModel;

        public bool HasAllergenGroups
        {
            get => (bool)GetValue(HasAllergenGroupsProperty);
            set => SetValue(HasAllergenGroupsProperty, value);
        }

        public override string Name => ChoiceBindingEntry.GetEntryName();

        public override bool IsTimePayService => false;

        public override IReadOnlyList<IOrderItemModel> Children => throw new NotSupportedException();

        public override bool HasChildren => false;

        public override bool IncludeInLinearList => true;

        /// <summary>
        /// Takes the entry (a newer copy on an order update) and its prices; subclasses set the
        /// amount relative to their parent.
        /// </summary>
        public virtual void Update(IChoiceBindingEntry cbe, IOrderPrices orderPrices)
        {
            ChoiceBindingEntry = cbe ?? throw new ArgumentNullException(nameof(cbe));
            LocalizedName = cbe.GetEntryLocalizedName();
            UpdateSalePrice(orderPrices);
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
        /// A compound's modifier goes with the compound; it is never deleted alone.
        /// </summary>
        public override void SetDeleted()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The binding's default amount for the parent (what the amount text compares with).
        /// </summary>
        protected abstract int GetDefaultAmount();

        /// <summary>
        /// Runs when the amount or price changes; the subclass sets them once its parent is known
        /// (GetDefaultAmount reads the parent).
        /// </summary>
        private void UpdateAmountString()
        {
            SetValue(AmountStringPropertyKey, ModifiersHelper.CalculateModifierAmountString(
                Amount, GetDefaultAmount(), ChoiceBindingEntry.IsHideIfDefaultAmountEnabled(),
                Price > 0, ChoiceBindingEntry.IsAmountIndependentOfParentAmount()));
        }
    }
}
