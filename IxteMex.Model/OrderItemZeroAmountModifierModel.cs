/*
 * Models a zero-amount modifier under a product order item that also belongs to a group modifier.
 * Unlike the component and compound variants, its editing flags are live: the static tracker
 * derives CanChangeAmount, CanAddOne, CanRemoveOne and CanDelete from the parent product's
 * CanChangeAmount. State and Deleted follow the parent as in the other variants. The default
 * amount is simply the choice binding's own default amount.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;

namespace IxteMex.Model
{
    internal sealed class OrderItemZeroAmountModifierModel : OrderItemZeroAmountModifierModelBase, 
        IOrderItemZeroAmountModifierModel
    {
        #region Static members

        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemZeroAmountModifierModel> Tracker;

        static OrderItemZeroAmountModifierModel()
        {
            var parentPath = ObjectPath.Create((OrderItemZeroAmountModifierModel o) => o.Parent);
            // Shared by all four overrides below, so each of them recomputes when the parent's
            // CanChangeAmount changes.
            var parentCanChangeAmountPath = parentPath.Combine(CanChangeAmountProperty);

            Tracker = GetWrapperFor<OrderItemZeroAmountModifierModel>()
                .AddDependency(
                    StatePropertyKey,
                    m => m.Parent.State,
                    parentPath.Combine(OrderItemWithChildrenModelBase.StateProperty))
                .AddDependency(
                    DeletedPropertyKey,
                    m => m.Parent.Deleted,
                    parentPath.Combine(DeletedProperty))
                .OverrideDependency(
                    CanChangeAmountPropertyKey,
                    (m, _) => m.State == OrderProductState.Added && m.Parent.CanChangeAmount,
                    parentCanChangeAmountPath,
                    StateProperty)
                .OverrideDependency(
                    CanAddOnePropertyKey,
                    (m, _) => m.Parent.CanChangeAmount,
                    parentCanChangeAmountPath)
                .OverrideDependency(
                    CanRemoveOnePropertyKey,
                    (m, _) => m.Parent.CanChangeAmount,
                    parentCanChangeAmountPath)
                .OverrideDependency(
                    CanDeletePropertyKey,
                    (m, _) => m.Parent.CanChangeAmount,
                    parentCanChangeAmountPath);
        }

        #endregion

        #region Ctor and init
        
        public OrderItemZeroAmountModifierModel(Guid id, IOrderModel order, IOrderItemProductModel parent, 
            IOrderItemGroupModifierModel groupModifier, IFixedChildChoiceBinding choiceBinding,
            IProductGroup productGroup) : base(id, order, choiceBinding, productGroup)
        {
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));
            if (groupModifier == null)
                throw new ArgumentNullException(nameof(groupModifier));

            GroupModifier = groupModifier;
            Parent = parent;

            // Parent and GroupModifier are assigned first because the tracked evaluators read
            // Parent; no initial State or Deleted is passed in here, unlike the sibling models.
            StartTracking(Tracker);
        }

        #endregion

        #region Depndencies

        public IOrderItemGroupModifierModel GroupModifier { get; }

        public IOrderItemProductModel Parent { get; }

        #endregion

        #region OrderItemZeroAmountModifierModelBase overrides

        protected override int GetDefaultAmount()
        {
            return ChoiceBinding.DefaultAmount;
        }

        #endregion
    }
}
