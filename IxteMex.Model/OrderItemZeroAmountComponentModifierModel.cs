/*
 * Models a zero-amount modifier attached to an order item component, whose state and deleted flag
 * follow that component and which can never be changed, added to, removed from or deleted. A
 * static tracker, built once for the type, maps State and Deleted to the parent's properties and
 * pins the four Can flags to false. Each instance assigns its parent, initial state and deleted
 * flag before starting that tracker. The default amount shown comes from the compound order item
 * two levels up, reached through the component's own parent.
 */
using System;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;

namespace IxteMex.Model
{
    internal sealed class OrderItemZeroAmountComponentModifierModel : OrderItemZeroAmountModifierModelBase,
        IOrderItemZeroAmountComponentModifierModel
    {
        #region Static members

        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemZeroAmountComponentModifierModel>
            Tracker;

        static OrderItemZeroAmountComponentModifierModel()
        {
            var parentPath = ObjectPath.Create((OrderItemZeroAmountComponentModifierModel o) => o.Parent);

            // The dependency paths name the parent's StateProperty and DeletedProperty, so a
            // change on the parent recomputes this model's State and Deleted; the four overrides
            // ignore the base evaluator and return false.
            Tracker = GetWrapperFor<OrderItemZeroAmountComponentModifierModel>()
                .AddDependency(
                    StatePropertyKey,
                    m => m.Parent.State,
                    parentPath.Combine(OrderItemComponentModel.StateProperty))
                .AddDependency(
                    DeletedPropertyKey,
                    m => m.Parent.Deleted,
                    parentPath.Combine(DeletedProperty))
                .OverrideDependency(CanChangeAmountPropertyKey, (m, baseEvaluator) => false)
                .OverrideDependency(CanDeletePropertyKey, (m, baseEvaluator) => false)
                .OverrideDependency(CanAddOnePropertyKey, (m, baseEvaluator) => false)
                .OverrideDependency(CanRemoveOnePropertyKey, (m, baseEvaluator) => false);
        }

        #endregion

        #region Ctor and init

        public OrderItemZeroAmountComponentModifierModel(
        Guid id,
        IOrderModel order,
        IOrderItemComponentModel parent,
        IFixedChildChoiceBinding choiceBinding,
        IProductGroup productGroup,
        OrderProductState state)
        : base(id, order, choiceBinding, productGroup)
        {
            Parent = parent;
            State = state;
            Deleted = parent.Deleted;

            // Tracking starts last because the tracked evaluators read Parent, which must already
            // be assigned.
            StartTracking(Tracker);
        }

        #endregion

        #region IOrderItemZeroAmountComponentModifierModel

        public IOrderItemComponentModel Parent { get; }

        #endregion

        #region OrderItemZeroAmountModifierModelBase overrides

        protected override int GetDefaultAmount()
        {
            // Parent.Parent walks from the component up to the item that holds the compound order
            // item, so the default depends on that compound, the choice binding and the product
            // group.
            return DefaultAmountHelper.GetDefaultAmount(ChoiceBinding, Parent.Parent.CompoundOrderItem,
                ProductGroup);
        }

        #endregion
    }
}
