using System;
using System.Collections.Generic;
using System.Windows;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// The mix line of a dish (its order item's HasMix): it has no amount of its own, follows the
    /// dish's State, and its Deleted comes from the item's MixDeleted (Update).
    /// </summary>
    internal sealed class OrderItemMixModel : OrderItemModel, IOrderItemMixModel
    {
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemMixModel> Tracker;

        private static readonly DependencyPropertyKey StatePropertyKey =
            DependencyPropertyHelper<OrderItemMixModel>.RegisterReadOnly(o => o.State);
        public static readonly DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;

        static OrderItemMixModel()
        {
            var productPath = ObjectPath.Create<OrderItemMixModel>(o => o.ParentProduct);
            // Like a comment line: no amount actions; copied only with its dish in a multiple
            // selection; deleted while the dish may be.
            Tracker = GetWrapperFor<OrderItemMixModel>()
                .AddDependency(StatePropertyKey, m => m.ParentProduct.State,
                               productPath.Combine(OrderItemWithChildrenModelBase.StateProperty))
                .OverrideDependency(CanChangeAmountPropertyKey, (m, b) => false)
                .OverrideDependency(CanAddOnePropertyKey, (m, b) => false)
                .OverrideDependency(CanRemoveOnePropertyKey, (m, b) => false)
                .OverrideDependency(CanCopyOnePropertyKey,
                                    (m, b) => m.ParentProduct.CanCopyOne && m.ParentProduct.InMultipleSelection,
                                    productPath.Combine(CanCopyOneProperty),
                                    productPath.Combine(InMultipleSelectionProperty))
                .OverrideDependency(CanDeletePropertyKey,
                                    (m, b) => m.ParentProduct.CanDelete && b(),
                                    productPath.Combine(CanDeleteProperty));
        }

        public OrderItemMixModel(Guid id, IOrderItemProductModel parentProduct, IOrderModel order) : base(id, order)
        {
            ParentProduct = parentProduct ?? throw new ArgumentNullException(nameof(parentProduct));
            LocalizedName = parentProduct.LocalizedName;
            StartTracking(Tracker);
        }

        public IOrderItemProductModel ParentProduct { get; }

        public OrderProductState State => (OrderProductState)GetValue(StateProperty);

        public bool IsPrinted => ParentProduct.IsPrinted;

        public override string Name => ParentProduct.Name;

        public override bool IsTimePayService => false;

        public override IReadOnlyList<IOrderItemModel> Children => throw new NotSupportedException();

        public override bool HasChildren => false;

        public override bool IncludeInLinearList => true;

        public void Update(bool deleted)
        {
            Deleted = deleted;
        }

        public override void SetDeleted()
        {
            Deleted = true;
        }
    }
}
