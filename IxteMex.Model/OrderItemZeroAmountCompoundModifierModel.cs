/*
 * Models a zero-amount modifier on a compound order item, locked like the component variant: its
 * state and deleted flag mirror the parent compound and all four Can flags stay false. The type's
 * static tracker wires those dependencies once. The constructor checks the parent, copies the
 * parent, splittable flag, state and deleted flag, then starts tracking. The default amount comes
 * from the parent's own compound order item together with the choice binding and product group.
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
    internal sealed class OrderItemZeroAmountCompoundModifierModel : OrderItemZeroAmountModifierModelBase, 
        IOrderItemZeroAmountCompoundModifierModel
    {
        #region Static members

        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemZeroAmountCompoundModifierModel>
            Tracker;

        static OrderItemZeroAmountCompoundModifierModel()
        {
            // Path from this model to its parent; combined with the parent's property identifiers
            // it tells the tracker which parent changes should refresh State and Deleted.
            var parentPath = ObjectPath.Create((OrderItemZeroAmountCompoundModifierModel o) => o.Parent);

            Tracker = GetWrapperFor<OrderItemZeroAmountCompoundModifierModel>()
                .AddDependency(
                    StatePropertyKey,
                    m => m.Parent.State,
                    parentPath.Combine(OrderItemCompoundModel.StateProperty))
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
        
        public OrderItemZeroAmountCompoundModifierModel(Guid id, IOrderModel order,
            IOrderItemCompoundModel parent, IFixedChildChoiceBinding choiceBinding,
            IProductGroup productGroup, bool isSplittable, OrderProductState state) 
            : base(id, order, choiceBinding, productGroup)
        {
            // The check must come before parent.Deleted is read below, so a null parent fails with
            // an ArgumentNullException naming the argument.
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));

            Parent = parent;
            IsSplittable = isSplittable;
            State = state;
            Deleted = parent.Deleted;

            // Started after Parent is assigned because the tracked evaluators dereference Parent.
            StartTracking(Tracker);
        }

        #endregion

        #region IOrderItemZeroAmountCompoundModifierModel

        public IOrderItemCompoundModel Parent { get; }

        /// <summary>
        /// Fixed at construction; the getter-only property cannot change afterwards and the tracker
        /// has no dependency for it.
        /// </summary>
        public bool IsSplittable { get; }

        #endregion

        #region OrderItemZeroAmountModifierModelBase overrides

        protected override int GetDefaultAmount()
        {
            return DefaultAmountHelper.GetDefaultAmount(ChoiceBinding, Parent.CompoundOrderItem, ProductGroup);
        }

        #endregion
    }
}
