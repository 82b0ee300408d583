/*
 * Models a comment line attached to a compound order item. Its state mirrors the compound's state
 * through a dependency tracker. Amount changes are switched off. Copying and deleting depend on
 * the compound's own permissions.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    internal sealed class OrderItemCompoundCommentModel : OrderItemCommentModelBase, IOrderItemCompoundCommentModel
    {
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemCompoundCommentModel> Tracker;

        static OrderItemCompoundCommentModel()
        {
            Tracker = GetWrapperFor<OrderItemCompoundCommentModel>();

            // ReSharper disable once InconsistentNaming
            var Compound = ObjectPath.Create<OrderItemCompoundCommentModel>(o => o.Compound);
            // This evaluator ignores both the model and the base evaluator, so any property it
            // overrides is always false.
            Func<OrderItemCompoundCommentModel, Func<bool>, bool> actionFalse = (_1, _2) => false;
            // Deletion requires the parent's CanDelete, a state of CookingStarted and the base
            // rule to all hold, and it is re-evaluated when the compound's CanDelete or this
            // model's State changes.
            Tracker.AddDependency(StatePropertyKey, m => m.Compound.State, Compound.Combine(OrderItemCompoundModel.StateProperty))
                .OverrideDependency(CanChangeAmountPropertyKey, actionFalse)
                .OverrideDependency(CanAddOnePropertyKey, actionFalse)
                .OverrideDependency(CanRemoveOnePropertyKey, actionFalse)
                .OverrideDependency(CanCopyOnePropertyKey, (model, func) =>
                {
                    var parent = model.Parent;
                    // A null parent yields false, and copying is allowed only while the parent
                    // both can copy one and is in multiple selection.
                    return parent?.CanCopyOne == true && parent.InMultipleSelection;
                }, Compound.Combine(CanCopyOneProperty), StateProperty)
                .OverrideDependency(CanDeletePropertyKey, (m, baseEvaluator) => m.Parent.CanDelete && m.State == OrderProductState.CookingStarted && baseEvaluator(), Compound.Combine(CanDeleteProperty), StateProperty);
        }

        internal OrderItemCompoundCommentModel(IOrderItemCompoundModel orderItemCompoundModel, IOrderModel order)
            : base(order)
        {
            if (orderItemCompoundModel == null)
                throw new ArgumentNullException(nameof(orderItemCompoundModel));
            // Compound must be set before StartTracking, because every tracked path reads through
            // it.
            Compound = orderItemCompoundModel;

            StartTracking(Tracker);
        }

        public IOrderItemCompoundModel Compound { get; }

        /// <summary>
        /// Parent and the cooking order item are both taken from the compound, so the comment
        /// shares its compound's order item builder.
        /// </summary>
        public override IOrderItemModel Parent => Compound;

        public override ICookingOrderItemBuilder CookingOrderItem => Compound.CompoundOrderItem;
    }
}
