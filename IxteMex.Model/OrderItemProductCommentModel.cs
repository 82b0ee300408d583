/*
 * Models a comment attached to a product line of an order, with most of its derived state taken
 * from that product item. The static tracker mirrors the product's State, keeps the amount
 * commands off, and makes copy and delete depend on the product. The constructor needs a non-null
 * product and must assign it before tracking starts.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model
{
    /// <summary>
    /// Модель комментария для позиции заказа - комментария для продукта.
    /// </summary>
    internal sealed class OrderItemProductCommentModel : OrderItemCommentModelBase, IOrderItemProductCommentModel
    {
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemProductCommentModel> Tracker;

        static OrderItemProductCommentModel()
        {
            Tracker = GetWrapperFor<OrderItemProductCommentModel>();
            var productPath = ObjectPath.Create<OrderItemProductCommentModel>(o => o.Product);
            // Ignores the base evaluator and returns false, so the change-amount, add-one and
            // remove-one commands are never enabled for a comment.
            Func<OrderItemProductCommentModel, Func<bool>, bool> valueOverride = (_1, _2) => false;
            // State follows Product.State and is recomputed whenever the product's state changes.
            // Deletion is allowed only if the product can be deleted, this comment is in the Added
            // state, and the base rule also agrees.
            Tracker.AddDependency(
                StatePropertyKey,
                m => m.Product.State,
                productPath.Combine(OrderItemWithChildrenModelBase.StateProperty))
                    .OverrideDependency(CanChangeAmountPropertyKey, valueOverride)
                    .OverrideDependency(CanAddOnePropertyKey, valueOverride)
                    .OverrideDependency(CanRemoveOnePropertyKey, valueOverride)
                    .OverrideDependency(
                        CanCopyOnePropertyKey,
                        (model, func) =>
                        {
                            // Parent is the product item here, so copying follows that product's
                            // CanCopyOne and its multiple selection.
                            var order = model.Parent;
                            return order != null && order.CanCopyOne && order.InMultipleSelection;
                        },
                        productPath.Combine(CanCopyOneProperty),
                        StateProperty,
                        SelectedProperty)
                    .OverrideDependency(
                        CanDeletePropertyKey,
                        (m, baseEvaluator) =>  m.Parent.CanDelete && m.State == OrderProductState.Added && baseEvaluator(),
                        productPath.Combine(CanDeleteProperty),
                        StateProperty);
        }

        internal OrderItemProductCommentModel(IOrderItemProductModel orderItemProduct, IOrderModel order) : base(order)
        {
            if (orderItemProduct == null)
            {
                throw new ArgumentNullException(nameof(orderItemProduct));
            }
            // Product must be set before StartTracking, because the tracked expressions read
            // Product as soon as tracking begins.
            Product = orderItemProduct;
            StartTracking(Tracker);
        }

        public IOrderItemProductModel Product { get; }

        public override IOrderItemModel Parent => Product;

        public override ICookingOrderItemBuilder CookingOrderItem => Product.ProductOrderItem;

        public bool IsPrinted => Product.IsPrinted;
    }
}
