/*
 * Models one simple add-on on an ordered product, tied to a fixed simple choice binding that sets
 * its amount limits. A shared dependency tracker, built once in the static constructor, redefines
 * the amount, delete and copy permission properties as formulas over the binding, the state, the
 * amounts and the parent product, and re-evaluates them when the listed paths change. Every
 * constructor assigns the binding and then starts tracking. The tooltip method turns the price and
 * optional price-list details into display text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.ValueConverters;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Localization.Resources;

namespace IxteMex.Model {
    /// <summary>
    /// Simple add-on on an ordered product; quantity, deletion and copy rules extend the base rules
    /// with the choice binding's limits.
    /// </summary>
    internal sealed class OrderItemSimpleModifierModel : OrderItemLeafModifierModel, IOrderItemSimpleModifierModel
    {
        /// <summary>
        /// Shared by all instances and built once, so the permission formulas are defined per type,
        /// not per object.
        /// </summary>
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemSimpleModifierModel> Tracker;

        static OrderItemSimpleModifierModel()
        {
            // Amount rules depend on the state and the amount, so they are re-evaluated when
            // either changes.
            var baseEvaluatorPath =
                ObjectPath.Merge(
                    ObjectPath.CreatePath(OrderItemModifierModelBase.StateProperty),
                    AmountProperty);
            // Paths from this modifier to its parent product and to the parent's modifier list;
            // permissions combined with them recompute when the parent's delete flag, state,
            // modifier amounts or copy flag change.
            var parentPath = ObjectPath.Create<OrderItemModifierModelBase>(o => o.ParentProduct);
            var parentModifiers = ObjectPath.Create<OrderItemModifierModelBase>(o => o.ParentProduct.Modifiers);
            // Each override still calls the base evaluator, so the base rules apply on top of
            // these.
            Tracker = GetWrapperFor<OrderItemSimpleModifierModel>()
                .OverrideDependency(CanChangeAmountPropertyKey, (m, baseEvaluator) => m.State == OrderProductState.Added &&
                                                                                       m.ChoiceBinding.MaximumAmount !=
                                                                                       Math.Max(1, m.ChoiceBinding.MinimumAmount) &&
                                                                                       !m.BaseOrderEntry.Dish
                                                                                           .CanSetMark() &&
                                                                                       baseEvaluator(),
                    OrderItemModifierModelBase.StateProperty)
                .OverrideDependency(CanDeletePropertyKey,
                    (m, baseEvaluator) => m.ParentProduct.CanDelete &&
                                          (m.ChoiceBinding.MinimumAmount == 0 ||
                                           !m.IsPrinted && !m.ParentProduct.Dish.CanSetMarkPerUnit()) &&
                                          baseEvaluator(),
                    parentPath.Combine(CanDeleteProperty),
                    parentPath.Combine(OrderItemModifierModelBase.StateProperty))
                .OverrideDependency(CanAddOnePropertyKey,
                    (m, baseEvaluator) => m.State == OrderProductState.Added &&
                                          m.Amount + 1 <= Math.Min(m.ChoiceBinding.MaximumAmount,
                                              999.999m) &&
                                          m.AvailableModifier?.Amount + 1 <=
                                          Math.Min(m.ChoiceBinding.MaximumAmount,
                                              999.999m) && baseEvaluator(),
                    baseEvaluatorPath,
                    parentModifiers.Combine(AmountProperty))
                .OverrideDependency(CanRemoveOnePropertyKey,
                    (m, baseEvaluator) => m.State == OrderProductState.Added &&
                                          m.Amount > 1 &&
                                          m.Amount >= m.ChoiceBinding.MinimumAmount + 1 &&
                                          baseEvaluator(),
                    baseEvaluatorPath)
                .OverrideDependency(CanCopyOnePropertyKey,
                    (model, func) => model.Parent?.CanCopyOne == true && model.Parent?.InMultipleSelection == true,
                    parentModifiers.Combine(CanCopyOneProperty),
                    OrderItemModifierModelBase.StateProperty);
        }

        #region Construction

        public OrderItemSimpleModifierModel(
            Guid id,
            IOrderItemProductModel orderItemProduct,
            IOrderModel order,
            IChoiceBindingEntryBuilder choiceBindingEntry,
            IAvailableSimpleModifierModel availableModifier,
            IOrderPrices orderPrices = null)
            : base(id, orderItemProduct, order, choiceBindingEntry, availableModifier, orderPrices)
        {
            // The binding is assigned before tracking starts, since the tracked formulas read its
            // minimum and maximum amounts.
            ChoiceBinding = choiceBindingEntry.SimpleChoiceBinding;
            // For add-one, Amount 4 with maximum 5 gives 5 <= 5, so allowed; at 5 it is refused,
            // and a missing available modifier makes the lifted comparison false. Change-amount is
            // refused when the maximum equals max(1, minimum), e.g. minimum 0 and maximum 1.
            // Remove-one with minimum 2 needs Amount of at least 3.
            StartTracking(Tracker);
        }

        /// <summary>
        /// Overload without an available modifier; the rest of the setup is the same as above.
        /// </summary>
        public OrderItemSimpleModifierModel(
            Guid id,
            IOrderItemProductModel orderItemProduct,
            IOrderModel order,
            IChoiceBindingEntryBuilder choiceBindingEntry,
            IOrderPrices orderPrices = null)
            : base(id, orderItemProduct, order, choiceBindingEntry, orderPrices)
        {
            ChoiceBinding = choiceBindingEntry.SimpleChoiceBinding;
            // Copy-one does not call its base evaluator: it is true only when the parent exists,
            // can copy one and is in multiple selection.
            StartTracking(Tracker);
        }

        /// <summary>
        /// Creates a new choice-binding entry from the available modifier's binding through the
        /// order service and passes no order prices.
        /// </summary>
        public OrderItemSimpleModifierModel(
            Guid id,
            IOrderItemProductModel orderItemProduct,
            IOrderModel order,
            IAvailableSimpleModifierModel availableModifier)
            : this(
                id,
                orderItemProduct,
                order,
                Services.Orders.GetNewChoiceBindingEntry(id, availableModifier.ChoiceBinding),
                availableModifier,
                null)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Assigned only in the constructors.
        /// </summary>
        public IFixedSimpleChoiceBinding ChoiceBinding { get; }

        /// <summary>
        /// Only an optional add-on (minimum zero) may be unchecked.
        /// </summary>
        public override bool CanUncheck => ChoiceBinding.MinimumAmount == 0;

        #endregion

        #region Methods

        /// <summary>
        /// Price first, then the price-list document name and selectively applied discounts, each
        /// on its own line and only when present.
        /// </summary>
        public string GetTooltipMessage()
        {
            // The price goes through the money converter with the current culture before being
            // placed into the localized price format.
            var result = new StringBuilder()
                .AppendFormat(OrderScreenLocalResources.PriceFormat,
                    new DecimalToMoneyConverter().Convert(Price, typeof(string), null, CultureInfo.CurrentCulture));
            // A null document name or discount text adds no line, so with neither the tooltip is
            // the price line alone.
            if (PriceListDocumentName != null)
            {
                result.Append(Environment.NewLine);
                result.Append(PriceListDocumentName);
            }
            if (SelectivelyAppliedDiscounts != null)
            {
                result.Append(Environment.NewLine);
                result.Append(SelectivelyAppliedDiscounts);
            }

            // Lines are separated by the environment's newline.
            return result.ToString();
        }
        #endregion
    }
}
