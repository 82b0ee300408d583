using System;
using System.Collections.Generic;
using System.Windows;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;

namespace IxteMex.Model
{
    /// <summary>
    /// A guest row of the order tree. Its dishes, compounds and combos are the order's ones whose
    /// Guest is this guest (the filters follow the items' Guest properties); the tree shows them
    /// by order rank. The name and rank come from the order's guest (Update).
    /// </summary>
    internal sealed class OrderItemGuestModel : OrderItemModel, IOrderItemGuestModel
    {
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemGuestModel> Tracker;

        private static readonly DependencyPropertyKey NamePropertyKey =
            DependencyPropertyHelper<OrderItemGuestModel>.RegisterReadOnly(o => o.Name);
        public static readonly DependencyProperty NameProperty = NamePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsCurrentGuestPropertyKey =
            DependencyPropertyHelper<OrderItemGuestModel>.RegisterReadOnly(o => o.IsCurrentGuest);
        public static readonly DependencyProperty IsCurrentGuestProperty = IsCurrentGuestPropertyKey.DependencyProperty;

        /// <summary>
        /// Orders a guest's items as they were added: by the rank of their order entity.
        /// </summary>
        public static readonly IComparer<IOrderItemModel> GuestOrderItemsComparer = new GuestChildrenComparer();

        private readonly ReadOnlyFilterCollection<IOrderItemWithChildrenModelBase> products;
        private readonly ReadOnlyFilterCollection<IOrderItemRootModel> productsWithCompounds;
        private readonly ReadOnlyFilterCollection<IOrderItemModel> productsWithCompoundsAndCombos;
        private readonly ReadOnlySortingObservableCollection<IOrderItemModel> children;

        static OrderItemGuestModel()
        {
            // A guest row is never edited like a dish: no amount actions and no deletion (the
            // order removes guests itself).
            Tracker = GetWrapperFor<OrderItemGuestModel>()
                .AddDependency(IsCurrentGuestPropertyKey,
                               m => m.Order != null && m.Order.CurrentGuest == m,
                               ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.CurrentGuestProperty))
                .OverrideDependency(CanChangeAmountPropertyKey, (m, b) => false)
                .OverrideDependency(CanAddOnePropertyKey, (m, b) => false)
                .OverrideDependency(CanRemoveOnePropertyKey, (m, b) => false)
                .OverrideDependency(CanDeletePropertyKey, (m, b) => false);
        }

        public OrderItemGuestModel(Guid id, IOrderModel order) : base(id, order)
        {
            products = AddDisposable(ReadOnlyFilterCollection<IOrderItemWithChildrenModelBase>.Create(
                order.Products, p => p.Guest == this, OrderItemWithChildrenModelBase.GuestProperty));
            productsWithCompounds = AddDisposable(ReadOnlyFilterCollection<IOrderItemRootModel>.Create(
                order.ProductsWithCompounds, p => p.GetGuest() == this,
                OrderItemWithChildrenModelBase.GuestProperty, OrderItemCompoundModel.GuestProperty));
            productsWithCompoundsAndCombos = AddDisposable(ReadOnlyFilterCollection<IOrderItemModel>.Create(
                order.ProductsWithCompoundsAndCombos, p => p.GetGuest() == this,
                OrderItemWithChildrenModelBase.GuestProperty, OrderItemCompoundModel.GuestProperty, OrderItemComboModel.GuestProperty));
            children = AddDisposable(ReadOnlySortingObservableCollection<IOrderItemModel>.Create(productsWithCompoundsAndCombos, GuestOrderItemsComparer));
            StartTracking(Tracker);
        }

        public IBaseOrderGuest BaseOrderGuest { get; private set; }

        public IReadOnlyObservableCollection<IOrderItemWithChildrenModelBase> Products => products;

        public IReadOnlyObservableCollection<IOrderItemRootModel> ProductsWithCompounds => productsWithCompounds;

        public IReadOnlyObservableCollection<IOrderItemModel> ProductsWithCompoundsAndCombos => productsWithCompoundsAndCombos;

        public bool IsCurrentGuest => (bool)GetValue(IsCurrentGuestProperty);

        public override string Name => (string)GetValue(NameProperty);

        public override bool IsTimePayService => false;

        public override IReadOnlyList<IOrderItemModel> Children => children;

        /// <summary>
        /// Always true: an empty guest still shows as a group header.
        /// </summary>
        public override bool HasChildren => true;

        public override bool IncludeInLinearList => true;

        /// <summary>
        /// Takes the order's guest (a newer copy of the same guest on an order update).
        /// </summary>
        public void Update(IBaseOrderGuest guest)
        {
            BaseOrderGuest = guest ?? throw new ArgumentNullException(nameof(guest));
            SetValue(NamePropertyKey, guest.Name);
            LocalizedName = guest.Name;
        }

        /// <summary>
        /// Renames the guest in the order too, so the saved order keeps the name shown.
        /// </summary>
        public void SetName(string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));

            BaseOrderGuest.Name = name;
            SetValue(NamePropertyKey, name);
            LocalizedName = name;
        }

        /// <summary>
        /// A guest leaves the order through the order's guest removal, never as a deleted row.
        /// </summary>
        public override void SetDeleted()
        {
            throw new NotSupportedException("OrderItemGuestModel does not support deletion");
        }

        private sealed class GuestChildrenComparer : IComparer<IOrderItemModel>
        {
            public int Compare(IOrderItemModel x, IOrderItemModel y)
            {
                return GetRank(x).CompareTo(GetRank(y));
            }

            private static int GetRank(IOrderItemModel item)
            {
                switch (item)
                {
                    case null:
                        throw new ArgumentNullException(nameof(item));
                    case IOrderItemWithChildrenModelBase withChildren:
                        return withChildren.BaseOrderItem.OrderRank;
                    case IOrderItemCompoundModel compound:
                        return compound.CompoundOrderItem.OrderRank;
                    default:
                        return ((IOrderItemComboModel)item).BaseOrderCombo.OrderRank;
                }
            }
        }
    }
}
