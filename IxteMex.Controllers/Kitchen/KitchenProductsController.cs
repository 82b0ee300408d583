/*
 * Kitchen display controllers turn shared UI events into changes on their screen models. The
 * by-columns controller reads the configured dish selection mode once, in its constructor, and
 * subscribes a matching set of handlers. In two of the modes a DispatcherTimer tells a long press
 * from a short one. Either the timer fires first and opens a popup, or a mouse-up stops it and
 * takes the short-press action. The timer, the pause-key token and the last selected item or block
 * are shared by these handlers, so only one press is tracked at a time. The by-products and
 * by-status controllers only forward clicks and scrolling to their models and reset the scroll
 * position when they are built.
 */
#region Using Directives

using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using JetBrains.Annotations;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces.Kitchen;
using IxteMex.Localization.Resources;
using IxteMex.Common.Ui.MvcFramework;
using static IxteMex.Common.Ui.MvcFramework.Events;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using DishesSelectionMode = Brarovo.CashServer.Services.Data.Kitchen.DishesSelectionMode;
using KitchenProductCookingStatus = Brarovo.CashServer.Services.KitchenProductCookingStatus;

#endregion

namespace IxteMex.Controllers.Kitchen
{
    /// <summary>
    /// Drives the by-columns screen. Which click handlers exist depends on the selection mode read
    /// at construction, and a later config change does not rewire them.
    /// </summary>
    [UsedImplicitly]
    internal sealed class KitchenProductsByColumnsController : KitchenProductsBaseController
    {
        readonly IKitchenProductsByColumnsModel model;
        /// <summary>
        /// Non-null only while a press is pending: set by StartClickTimer, cleared by
        /// StopClickTimer. Every press and release handler checks it first.
        /// </summary>
        DispatcherTimer timer;
        /// <summary>
        /// Captured when an item press starts the timer and read back by timer_Elapsed once the
        /// interval has passed.
        /// </summary>
        IKitchenBlockOrderItemModel lastSelectedItem;
        /// <summary>
        /// Block captured by a header press, read back by timerKithenBlock_Elapsed.
        /// </summary>
        IKitchenBlock lastSelectedKitchenBlock;
        /// <summary>
        /// Token from PauseKeyPress, held for the length of a press and disposed either by
        /// StopClickTimer or by DisposeCore.
        /// </summary>
        IDisposable pauseKeyPress;

        public KitchenProductsByColumnsController(IKitchenProductsByColumnsModel productsByOrderModel) : base(productsByOrderModel)
        {
            model = productsByOrderModel;

            Events.ShowKitchenDeliveryCommentMessageBoxPopup += Events_ShowKitchenDeliveryCommentMessageBoxPopup;
            Events.SetDishForKitchenProductCounter += Events_SetDishForKitchenProductCounter;

            // A mode not listed here subscribes no click handlers, so only the delivery comment
            // and product counter events are handled.
            switch (ServiceFactory.Instance.Config.DishesSelectionMode)
            {
                // A click on an item name or amount opens the item popup at once, and a group
                // actions request goes to the block popup.
                case DishesSelectionMode.ShortClickWithPopup:
                    Events.ShowKitchenItemsGroupActionsPopup += Events_ShowKitchenServeActionsPopup;
                    Events.KitchenProductItemClick += Events_KitchenProductItemClick;
                    Events.KitchenProductItemAmountClick += Events_KitchenProductItemClick;
                    break;
                // A click starts the timer, and the mouse-up decides. A release before the
                // interval opens the group popup; if the timer fires first, the item popup opens.
                case DishesSelectionMode.LongClickWithPopup:
                    Events.ShowKitchenItemsGroupActionsPopup += Events_ShowKitchenServeActionsPopup;
                    Events.KitchenProductItemMouseUp += Events_KitchenProductItemLongClickModeMouseUp;
                    Events.KitchenProductItemClick += Events_KitchenProductItemLongClick;
                    Events.KitchenProductItemAmountMouseUp += Events_KitchenProductItemLongClickModeMouseUp;
                    Events.KitchenProductItemAmountClick += Events_KitchenProductItemLongClick;
                    break;
                // Short presses change statuses without any popup, and long presses open popups.
                // The group actions request here starts the header timer instead of showing a
                // popup.
                case DishesSelectionMode.ShortClickNoPopup:
                    Events.KitchenItemsGroupHeaderMouseUp += Events_KitchenItemsGroupHeaderSilentClickModeMouseUp;
                    Events.ShowKitchenItemsGroupActionsPopup += Events_KitchenItemsGroupHeaderLongClick;
                    Events.KitchenProductItemMouseUp += Events_KitchenProductItemSilentClickModeMouseUp;
                    Events.KitchenProductItemClick += Events_KitchenProductItemLongClick;
                    Events.KitchenProductItemAmountMouseUp += Events_KitchenProductItemAmountSilentClickModeMouseUp;
                    Events.KitchenProductItemAmountClick += Events_KitchenProductItemLongClick;
                    Events.KitchenCourseItemClick += Events_KitchenCourseItemClick;
                    break;
            }
        }

        /// <summary>
        /// A second press while the timer runs is ignored, as are items from an adjacent section.
        /// The item is stored right after the timer starts, which is before any tick can run on the
        /// dispatcher.
        /// </summary>
        void Events_KitchenProductItemLongClick(object sender, ModelEventArgs<IKitchenBlockOrderItemModel> e)
        {
            if ((timer != null) || e.Model.OrderItem.IsFromAdjacentSection)
            {
                return;
            }
            StartClickTimer(timer_Elapsed);
            lastSelectedItem = e.Model;
        }

        /// <summary>
        /// Runs only if no mouse-up has stopped the timer within the interval. It stops the timer
        /// so the popup opens once per press.
        /// </summary>
        void timer_Elapsed(object sender, EventArgs eventArgs)
        {
            if (timer == null) return;
            UiDispatcher.ExecuteAsync(() => Events.OnShowKitchenProductActionsPopup(sender, lastSelectedItem));
            StopClickTimer(timer_Elapsed);
        }

        /// <summary>
        /// Header press in the silent mode, where the group actions event arrives here; it is
        /// ignored if another press is pending.
        /// </summary>
        void Events_KitchenItemsGroupHeaderLongClick(object sender, ModelEventArgs<IKitchenBlock> e)
        {
            if (timer != null)
            {
                return;
            }
            StartClickTimer(timerKithenBlock_Elapsed);
            lastSelectedKitchenBlock = e.Model;
        }

        /// <summary>
        /// Long header press: stopping comes first, then the block handler runs with its default of
        /// showing the popup.
        /// </summary>
        void timerKithenBlock_Elapsed(object sender, EventArgs eventArgs)
        {
            if (timer == null) return;
            StopClickTimer(timerKithenBlock_Elapsed);
            OnChangeKitchenBlockItemsStatus(lastSelectedKitchenBlock);
        }
        
        /// <summary>
        /// The handler passed here must be the same one later given to StopClickTimer, or it stays
        /// attached to the timer. Key presses stay paused until the press ends.
        /// </summary>
        void StartClickTimer(EventHandler action)
        {
            pauseKeyPress = Controller.ViewManager.PauseKeyPress();
            timer = new DispatcherTimer(DispatcherPriority.Normal)
            {
                Interval = Controller.Services.Config.KitchenSettings.LongClickDurationToSelectDish
            };
            timer.Tick += action;
            timer.Start();
        }

        /// <summary>
        /// Requires timer to be non-null, which is why every caller checks it first. Setting timer
        /// to null is what tells the other handlers that no press is pending.
        /// </summary>
        void StopClickTimer(EventHandler action)
        {
            if (pauseKeyPress != null)
            {
                pauseKeyPress.Dispose();
                pauseKeyPress = null;
            }
            timer.Tick -= action;
            timer.Stop();
            timer = null;
        }

        /// <summary>
        /// Releases the pause token, so key presses are not left paused if the controller is
        /// disposed in the middle of a press.
        /// </summary>
        protected override void DisposeCore()
        {
            base.DisposeCore();
            if (pauseKeyPress != null)
            {
                pauseKeyPress.Dispose();
                pauseKeyPress = null;
            }
        }

        /// <summary>
        /// A release while the timer still runs means a short press. For example, with a 500 ms
        /// interval, a release at 200 ms opens the parent block's group popup, while at 700 ms the
        /// tick has already opened the item popup and this returns.
        /// </summary>
        void Events_KitchenProductItemLongClickModeMouseUp(object sender, ModelEventArgs<IKitchenBlockOrderItemModel> e)
        {
            if (timer == null)
            {
                return;
            }
            StopClickTimer(timer_Elapsed);
            UiDispatcher.ExecuteAsync(() => Events.OnShowKitchenItemsGroupActionsPopup(sender, e.Model.ParentBlockItem));
        }

        /// <summary>
        /// Short press on an item name. The timer is stopped even for adjacent or deleted items, so
        /// their press ends cleanly. In recall mode the item popup opens; otherwise either the
        /// single dish or its whole block moves to the next status, depending on config.
        /// </summary>
        void Events_KitchenProductItemSilentClickModeMouseUp(object sender, ModelEventArgs<IKitchenBlockOrderItemModel> e)
        {
            if (timer == null)
            {
                return;
            }
            StopClickTimer(timer_Elapsed);

            if (e.Model.OrderItem.IsFromAdjacentSection || e.Model.OrderItem.Deleted)
            {
                return;
            }

            if (model.AllKitchenProducts.IsRecallMode)
            {
                UiDispatcher.ExecuteAsync(() => Events.OnShowKitchenProductActionsPopup(sender, e.Model));
            }
            else
            {
                if (ServiceFactory.Instance.Config.AllowChangeStatusSpecificDishByClickingName)
                    OnChangeKitchenItemStatus(e.Model.OrderItem);
                else
                    OnChangeKitchenBlockItemsStatus(e.Model.ParentBlockItem, true);
            }
        }

        /// <summary>
        /// Short press on the amount. With more than one portion, the popup lets the user pick.
        /// With one portion, click then mouse-up are raised inside one dispatched action, so no
        /// tick can fall between them, and the tap behaves like a short press on the name.
        /// </summary>
        void Events_KitchenProductItemAmountSilentClickModeMouseUp(object sender, ModelEventArgs<IKitchenBlockOrderItemModel> e)
        {
            if (timer == null)
            {
                return;
            }
            StopClickTimer(timer_Elapsed);

            if (e.Model.OrderItem.IsFromAdjacentSection || e.Model.OrderItem.Deleted)
            {
                return;
            }

            if (e.Model.Amount > 1)
            {
                UiDispatcher.ExecuteAsync(() => Events.OnShowKitchenProductActionsPopup(sender, e.Model));
            }
            else
            {
                UiDispatcher.ExecuteAsync(() =>
                {
                    Events.OnKitchenProductItemClick(this, e.Model);
                    Events.OnKitchenProductItemMouseUp(this, e.Model);
                });
            }
        }

        /// <summary>
        /// Short header press: in recall mode this shows the block popup; otherwise every block
        /// item moves on without a popup.
        /// </summary>
        void Events_KitchenItemsGroupHeaderSilentClickModeMouseUp(object sender, ModelEventArgs<IKitchenBlock> e)
        {
            if (timer == null)
            {
                return;
            }
            StopClickTimer(timerKithenBlock_Elapsed);

            OnChangeKitchenBlockItemsStatus(e.Model, !model.AllKitchenProducts.IsRecallMode);
        }

        /// <summary>
        /// Short-click mode: the popup opens on the click itself, with no timer involved.
        /// </summary>
        void Events_KitchenProductItemClick(object sender, ModelEventArgs<IKitchenBlockOrderItemModel> e)
        {
            if (e.Model.OrderItem.IsFromAdjacentSection)
            {
                return;
            }
            UiDispatcher.ExecuteAsync(() => Events.OnShowKitchenProductActionsPopup(sender, e.Model));
        }

        void Events_ShowKitchenServeActionsPopup(object sender, ModelEventArgs<IKitchenBlock> e)
        {
            OnChangeKitchenBlockItemsStatus(e.Model);
        }

        /// <summary>
        /// Moves on only the items of the clicked course in that block; ignored in recall mode.
        /// </summary>
        void Events_KitchenCourseItemClick(object sender, ModelEventArgs<IKitchenBlockCourseItemModel> e)
        {
            if (model.AllKitchenProducts.IsRecallMode)
            {
                return;
            }
            OnChangeKitchenBlockItemsStatus(e.Model.ParentBlockItem, true, e.Model.Course);
        }

        /// <summary>
        /// AsSequence wraps the single item so that it uses the same status operation as a block.
        /// </summary>
        void OnChangeKitchenItemStatus(IKitchenOrderItemModel item)
        {
            Log.Debug(item.Order.ToLogString() + ": trying to manually change " + item.ToLogString() + " to next status with a silent click");
            Controller.Controllers.GetKitchenStatusOperations().ChangeKitchenProductsStatusToNext(item.Order, item.AsSequence(), 
                                                                                                               model.AllKitchenProducts, this, isChangeRelativeToMinStatus: true);
        }

        /// <summary>
        /// A cancelled group returns before the selection is touched. Otherwise the blocks from
        /// GetKitchenBlocks are selected, then the items either move on directly or the popup
        /// opens.
        /// </summary>
        void OnChangeKitchenBlockItemsStatus(IKitchenBlock block, bool isChangeToNextStatusWithoutPopup = false, int? course = null)
        {
            var itemsGroup = block.ItemsGroup;
            // Cancelled (returned) groups are never changed or shown here, whatever the click mode.
            if (itemsGroup.Status.CookingStatus == KitchenProductCookingStatus.Cancelled)
            {
                return;
            }

            model.SelectBlocks(model.GetKitchenBlocks(block));
            if (isChangeToNextStatusWithoutPopup)
            {
                // For example, with course 2 and items of courses 1, 2, 2, plus one adjacent item
                // of course 2, the list holds the two own course-2 items. With no course given,
                // every non-adjacent item is kept.
                var nextSectionItems = block.ItemsGroup.Items.Where(i => !i.IsFromAdjacentSection
                                                                         && (!course.HasValue || i.Course == course)).ToList();
                Log.Debug(block.ItemsGroup.Order.ToLogString() + ": trying to manually change items " + String.Join(", ", nextSectionItems.Select(x => x.ToLogString())) + " to next status with a silent click");
                // False here, while the single-item path passes true: the block steps on from its
                // furthest item until every item can move.
                Controller.Controllers.GetKitchenStatusOperations().ChangeKitchenProductsStatusToNext(block.ItemsGroup.Order, nextSectionItems,
                                                                                                                  model.AllKitchenProducts, this, isChangeRelativeToMinStatus: false);
            }
            else
                Controller.ViewManager.ShowKitchenProductActionsPopup(model.AllKitchenProducts, itemsGroup, this);
        }


        /// <summary>
        /// Shows the delivery comment of the block's order in an OK message box.
        /// </summary>
        void Events_ShowKitchenDeliveryCommentMessageBoxPopup(object sender, ModelEventArgs<IKitchenBlock> e)
        {
            Controller.ViewManager.MessageBox.ShowOk(e.Model.ItemsGroup.Order.DeliveryComment, KitchenDisplayLocalResources.DeliveryCommentMessageBoxTitle);
        }

        /// <summary>
        /// The cast goes through object and throws InvalidCastException if the model does not also
        /// implement the by-order interface.
        /// </summary>
        void Events_SetDishForKitchenProductCounter(object sender, ModelEventArgs<IKitchenProductCounterModel> e)
        {
            ((IKitchenProductsByOrderModel)(object)model).SetDishForProductCounter(e.Model);
        }
        
        /// <summary>
        /// Hook run before the item popup, so the chosen block item is highlighted.
        /// </summary>
        protected override void OnBeforeShowKitchenProductActionsPopup(IKitchenBlockOrderItemModel selectedBlockItem)
        {
            model.SelectItem(selectedBlockItem);
        }
    }

    /// <summary>
    /// Drives the by-products screen: every item click opens the popup, with no timer and no
    /// adjacent-section check.
    /// </summary>
    [UsedImplicitly]
    internal sealed class KitchenProductsByProductsController : KitchenProductsBaseController
    {
        readonly IKitchenProductsByProductsModel model;

        public KitchenProductsByProductsController(IKitchenProductsByProductsModel productsByProductsModel)
            : base(productsByProductsModel)
        {
            model = productsByProductsModel;

            Events.KitchenProductItemClick += Events_KitchenProductItemClick;
            Events.ScrollDownOnProductsByProductsScreen += Events_ScrollDownOnProductsByProductsScreen;
            Events.ScrollUpOnProductsByProductsScreen += Events_ScrollUpOnProductsByProductsScreen;
            // The scroll reset is raised with a null sender when the controller is built.
            Events.OnResetKitchenDisplayScrollPosition(null);
        }

        /// <summary>
        /// Selects the underlying order item, not the block item that the by-columns screen
        /// selects.
        /// </summary>
        protected override void OnBeforeShowKitchenProductActionsPopup(IKitchenBlockOrderItemModel selectedBlockItem)
        {
            model.SelectItem(selectedBlockItem.OrderItem);
        }

        void Events_KitchenProductItemClick(object sender, ModelEventArgs<IKitchenBlockOrderItemModel> e)
        {
            UiDispatcher.ExecuteAsync(() => Events.OnShowKitchenProductActionsPopup(sender, e.Model));
        }

        void Events_ScrollDownOnProductsByProductsScreen(object sender, EventArgs e)
        {
            model.ScrollPageDown();
        }

        void Events_ScrollUpOnProductsByProductsScreen(object sender, RoutedEventArgs routedEventArgs)
        {
            model.ScrollPageUp();
        }
    }

    /// <summary>
    /// Drives the by-status screen: clicks only select a group, and the scroll buttons page the
    /// list.
    /// </summary>
    [UsedImplicitly]
    internal sealed class KitchenProductsByStatusController : KitchenProductsBaseController
    {
        readonly IKitchenProductsByStatusModel model;
        
        public KitchenProductsByStatusController(IKitchenProductsByStatusModel kitchenProductsByStatusModel)
            : base(kitchenProductsByStatusModel)
        {
            // The base constructor has already received the model by the time this check runs.
            if (kitchenProductsByStatusModel == null)
            {
                throw new ArgumentNullException("kitchenProductsByStatusModel");
            }

            model = kitchenProductsByStatusModel;
            // Subscribes to the same scroll events as the by-products screen, so both screens page
            // in response to them.
            Events.ScrollDownOnProductsByProductsScreen += Events_ScrollDownOnProductsByStatusScreen;
            Events.ScrollUpOnProductsByProductsScreen += Events_ScrollUpOnProductsByStatusScreen;
            Events.KitchenProductsByStatusItemClick += Events_KitchenProductsByStatusItemClick;
            
            Events.OnResetKitchenDisplayScrollPosition(null);
        }
        

        /// <summary>
        /// Selection only; no popup or status change follows a click on this screen.
        /// </summary>
        void Events_KitchenProductsByStatusItemClick(object sender, ModelEventArgs<IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel> e)
        {
            model.SelectItem(e.Model);
        }
        
        void Events_ScrollDownOnProductsByStatusScreen(object sender, EventArgs e)
        {
            model.ScrollPageDown();
        }

        void Events_ScrollUpOnProductsByStatusScreen(object sender, RoutedEventArgs routedEventArgs)
        {
            model.ScrollPageUp();
        }
    }
}
