/*
 * Common base for zero-amount modifier models, which are leaf order items with no children and
 * cannot be deleted directly. It checks and stores the choice binding and product group, takes the
 * display name from the bound product, and exposes a read-only State dependency property that
 * subclasses or their trackers write. AmountString asks each subclass for its default amount
 * through the abstract GetDefaultAmount and formats it with the modifier helper.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Helpers;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;

namespace IxteMex.Model
{
    internal abstract class OrderItemZeroAmountModifierModelBase : OrderItemModel,
        IOrderItemZeroAmountModifierModelBase
    {
        /// <summary>
        /// Registered read-only with a default of Added; writing needs this key, which the derived
        /// trackers use, while outside code sees StateProperty.
        /// </summary>
        internal static readonly DependencyPropertyKey StatePropertyKey
            = DependencyPropertyHelper<OrderItemZeroAmountModifierModelBase>.RegisterReadOnly(
                m => m.State, OrderProductState.Added);

        public static readonly DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;

        protected OrderItemZeroAmountModifierModelBase(
        Guid id,
        IOrderModel order,
        IFixedChildChoiceBinding choiceBinding,
        IProductGroup productGroup)
        : base(id, order)
        {
            if (choiceBinding == null)
                throw new ArgumentNullException(nameof(choiceBinding));
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));

            ChoiceBinding = choiceBinding;
            ProductGroup = productGroup;
        }

        #region IOrderItemZeroAmountModifierModelBase

        public IFixedChildChoiceBinding ChoiceBinding { get; }

        public IProductGroup ProductGroup { get; }

        #endregion

        #region IOrderItemCompoundModifierViewModel

        public override string Name => ChoiceBinding.Product.Name;

        #endregion
        
        #region IOrderItemModel

        public override IReadOnlyList<IOrderItemModel> Children
        {
            // Reading this throws NotSupportedException, so code walking the item tree has to
            // check HasChildren, which is false here, first.
            get { throw new NotSupportedException(); }
        }

        public override bool HasChildren => false;

        public override bool IncludeInLinearList => true;

        public string AmountString
        {
            get
            {
                int defaultAmount = GetDefaultAmount();
                // The amount passed is always zero and the item is never treated as paid; the text
                // depends on the default amount, whether the binding hides default amounts and
                // whether the amount is independent of the parent's.
                return ModifiersHelper.CalculateModifierAmountString(
                    decimal.Zero, defaultAmount, ChoiceBinding.HideIfDefaultAmount,
                isPaid: false, ChoiceBinding.AmountIndependentOfParentAmount);
            }
        }

        public override bool IsTimePayService => false;

        public override void SetDeleted()
        {
            // Deleting these items directly throws; the component and compound subclasses take
            // their Deleted flag from the parent instead.
            throw new NotSupportedException();
        }

        #endregion

        #region IOrderItemWithDishModelBase

        public OrderProductState State
        {
            get { return (OrderProductState) GetValue(StateProperty); }
            protected set { SetValue(StatePropertyKey, value); }
        }

        #endregion

        protected abstract int GetDefaultAmount();
    }
}
