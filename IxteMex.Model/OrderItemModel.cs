/*
 * Base model for one line of an order that exposes its editing permissions, its selection and its
 * deletion state as read-only dependency properties. A static tracker derives those properties
 * from the item's Deleted flag and from properties reached through its Order. The static
 * constructor registers every property and then builds the tracker from them; each instance starts
 * tracking in its constructor, and derived classes add to the same tracker through GetWrapperFor.
 * Order changes reach derived classes through OrderChanged only after InitFinished has run, and
 * InitFinished replays the current order once with a null previous order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Common.Ui;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.Utils;
using IxteMex.Model.DependencyTracking;

namespace IxteMex.Model
{
    /// <summary>
    /// The debugger shows each instance by its action-log text, which defaults to Name.
    /// </summary>
    [DebuggerDisplay("{ToActionLogString()}")]
    internal abstract class OrderItemModel : DisposableModelBase<OrderItemModel>, IActionLogDisplayable, IOrderItemModel
    {
        /// <summary>
        /// One tracker is shared by all instances and built once in the static constructor; each
        /// instance starts it in the constructor, and derived wrappers from GetWrapperFor add their
        /// rules to this same tracker.
        /// </summary>
        private static readonly DependenciesTracker<OrderItemModel> Tracker;

        /// <summary>
        /// Stays false until InitFinished runs; while it is false, Order change callbacks are
        /// ignored, so derived classes never see an order change before they finish their own
        /// setup.
        /// </summary>
        private bool inited;

        /// <summary>
        /// Every key and property field must be assigned before the tracker is built at the end,
        /// because AddDependency receives those field values; building the tracker earlier would
        /// pass nulls.
        /// </summary>
        static OrderItemModel() {
            CanAddOnePropertyKey = RegisterReadOnly(o => o.CanAddOne);
            CanAddOneProperty = CanAddOnePropertyKey.DependencyProperty;
            CanRemoveOnePropertyKey = RegisterReadOnly(o => o.CanRemoveOne);
            CanRemoveOneProperty = CanRemoveOnePropertyKey.DependencyProperty;
            CanCopyOnePropertyKey = RegisterReadOnly(o => o.CanCopyOne);
            CanCopyOneProperty = CanCopyOnePropertyKey.DependencyProperty;
            CanChangeAmountPropertyKey = RegisterReadOnly(o => o.CanChangeAmount);
            CanChangeAmountProperty = CanChangeAmountPropertyKey.DependencyProperty;
            CanDeletePropertyKey = RegisterReadOnly(o => o.CanDelete);
            CanDeleteProperty = CanDeletePropertyKey.DependencyProperty;

            LocalizedNamePropertyKey = RegisterReadOnly(o => o.LocalizedName);
            LocalizedNameProperty = LocalizedNamePropertyKey.DependencyProperty;
            DeletedPropertyKey = RegisterReadOnly(o => o.Deleted);
            DeletedProperty = DeletedPropertyKey.DependencyProperty;

            // Order and InMultipleSelection are writable and carry change callbacks; the rest are
            // read-only and are written only through their keys, by the tracker or by this class
            // and its subclasses.
            OrderProperty = Register(o => o.Order, OrderChanged_UpdateCache);
            InMultipleSelectionProperty = Register(o => o.InMultipleSelection, InMultipleSelectionChanged_UpdateCache);
            SelectedPropertyKey = RegisterReadOnly(o => o.Selected);
            SelectedProperty = SelectedPropertyKey.DependencyProperty;
            // The three time-pay-service flags default to false and have no rule in this tracker,
            // so they stay false unless a derived class sets them through the protected keys.
            CanStartTimePayServicePropertyKey = RegisterReadOnly(o => o.CanStartTimePayService, false);
            CanStartTimePayServiceProperty = CanStartTimePayServicePropertyKey.DependencyProperty;
            CanStopTimePayServicePropertyKey = RegisterReadOnly(o => o.CanStopTimePayService, false);
            CanStopTimePayServiceProperty = CanStopTimePayServicePropertyKey.DependencyProperty;
            CanChangeTimePayServiceTimeLimitPropertyKey = RegisterReadOnly(o => o.CanChangeTimePayServiceTimeLimit, false);
            CanChangeTimePayServiceTimeLimitProperty = CanChangeTimePayServiceTimeLimitPropertyKey.DependencyProperty;

            Tracker = new DependenciesTracker<OrderItemModel>();
            // Each entry names a derived property, the function that computes it and the paths it
            // depends on. CanChangeAmount, CanDelete, CanAddOne and CanRemoveOne share one rule:
            // not deleted and Order.IsEditable true, so a null Order gives false. Selected is true
            // when the order's SelectedItem is this item. CanCopyOne also requires the item to
            // implement IPrintedOrderItem with IsPrinted set, and Order?.IsEditable == true turns
            // a null order into false.
            Tracker.AddDependency(CanChangeAmountPropertyKey,
                                  item => !item.Deleted && item.Order != null && item.Order.IsEditable,
                                  DeletedProperty,
                                  new[] { ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.IsEditableProperty) })
                   .AddDependency(SelectedPropertyKey,
                                  item => item.Order != null && item.Order.SelectedItem == item,
                                  ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.SelectedItemProperty))
                   .AddDependency(CanDeletePropertyKey,
                                  m => !m.Deleted && m.Order != null && m.Order.IsEditable,
                                  DeletedProperty,
                                  new[] { ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.IsEditableProperty) })
                   .AddDependency(CanAddOnePropertyKey,
                                  item => (!item.Deleted) && (item.Order != null) && (item.Order.IsEditable),
                                  DeletedProperty,
                                  new[] { ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.IsEditableProperty) })
                   .AddDependency(CanRemoveOnePropertyKey,
                                  item => (!item.Deleted) && (item.Order != null) && (item.Order.IsEditable),
                                  DeletedProperty,
                                  new[] { ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.IsEditableProperty) })
                   .AddDependency(CanCopyOnePropertyKey,
                                  item => !item.Deleted && item is IPrintedOrderItem printedOrderItem
                                                        && printedOrderItem.IsPrinted
                                                        && item.Order?.IsEditable == true,
                                  DeletedProperty,
                                  new[] { ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.IsEditableProperty) });
        }

        /// <summary>
        /// Rejects a null order, so Order is set from construction until disposal clears it. Id and
        /// Order are assigned before StartTracking so the first evaluation of the rules sees the
        /// real order; this Order assignment happens while inited is false, so it does not reach
        /// OrderChanged.
        /// </summary>
        protected OrderItemModel(Guid id, IOrderModel order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            
            Id = id;
            Order = order;

            StartTracking(Tracker);
        }

        public Guid Id { get; }

        /// <summary>
        /// Derived classes call this once their own setup is done, and repeated calls do nothing.
        /// It calls OrderChanged(null, Order) once, so overrides handle the initial order the same
        /// way as a later move from no order.
        /// </summary>
        protected void InitFinished()
        {
            if (inited)
            {
                return;
            }

            inited = true;
            OrderChanged(null, Order);
        }

        /// <summary>
        /// Возвращает позицию позиции в списке "элементов заказа на экране".
        /// Если позиция не находится на экране, то возвращается -1.
        /// </summary>
        public int Position => Order.CurrentVisibleOrderItemsLinear.IndexOf(this);

        /// <summary>
        /// Runs through the InMultipleSelection change callback on each change of that flag.
        /// </summary>
        protected virtual void OnInMultipleSelectionChanged()
        {
        }

        /// <summary>
        /// This hook and the next two price hooks do nothing here, so items without price logic can
        /// leave them alone.
        /// </summary>
        public virtual void UpdatePredefinedPriceIfNeed()
        {
        }

        // Override this method when need update selling price accounting for priceList
        public virtual void UpdateSalePrice(IOrderPrices orderPrices = null)
        {
        }

        public virtual void SetPriceListDocumentId(Guid? priceListDocumentId)
        {
        }

        public abstract string Name { get; }

        public virtual bool IsWriteOffAvailable => true;

        public abstract bool IsTimePayService { get; }

        #region Overrides of DisposableModelBase<OrderItemModel>

        /// <summary>
        /// Forwards Order changes to OrderChanged only after InitFinished; earlier changes are
        /// dropped, because InitFinished replays the current order anyway.
        /// </summary>
        private void OrderChangedHandler([NotNull] DpChangedEventArgs<IOrderModel> e)
        {
            if (inited)
            {
                OrderChanged(e.OldValue, e.NewValue);
            }
        }

        /// <summary>
        /// The base behavior clears InMultipleSelection whenever the item's order changes once
        /// inited, including the change to null on disposal; an override that skips base keeps the
        /// old flag.
        /// </summary>
        protected virtual void OrderChanged(IOrderModel previousOrder, IOrderModel currentOrder)
        {
            InMultipleSelection = false;
        }

        /// <summary>
        /// Setting Order to null after base disposal fires the Order change callback, so
        /// OrderChanged can run with a null currentOrder and overrides must accept that; the
        /// tracked rules treat a null Order as false.
        /// </summary>
        protected override void DisposeCore()
        {
            base.DisposeCore();

            Order = null;
        }
        #endregion

        #region All values that depends on binding and should be up-do-date

        public bool CanAddOne
        {
            get { return (bool)GetValue(CanAddOneProperty); }
        }

        public bool CanRemoveOne
        {
            get { return (bool)GetValue(CanRemoveOneProperty); }
        }

        public bool CanCopyOne
        {
            get { return (bool)GetValue(CanCopyOneProperty); }
        }

        public bool CanChangeAmount
        {
            get { return (bool)GetValue(CanChangeAmountProperty); }
        }

        public bool CanDelete
        {
            get { return (bool)GetValue(CanDeleteProperty); }
        }

        /// <summary>
        /// These keys are protected, so derived classes can write these flags, while outside code
        /// only gets the read-only DependencyProperty.
        /// </summary>
        protected static readonly DependencyPropertyKey CanAddOnePropertyKey;
        public static readonly DependencyProperty CanAddOneProperty;

        protected static readonly DependencyPropertyKey CanRemoveOnePropertyKey;
        public static readonly DependencyProperty CanRemoveOneProperty;

        protected static readonly DependencyPropertyKey CanCopyOnePropertyKey;
        public static readonly DependencyProperty CanCopyOneProperty;

        protected static readonly DependencyPropertyKey CanChangeAmountPropertyKey;
        public static readonly DependencyProperty CanChangeAmountProperty;

        protected static readonly DependencyPropertyKey CanDeletePropertyKey;
        public static readonly DependencyProperty CanDeleteProperty;

        #endregion

        #region LocalizedName

        private static readonly DependencyPropertyKey LocalizedNamePropertyKey;
        public static readonly DependencyProperty LocalizedNameProperty;

        public string LocalizedName
        {
            get { return (string)GetValue(LocalizedNameProperty); }
            protected set { this.SetValue(LocalizedNamePropertyKey, value); }
        }

        #endregion

        #region Deleted

        /// <summary>
        /// The key is internal, so code elsewhere in this assembly can set Deleted as well as the
        /// protected setter; the permission rules recompute from it.
        /// </summary>
        internal static readonly DependencyPropertyKey DeletedPropertyKey;
        public static readonly DependencyProperty DeletedProperty;

        public bool Deleted
        {
            get { return (bool)GetValue(DeletedProperty); }
            protected set { base.SetValue(DeletedPropertyKey, value); }
        }

        public abstract void SetDeleted();

        #endregion

        #region Order

        public static readonly DependencyProperty OrderProperty;

        /// <summary>
        /// Publicly settable; each set goes through OrderChanged_UpdateCache, and the tracked flags
        /// re-evaluate through their Order paths.
        /// </summary>
        public IOrderModel Order
        {
            get { return (IOrderModel)GetValue(OrderProperty); }
            set { SetValue(OrderProperty, value); }
        }

        #endregion

        #region InMultipleSelection

        public static readonly DependencyProperty InMultipleSelectionProperty;

        public bool InMultipleSelection
        {
            get { return (bool)GetValue(InMultipleSelectionProperty); }
            set { base.SetValue(InMultipleSelectionProperty, value); }
        }

        #endregion

        #region Selected

        /// <summary>
        /// The key is private, so only the tracker rule built in the static constructor writes
        /// Selected.
        /// </summary>
        private static readonly DependencyPropertyKey SelectedPropertyKey;
        public static readonly DependencyProperty SelectedProperty;

        public bool Selected => (bool)GetValue(SelectedProperty);

        #endregion

        #region CanStartTimePayService

        protected static readonly DependencyPropertyKey CanStartTimePayServicePropertyKey;
        public static readonly DependencyProperty CanStartTimePayServiceProperty;

        public bool CanStartTimePayService => (bool)GetValue(CanStartTimePayServiceProperty);
        #endregion

        #region CanStopTimePayService

        protected static readonly DependencyPropertyKey CanStopTimePayServicePropertyKey;
        public static readonly DependencyProperty CanStopTimePayServiceProperty;

        public bool CanStopTimePayService => (bool)GetValue(CanStopTimePayServiceProperty);
        #endregion

        #region CanChangeTimePayServiceTimeLimit

        protected static readonly DependencyPropertyKey CanChangeTimePayServiceTimeLimitPropertyKey;
        public static readonly DependencyProperty CanChangeTimePayServiceTimeLimitProperty;

        public bool CanChangeTimePayServiceTimeLimit => (bool)GetValue(CanChangeTimePayServiceTimeLimitProperty);
        #endregion

        public abstract IReadOnlyList<IOrderItemModel> Children { get; }
        public abstract bool HasChildren { get; }
        public abstract bool IncludeInLinearList { get; }

        public virtual string ToActionLogString() => Name;

        /// <summary>
        /// Static callback registered for OrderProperty; it routes the change to the instance whose
        /// Order changed.
        /// </summary>
        private static void OrderChanged_UpdateCache(OrderItemModel self, DpChangedEventArgs<IOrderModel> e)
        {
            self.OrderChangedHandler(e);
        }

        private static void InMultipleSelectionChanged_UpdateCache(OrderItemModel self, DpChangedEventArgs<bool> e)
        {
            self.OnInMultipleSelectionChanged();
        }

        /// <summary>
        /// Gives derived classes a view of the shared tracker typed for their own members, so their
        /// rules run alongside the base ones; OrderItemModifierModelBase uses it for its
        /// parent-product rules.
        /// </summary>
        protected static IDependenciesTrackerInheritanceWrapper<TDerived> GetWrapperFor<TDerived>() where TDerived : OrderItemModel
        {
            return Tracker.GetWrapperFor<TDerived>();
        }
    }
}
