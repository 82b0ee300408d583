/*
 * Base controller for kitchen product screens: it turns shared UI events into navigation and
 * popups, and holds order item processing-status changes in a delayed batch before sending them.
 * StartOrChangeItemsProcessingStatusTimer builds one pending batch per order, new status and
 * kitchen, sending the earlier batch first whenever one of those differs. The timer tick, or
 * disposal, sends the batch through the kitchen status operations and clears it.
 * CancelDelayedProcessingStatusChanging removes items from the batch and drops the batch once it
 * is empty. The model supplies the product collection passed to popups and status operations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using Brarovo.CashServer.Services.Data;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces.Kitchen;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.MvcFramework;
using Events = IxteMex.Common.Ui.MvcFramework.Events;

namespace IxteMex.Controllers.Kitchen
{
    internal abstract class KitchenProductsBaseController : Core.Controller, IKitchenScreenController
    {
        private readonly IKitchenProductsBaseModel model;

        /// <summary>
        /// Shared by the start, tick, cancel and dispose paths; a null batch means no change is
        /// waiting.
        /// </summary>
        private readonly DispatcherTimer delayedStatusChangeTimer;
        private DelayedOrderItemsProcessingStatus delayedStatusChangeItems;

        protected KitchenProductsBaseController(IKitchenProductsBaseModel kitchenProductsModel)
        {
            if (kitchenProductsModel == null)
                throw new ArgumentNullException(nameof(kitchenProductsModel));
            this.model = kitchenProductsModel;
            // The subscription is registered with AddDisposable, so it ends with the controller.
            this.AddDisposable(Services.Config.KitchenSettings.SettingsChanged.Subscribe(_ => kitchenProductsModel.ResetSelection()));

            Events.ShowKitchenProductActionsPopup += Events_ShowKitchenProductActionsPopup;
            Events.ShowKitchenProductsFilterEditPopup += Events_ShowKitchenProductsFilterEditPopup;
            Events.ResetKitchenDisplayScrollPosition += Events_ResetKitchenDisplayScrollPosition;
            Events.ShowKitchenProductsByProductsScreen += Events_ShowKitchenProductsByProductsScreen;
            Events.ShowKitchenProductsByServeScreen += Events_ShowKitchenProductsByServeScreen;
            Events.ShowKitchenProductsByOrderScreen += Events_ShowKitchenProductsByOrderScreen;
            Events.ShowKitchenFutureOrdersItemsPopup += Events_ShowKitchenFutureOrdersItemsPopup;

            // No interval is set here; StartOrChangeItemsProcessingStatusTimer sets it from the
            // cafe setup before every start.
            delayedStatusChangeTimer = new DispatcherTimer();
            delayedStatusChangeTimer.Tick += (o, i) => OnDelayedStatusChangeTick();
        }

        protected override void DisposeCore()
        {
            base.DisposeCore();
            
            // A batch still waiting at disposal is sent at once rather than dropped.
            if (delayedStatusChangeItems != null)
            {
                OnDelayedStatusChangeTick();
            }
        }

        public void StartOrChangeItemsProcessingStatusTimer(
            IReadOnlyCollection<(IKitchenOrderItemModel, decimal)> allDelayedItems,
            ProductProcessingStatus newStatus,
            IKitchenOrderModel order)
        {
            // The ordering key is false only for the group whose kitchen matches the pending
            // batch. If false sorts first, that group merges into the batch before another
            // kitchen's group forces it to be sent.
            foreach (var separateItems in allDelayedItems.GroupBy(i => i.Item1.KitchenOrderItem.Kitchen).BinaryOrderBy(g => g.Key != delayedStatusChangeItems?.Kitchen))
            {
                // For example, take a pending batch for kitchen A and a call with groups for A and
                // B under the same order and status. A merges without a send. B differs in
                // kitchen, so the A batch is sent, and only B stays pending.
                if (delayedStatusChangeItems != null
                    && (delayedStatusChangeItems.Order.Id != order.Id || delayedStatusChangeItems.NewStatus != newStatus || delayedStatusChangeItems.Kitchen != separateItems.Key))
                {
                    OnDelayedStatusChangeTick();
                }

                // After a send the field is null, so the new batch holds only this group;
                // otherwise the group is appended to the existing items.
                delayedStatusChangeItems = delayedStatusChangeItems != null
                    ? new DelayedOrderItemsProcessingStatus(order, delayedStatusChangeItems.SeparateItems.Concat(separateItems).ToList(), newStatus, separateItems.Key)
                    : new DelayedOrderItemsProcessingStatus(order, separateItems.ToList(), newStatus, separateItems.Key);
            }

            // The interval is set and the timer started on every call, so the delay counts from
            // the latest call. If the input is empty and nothing is pending, the tick finds
            // nothing to send.
            this.delayedStatusChangeTimer.Interval = Services.Config.CafeSetup.Instance.CookingCompleteChequePrintDelay;
            this.delayedStatusChangeTimer.Start();
        }

        private void OnDelayedStatusChangeTick()
        {
            if (delayedStatusChangeItems == null)
                return;

            // The timer is stopped first so a batch is sent once and not again on the next tick.
            this.delayedStatusChangeTimer.Stop();
            var savedItem = delayedStatusChangeItems;
            Controllers.GetKitchenStatusOperations()
                .SetKitchenProductsStatus(savedItem.Order, savedItem.SeparateItems, savedItem.NewStatus, AllKitchenProducts);

            // Cleared only after the send, so a later start call begins a fresh batch.
            delayedStatusChangeItems = null;
        }

        public void CancelDelayedProcessingStatusChanging(IEnumerable<Guid> delayedItemsProcessingStatusId)
        {
            if (delayedStatusChangeItems == null)
                return;

            // Matching is by each item model's Id. The batch is rebuilt because its properties are
            // read-only.
            var idsToRemove = delayedItemsProcessingStatusId.ToHashSet();
            var oldItem = delayedStatusChangeItems;
            delayedStatusChangeItems = new DelayedOrderItemsProcessingStatus(
                oldItem.Order, 
                oldItem.SeparateItems.Where(x => !idsToRemove.Contains(x.Item1.Id)).ToList(),
                oldItem.NewStatus,
                oldItem.Kitchen);
            
            // If items remain, the timer keeps running with its current deadline.
            if (delayedStatusChangeItems.SeparateItems.Any())
                return;

            // An emptied batch is discarded and the timer stopped, so no empty status change is
            // sent.
            this.delayedStatusChangeTimer.Stop();
            delayedStatusChangeItems = null;
        }

        private void Events_ShowKitchenProductActionsPopup(
            object sender,
            ModelEventArgs<IKitchenBlockOrderItemModel> e)
        {
            IKitchenBlockOrderItemModel selectedBlockItem = e.Model;
            IKitchenOrderItemModel orderItem = selectedBlockItem.OrderItem;
            // Deleted order items open no actions popup.
            if (orderItem.Deleted)
                return;

            OnBeforeShowKitchenProductActionsPopup(selectedBlockItem);

            ViewManager.ShowKitchenProductActionsPopup(model.AllKitchenProducts, orderItem, this);
        }

        /// <summary>
        /// Hook for derived screens, called before the popup opens; it does nothing here.
        /// </summary>
        protected virtual void OnBeforeShowKitchenProductActionsPopup(IKitchenBlockOrderItemModel selectedBlockItem)
        {
        }

        private void Events_ShowKitchenProductsFilterEditPopup(
            object sender,
            EventArgs e)
        {
            ViewManager.ShowKitchenProductsFilterEditPopup(this.AllKitchenProducts);
        }

        private void Events_ResetKitchenDisplayScrollPosition(object sender, EventArgs e)
        {
            this.model.ResetSelection();
        }

        private void Events_ShowKitchenProductsByOrderScreen(object sender, EventArgs e)
        {
            ViewManager.NavigateToKitchenProductsByOrder(false);
        }

        private void Events_ShowKitchenProductsByServeScreen(object sender, EventArgs e)
        {
            ViewManager.NavigateToKitchenProductsByServe(false);
        }

        private void Events_ShowKitchenFutureOrdersItemsPopup(object sender, RoutedEventArgs e)
        {
            ViewManager.ShowKitchenFutureOrdersItemsPopup(ModelFactory.GetKitchenFutureOrdersItems());
        }

        private void Events_ShowKitchenProductsByProductsScreen(
            object sender,
            EventArgs e)
        {
            // The kitchen setting picks between the status-grouped view and the plain products
            // view.
            if (!Services.Config.KitchenSettings.EnableKitchenProductsGroupingByStatus)
            {
                ViewManager.NavigateToKitchenProductsByProducts(false);
                return;
            }
            ViewManager.NavigateToKitchenProductsByStatus(false);
        }

        private IAllKitchenProductsModel AllKitchenProducts => this.model.AllKitchenProducts;
        
        /// <summary>
        /// Immutable snapshot of one pending change: one order, one status, one kitchen and the
        /// items with their decimal amounts. The order and kitchen must be non-null.
        /// </summary>
        private sealed class DelayedOrderItemsProcessingStatus
        {
            public DelayedOrderItemsProcessingStatus(
                IKitchenOrderModel order,
                IReadOnlyCollection<(IKitchenOrderItemModel, decimal)> separateItems,
                ProductProcessingStatus newStatus,
                IRestaurantSection kitchen)
            {
                if (order == null)
                    throw new ArgumentNullException(nameof(order));
                if (kitchen == null)
                    throw new ArgumentNullException(nameof(kitchen));
                Order = order;
                SeparateItems = separateItems;
                NewStatus = newStatus;
                Kitchen = kitchen;
            }

            public IKitchenOrderModel Order { get; }
            public IReadOnlyCollection<(IKitchenOrderItemModel, decimal)> SeparateItems { get; }
            public ProductProcessingStatus NewStatus { get; }
            public IRestaurantSection Kitchen { get; }
        }
    }
}
