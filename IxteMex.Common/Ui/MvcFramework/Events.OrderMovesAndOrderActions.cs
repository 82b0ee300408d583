/*
 * Publishes UI notifications about orders and dishes as static events on the shared Events class.
 * The notifications cover moving dishes between guests, orders, tabs and waiters, merging orders,
 * guest count, dish prices, the stop list, stickers, client cards, tare, incoming invoices, bills,
 * printing, payment, customer info and banquets. Each notification is tied to one key: a pair of
 * On methods raise it through RaiseEvent with that key and the event's name, a public event
 * attaches ordinary handlers with AddHandler and RemoveHandler, and an internal Preview event
 * attaches handlers to the same key with AddPreviewHandler and RemovePreviewHandler. Because
 * everything is static, a publisher and its subscribers need no reference to each other, only to
 * this class.
 */
using System;
using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework
{
// ReSharper disable RedundantNameQualifier
    public static partial class Events
    {
        /// <summary>
        /// Custom accessors mean the compiler generates no delegate field for this event, so every
        /// subscription is handed to the preview helpers under the equal-parts split key. Being
        /// internal, only code in this assembly can attach here.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestMoveSplitIntoEqualParts
        {
            // The value goes to AddPreviewHandler unchanged. The accessor makes no null check of
            // its own, so any handling of a null handler is left to that helper.
            add { AddPreviewHandler(MoveDishesToAnotherGuestMoveSplitIntoEqualPartsKey, value); }
            remove { RemovePreviewHandler(MoveDishesToAnotherGuestMoveSplitIntoEqualPartsKey, value); }
        }

        /// <summary>
        /// Raises the split notification with the caller's own args. The key selects the handlers,
        /// and the literal string repeats the event's name, so a rename means changing the key, the
        /// string and both overloads together.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestSplit(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MoveDishesToAnotherGuestSplitKey, "MoveDishesToAnotherGuestSplit", sender, e);
        }

        /// <summary>
        /// Overload for callers with no RoutedEventArgs of their own. It keeps the same key and
        /// name as the two-argument form, so handlers can only tell the two apart by what arrives
        /// in e.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestSplit(object sender)
        {
            // RoutedEventArgsEmpty stands in for the args. Any handler that writes to e would be
            // writing to whatever that member returns, not to an object made for this raise.
            RaiseEvent(MoveDishesToAnotherGuestSplitKey, "MoveDishesToAnotherGuestSplit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription point. The += and -= operators call AddHandler and RemoveHandler
        /// with the split key, so this event holds no handler list of its own.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestSplit
        {
            add { AddHandler(MoveDishesToAnotherGuestSplitKey, value); }
            remove { RemoveHandler(MoveDishesToAnotherGuestSplitKey, value); }
        }
        /// <summary>
        /// Shares MoveDishesToAnotherGuestSplitKey with the public event but goes through the
        /// preview helpers. A handler attached here must be detached with -= on this same preview
        /// event, which calls RemovePreviewHandler, not RemoveHandler.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestSplit
        {
            add { AddPreviewHandler(MoveDishesToAnotherGuestSplitKey, value); }
            remove { RemovePreviewHandler(MoveDishesToAnotherGuestSplitKey, value); }
        }

        /// <summary>
        /// Add-guest notification with caller args. As with every pair in this file, the string
        /// passed to RaiseEvent is exactly the event's name.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestAddGuest(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MoveDishesToAnotherGuestAddGuestKey, "MoveDishesToAnotherGuestAddGuest", sender, e);
        }

        public static void OnMoveDishesToAnotherGuestAddGuest(object sender)
        {
            // Sender-only form of the add-guest raise. The args slot is filled with
            // RoutedEventArgsEmpty.
            RaiseEvent(MoveDishesToAnotherGuestAddGuestKey, "MoveDishesToAnotherGuestAddGuest", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Attaching to the add-guest event registers the handler under
        /// MoveDishesToAnotherGuestAddGuestKey. Detaching needs the same key, which the remove
        /// accessor supplies.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestAddGuest
        {
            add { AddHandler(MoveDishesToAnotherGuestAddGuestKey, value); }
            remove { RemoveHandler(MoveDishesToAnotherGuestAddGuestKey, value); }
        }

        /// <summary>
        /// Internal preview counterpart of the add-guest event. Code outside this assembly can
        /// subscribe only to the public event above.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestAddGuest
        {
            add { AddPreviewHandler(MoveDishesToAnotherGuestAddGuestKey, value); }
            remove { RemovePreviewHandler(MoveDishesToAnotherGuestAddGuestKey, value); }
        }

        /// <summary>
        /// Remove-guest notification. It has its own key, separate from add-guest, so handlers of
        /// one are registered apart from handlers of the other.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestRemoveGuest(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MoveDishesToAnotherGuestRemoveGuestKey, "MoveDishesToAnotherGuestRemoveGuest", sender, e);
        }

        public static void OnMoveDishesToAnotherGuestRemoveGuest(object sender)
        {
            RaiseEvent(MoveDishesToAnotherGuestRemoveGuestKey, "MoveDishesToAnotherGuestRemoveGuest", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public remove-guest event, wired to MoveDishesToAnotherGuestRemoveGuestKey through
        /// AddHandler and RemoveHandler.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestRemoveGuest
        {
            add { AddHandler(MoveDishesToAnotherGuestRemoveGuestKey, value); }
            remove { RemoveHandler(MoveDishesToAnotherGuestRemoveGuestKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestRemoveGuest
        {
            add { AddPreviewHandler(MoveDishesToAnotherGuestRemoveGuestKey, value); }
            remove { RemovePreviewHandler(MoveDishesToAnotherGuestRemoveGuestKey, value); }
        }

        /// <summary>
        /// Bill notification for the move-dishes-to-another-guest flow. It uses
        /// MoveDishesToAnotherGuestBillKey, which differs from OrderBillKey further down, so the
        /// two bill events are registered and raised under separate keys.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestBill(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MoveDishesToAnotherGuestBillKey, "MoveDishesToAnotherGuestBill", sender, e);
        }

        public static void OnMoveDishesToAnotherGuestBill(object sender)
        {
            RaiseEvent(MoveDishesToAnotherGuestBillKey, "MoveDishesToAnotherGuestBill", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers to this event are filed under the move-dishes bill key. They are not
        /// attached to OrderBill just because the names look alike.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestBill
        {
            add { AddHandler(MoveDishesToAnotherGuestBillKey, value); }
            remove { RemoveHandler(MoveDishesToAnotherGuestBillKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestBill
        {
            add { AddPreviewHandler(MoveDishesToAnotherGuestBillKey, value); }
            remove { RemovePreviewHandler(MoveDishesToAnotherGuestBillKey, value); }
        }

        /// <summary>
        /// Order notification within the same move-dishes group, raised under
        /// MoveDishesToAnotherGuestOrderKey.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestOrder(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MoveDishesToAnotherGuestOrderKey, "MoveDishesToAnotherGuestOrder", sender, e);
        }

        public static void OnMoveDishesToAnotherGuestOrder(object sender)
        {
            RaiseEvent(MoveDishesToAnotherGuestOrderKey, "MoveDishesToAnotherGuestOrder", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event for the order step. Add and remove both pass
        /// MoveDishesToAnotherGuestOrderKey, keeping the two accessors symmetric.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestOrder
        {
            add { AddHandler(MoveDishesToAnotherGuestOrderKey, value); }
            remove { RemoveHandler(MoveDishesToAnotherGuestOrderKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestOrder
        {
            add { AddPreviewHandler(MoveDishesToAnotherGuestOrderKey, value); }
            remove { RemovePreviewHandler(MoveDishesToAnotherGuestOrderKey, value); }
        }

        /// <summary>
        /// Confirmation notification of the move-dishes group, raised with caller args under
        /// MoveDishesToAnotherGuestOkKey.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestOk(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MoveDishesToAnotherGuestOkKey, "MoveDishesToAnotherGuestOk", sender, e);
        }

        public static void OnMoveDishesToAnotherGuestOk(object sender)
        {
            RaiseEvent(MoveDishesToAnotherGuestOkKey, "MoveDishesToAnotherGuestOk", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestOk
        {
            add { AddHandler(MoveDishesToAnotherGuestOkKey, value); }
            remove { RemoveHandler(MoveDishesToAnotherGuestOkKey, value); }
        }

        /// <summary>
        /// Internal preview registration for the confirmation key, reached through the preview
        /// helpers rather than AddHandler.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestOk
        {
            add { AddPreviewHandler(MoveDishesToAnotherGuestOkKey, value); }
            remove { RemovePreviewHandler(MoveDishesToAnotherGuestOkKey, value); }
        }

        /// <summary>
        /// Raises the merge notification. Only the key and the literal name distinguish it from its
        /// neighbours, since every member of this class follows the same shape.
        /// </summary>
        public static void OnMergeOrders(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MergeOrdersKey, "MergeOrders", sender, e);
        }

        public static void OnMergeOrders(object sender)
        {
            RaiseEvent(MergeOrdersKey, "MergeOrders", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public merge event. A subscriber that never detaches stays registered under
        /// MergeOrdersKey, because the event is static and has no instance lifetime to end with.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MergeOrders
        {
            add { AddHandler(MergeOrdersKey, value); }
            remove { RemoveHandler(MergeOrdersKey, value); }
        }
        /// <summary>
        /// Internal preview hook on MergeOrdersKey, the same key the public merge event uses.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMergeOrders
        {
            add { AddPreviewHandler(MergeOrdersKey, value); }
            remove { RemovePreviewHandler(MergeOrdersKey, value); }
        }

        /// <summary>
        /// Notification for moving dishes to a new or existing order of the same waiter. It is
        /// raised under its own key, apart from the tab and other-waiter moves that follow.
        /// </summary>
        public static void OnMoveDishesToNewOrExistingOrderOfSameWaiter(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MoveDishesToNewOrExistingOrderOfSameWaiterKey, "MoveDishesToNewOrExistingOrderOfSameWaiter", sender, e);
        }

        public static void OnMoveDishesToNewOrExistingOrderOfSameWaiter(object sender)
        {
            RaiseEvent(MoveDishesToNewOrExistingOrderOfSameWaiterKey, "MoveDishesToNewOrExistingOrderOfSameWaiter", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event for the same-waiter move, registered via AddHandler under
        /// MoveDishesToNewOrExistingOrderOfSameWaiterKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MoveDishesToNewOrExistingOrderOfSameWaiter
        {
            add { AddHandler(MoveDishesToNewOrExistingOrderOfSameWaiterKey, value); }
            remove { RemoveHandler(MoveDishesToNewOrExistingOrderOfSameWaiterKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToNewOrExistingOrderOfSameWaiter
        {
            add { AddPreviewHandler(MoveDishesToNewOrExistingOrderOfSameWaiterKey, value); }
            remove { RemovePreviewHandler(MoveDishesToNewOrExistingOrderOfSameWaiterKey, value); }
        }

        /// <summary>
        /// Move-to-tab notification, raised with the caller's args under
        /// MoveDishesToNewOrExistingTabKey.
        /// </summary>
        public static void OnMoveDishesToNewOrExistingTab(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MoveDishesToNewOrExistingTabKey, "MoveDishesToNewOrExistingTab", sender, e);
        }

        public static void OnMoveDishesToNewOrExistingTab(object sender)
        {
            RaiseEvent(MoveDishesToNewOrExistingTabKey, "MoveDishesToNewOrExistingTab", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public tab-move event. The key passed in add and remove must match the one used in the
        /// raising methods above, or handlers would never be reached.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MoveDishesToNewOrExistingTab
        {
            add { AddHandler(MoveDishesToNewOrExistingTabKey, value); }
            remove { RemoveHandler(MoveDishesToNewOrExistingTabKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToNewOrExistingTab
        {
            add { AddPreviewHandler(MoveDishesToNewOrExistingTabKey, value); }
            remove { RemovePreviewHandler(MoveDishesToNewOrExistingTabKey, value); }
        }

        /// <summary>
        /// Notification for moving dishes to a new order of another waiter, raised under
        /// MoveDishesToNewOrderOfOtherWaiterKey.
        /// </summary>
        public static void OnMoveDishesToNewOrderOfOtherWaiter(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MoveDishesToNewOrderOfOtherWaiterKey, "MoveDishesToNewOrderOfOtherWaiter", sender, e);
        }

        public static void OnMoveDishesToNewOrderOfOtherWaiter(object sender)
        {
            RaiseEvent(MoveDishesToNewOrderOfOtherWaiterKey, "MoveDishesToNewOrderOfOtherWaiter", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> MoveDishesToNewOrderOfOtherWaiter
        {
            add { AddHandler(MoveDishesToNewOrderOfOtherWaiterKey, value); }
            remove { RemoveHandler(MoveDishesToNewOrderOfOtherWaiterKey, value); }
        }
        /// <summary>
        /// Internal preview registration for the other-waiter move key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToNewOrderOfOtherWaiter
        {
            add { AddPreviewHandler(MoveDishesToNewOrderOfOtherWaiterKey, value); }
            remove { RemovePreviewHandler(MoveDishesToNewOrderOfOtherWaiterKey, value); }
        }

        /// <summary>
        /// Guest-count change notification. The new count is not a parameter, so any value handlers
        /// need must come from sender or e.
        /// </summary>
        public static void OnChangeOrderGuestCount(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ChangeOrderGuestCountKey, "ChangeOrderGuestCount", sender, e);
        }

        public static void OnChangeOrderGuestCount(object sender)
        {
            RaiseEvent(ChangeOrderGuestCountKey, "ChangeOrderGuestCount", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public guest-count event, filed under ChangeOrderGuestCountKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ChangeOrderGuestCount
        {
            add { AddHandler(ChangeOrderGuestCountKey, value); }
            remove { RemoveHandler(ChangeOrderGuestCountKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewChangeOrderGuestCount
        {
            add { AddPreviewHandler(ChangeOrderGuestCountKey, value); }
            remove { RemovePreviewHandler(ChangeOrderGuestCountKey, value); }
        }

        /// <summary>
        /// Raises the show-prices notification under ShowDishPricesKey.
        /// </summary>
        public static void OnShowDishPrices(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowDishPricesKey, "ShowDishPrices", sender, e);
        }

        public static void OnShowDishPrices(object sender)
        {
            RaiseEvent(ShowDishPricesKey, "ShowDishPrices", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public show-prices event. It is independent of the show/hide and hide events below,
        /// which each have their own key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowDishPrices
        {
            add { AddHandler(ShowDishPricesKey, value); }
            remove { RemoveHandler(ShowDishPricesKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowDishPrices
        {
            add { AddPreviewHandler(ShowDishPricesKey, value); }
            remove { RemovePreviewHandler(ShowDishPricesKey, value); }
        }

        /// <summary>
        /// Show/hide notification for dish prices and the stop-list button. It is distinct from the
        /// hide-only event that follows, so raising one does not use the other's key.
        /// </summary>
        public static void OnShowHideDishPricesAndStopListButton(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowHideDishPricesAndStopListButtonKey, "ShowHideDishPricesAndStopListButton", sender, e);
        }

        public static void OnShowHideDishPricesAndStopListButton(object sender)
        {
            RaiseEvent(ShowHideDishPricesAndStopListButtonKey, "ShowHideDishPricesAndStopListButton", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public show/hide event, registered under ShowHideDishPricesAndStopListButtonKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowHideDishPricesAndStopListButton
        {
            add { AddHandler(ShowHideDishPricesAndStopListButtonKey, value); }
            remove { RemoveHandler(ShowHideDishPricesAndStopListButtonKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewShowHideDishPricesAndStopListButton
        {
            add { AddPreviewHandler(ShowHideDishPricesAndStopListButtonKey, value); }
            remove { RemovePreviewHandler(ShowHideDishPricesAndStopListButtonKey, value); }
        }

        /// <summary>
        /// Hide-only notification for dish prices and the stop-list button, raised under
        /// HideDishPricesAndStopListButtonKey.
        /// </summary>
        public static void OnHideDishPricesAndStopListButton(object sender, RoutedEventArgs e)
        {
            RaiseEvent(HideDishPricesAndStopListButtonKey, "HideDishPricesAndStopListButton", sender, e);
        }

        public static void OnHideDishPricesAndStopListButton(object sender)
        {
            RaiseEvent(HideDishPricesAndStopListButtonKey, "HideDishPricesAndStopListButton", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public hide-only event. Subscribers wanting both show/hide and hide must attach to each
        /// event separately.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> HideDishPricesAndStopListButton
        {
            add { AddHandler(HideDishPricesAndStopListButtonKey, value); }
            remove { RemoveHandler(HideDishPricesAndStopListButtonKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewHideDishPricesAndStopListButton
        {
            add { AddPreviewHandler(HideDishPricesAndStopListButtonKey, value); }
            remove { RemovePreviewHandler(HideDishPricesAndStopListButtonKey, value); }
        }

        /// <summary>
        /// Stop-list notification, raised under StopListKey with caller args.
        /// </summary>
        public static void OnStopList(object sender, RoutedEventArgs e)
        {
            RaiseEvent(StopListKey, "StopList", sender, e);
        }

        public static void OnStopList(object sender)
        {
            RaiseEvent(StopListKey, "StopList", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public stop-list event, wired through AddHandler and RemoveHandler on StopListKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> StopList
        {
            add { AddHandler(StopListKey, value); }
            remove { RemoveHandler(StopListKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewStopList
        {
            add { AddPreviewHandler(StopListKey, value); }
            remove { RemovePreviewHandler(StopListKey, value); }
        }

        /// <summary>
        /// Sticker-printing notification, raised under PrintStickersKey.
        /// </summary>
        public static void OnPrintStickers(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PrintStickersKey, "PrintStickers", sender, e);
        }

        public static void OnPrintStickers(object sender)
        {
            RaiseEvent(PrintStickersKey, "PrintStickers", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public sticker-printing event. Handlers are added and removed under PrintStickersKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrintStickers
        {
            add { AddHandler(PrintStickersKey, value); }
            remove { RemoveHandler(PrintStickersKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPrintStickers
        {
            add { AddPreviewHandler(PrintStickersKey, value); }
            remove { RemovePreviewHandler(PrintStickersKey, value); }
        }

        /// <summary>
        /// Notification for binding an order to a client card. Unbinding uses a separate key
        /// further down, so handlers for the two are attached independently.
        /// </summary>
        public static void OnBindOrderToClientCard(object sender, RoutedEventArgs e)
        {
            RaiseEvent(BindOrderToClientCardKey, "BindOrderToClientCard", sender, e);
        }

        public static void OnBindOrderToClientCard(object sender)
        {
            RaiseEvent(BindOrderToClientCardKey, "BindOrderToClientCard", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public bind event, registered under BindOrderToClientCardKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BindOrderToClientCard
        {
            add { AddHandler(BindOrderToClientCardKey, value); }
            remove { RemoveHandler(BindOrderToClientCardKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewBindOrderToClientCard
        {
            add { AddPreviewHandler(BindOrderToClientCardKey, value); }
            remove { RemovePreviewHandler(BindOrderToClientCardKey, value); }
        }

        /// <summary>
        /// Course-view change notification, raised under ChangeCourseViewKey.
        /// </summary>
        public static void OnChangeCourseView(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ChangeCourseViewKey, "ChangeCourseView", sender, e);
        }

        public static void OnChangeCourseView(object sender)
        {
            RaiseEvent(ChangeCourseViewKey, "ChangeCourseView", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public course-view event, filed through AddHandler under its key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ChangeCourseView
        {
            add { AddHandler(ChangeCourseViewKey, value); }
            remove { RemoveHandler(ChangeCourseViewKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewChangeCourseView
        {
            add { AddPreviewHandler(ChangeCourseViewKey, value); }
            remove { RemovePreviewHandler(ChangeCourseViewKey, value); }
        }

        /// <summary>
        /// Notification for unbinding an order from a client card. It is paired by meaning with the
        /// bind event but has its own key.
        /// </summary>
        public static void OnUnbindOrderFromClientCard(object sender, RoutedEventArgs e)
        {
            RaiseEvent(UnbindOrderFromClientCardKey, "UnbindOrderFromClientCard", sender, e);
        }

        public static void OnUnbindOrderFromClientCard(object sender)
        {
            RaiseEvent(UnbindOrderFromClientCardKey, "UnbindOrderFromClientCard", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public unbind event. A handler attached to the bind event is not removed by detaching it
        /// here, because the keys differ.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> UnbindOrderFromClientCard
        {
            add { AddHandler(UnbindOrderFromClientCardKey, value); }
            remove { RemoveHandler(UnbindOrderFromClientCardKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewUnbindOrderFromClientCard
        {
            add { AddPreviewHandler(UnbindOrderFromClientCardKey, value); }
            remove { RemovePreviewHandler(UnbindOrderFromClientCardKey, value); }
        }

        /// <summary>
        /// Tare-unseal notification, raised under UnsealTareKey.
        /// </summary>
        public static void OnUnsealTare(object sender, RoutedEventArgs e)
        {
            RaiseEvent(UnsealTareKey, "UnsealTare", sender, e);
        }

        public static void OnUnsealTare(object sender)
        {
            RaiseEvent(UnsealTareKey, "UnsealTare", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public tare-unseal event, wired to UnsealTareKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> UnsealTare
        {
            add { AddHandler(UnsealTareKey, value); }
            remove { RemoveHandler(UnsealTareKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewUnsealTare
        {
            add { AddPreviewHandler(UnsealTareKey, value); }
            remove { RemovePreviewHandler(UnsealTareKey, value); }
        }

        /// <summary>
        /// Raises the notification for showing EGAIS incoming invoices under
        /// ShowEgaisIncomingInvoicesKey.
        /// </summary>
        public static void OnShowEgaisIncomingInvoices(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowEgaisIncomingInvoicesKey, "ShowEgaisIncomingInvoices", sender, e);
        }

        public static void OnShowEgaisIncomingInvoices(object sender)
        {
            RaiseEvent(ShowEgaisIncomingInvoicesKey, "ShowEgaisIncomingInvoices", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event for the incoming-invoices view, registered through AddHandler.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowEgaisIncomingInvoices
        {
            add { AddHandler(ShowEgaisIncomingInvoicesKey, value); }
            remove { RemoveHandler(ShowEgaisIncomingInvoicesKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowEgaisIncomingInvoices
        {
            add { AddPreviewHandler(ShowEgaisIncomingInvoicesKey, value); }
            remove { RemovePreviewHandler(ShowEgaisIncomingInvoicesKey, value); }
        }

        /// <summary>
        /// Order bill notification, raised under OrderBillKey, not the move-dishes bill key above.
        /// </summary>
        public static void OnOrderBill(object sender, RoutedEventArgs e)
        {
            RaiseEvent(OrderBillKey, "OrderBill", sender, e);
        }

        public static void OnOrderBill(object sender)
        {
            RaiseEvent(OrderBillKey, "OrderBill", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public order bill event. Subscribers here are filed under OrderBillKey only.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OrderBill
        {
            add { AddHandler(OrderBillKey, value); }
            remove { RemoveHandler(OrderBillKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOrderBill
        {
            add { AddPreviewHandler(OrderBillKey, value); }
            remove { RemovePreviewHandler(OrderBillKey, value); }
        }

        /// <summary>
        /// Bill-cancel notification, raised under OrderCancelBillKey and kept separate from the
        /// bill event.
        /// </summary>
        public static void OnOrderCancelBill(object sender, RoutedEventArgs e)
        {
            RaiseEvent(OrderCancelBillKey, "OrderCancelBill", sender, e);
        }

        public static void OnOrderCancelBill(object sender)
        {
            RaiseEvent(OrderCancelBillKey, "OrderCancelBill", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public bill-cancel event, added and removed under OrderCancelBillKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OrderCancelBill
        {
            add { AddHandler(OrderCancelBillKey, value); }
            remove { RemoveHandler(OrderCancelBillKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOrderCancelBill
        {
            add { AddPreviewHandler(OrderCancelBillKey, value); }
            remove { RemovePreviewHandler(OrderCancelBillKey, value); }
        }

        /// <summary>
        /// Order print notification, raised under OrderPrintKey.
        /// </summary>
        public static void OnOrderPrint(object sender, RoutedEventArgs e)
        {
            RaiseEvent(OrderPrintKey, "OrderPrint", sender, e);
        }

        public static void OnOrderPrint(object sender)
        {
            RaiseEvent(OrderPrintKey, "OrderPrint", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public print event, registered under OrderPrintKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OrderPrint
        {
            add { AddHandler(OrderPrintKey, value); }
            remove { RemoveHandler(OrderPrintKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewOrderPrint
        {
            add { AddPreviewHandler(OrderPrintKey, value); }
            remove { RemovePreviewHandler(OrderPrintKey, value); }
        }

        /// <summary>
        /// Order payment notification, raised under OrderPaymentKey with caller args.
        /// </summary>
        public static void OnOrderPayment(object sender, RoutedEventArgs e)
        {
            RaiseEvent(OrderPaymentKey, "OrderPayment", sender, e);
        }

        public static void OnOrderPayment(object sender)
        {
            RaiseEvent(OrderPaymentKey, "OrderPayment", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public payment event. Attaching and detaching go through the shared helpers with
        /// OrderPaymentKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OrderPayment
        {
            add { AddHandler(OrderPaymentKey, value); }
            remove { RemoveHandler(OrderPaymentKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOrderPayment
        {
            add { AddPreviewHandler(OrderPaymentKey, value); }
            remove { RemovePreviewHandler(OrderPaymentKey, value); }
        }

        /// <summary>
        /// Customer-info notification for an order, raised under OrderShowCustomerInfoKey.
        /// </summary>
        public static void OnOrderShowCustomerInfo(object sender, RoutedEventArgs e)
        {
            RaiseEvent(OrderShowCustomerInfoKey, "OrderShowCustomerInfo", sender, e);
        }

        public static void OnOrderShowCustomerInfo(object sender)
        {
            RaiseEvent(OrderShowCustomerInfoKey, "OrderShowCustomerInfo", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public customer-info event, filed under OrderShowCustomerInfoKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OrderShowCustomerInfo
        {
            add { AddHandler(OrderShowCustomerInfoKey, value); }
            remove { RemoveHandler(OrderShowCustomerInfoKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOrderShowCustomerInfo
        {
            add { AddPreviewHandler(OrderShowCustomerInfoKey, value); }
            remove { RemovePreviewHandler(OrderShowCustomerInfoKey, value); }
        }

        /// <summary>
        /// Banquet notification with caller args. Its handlers are chosen by OrderGoToBanquetKey,
        /// just as for every other pair in this file.
        /// </summary>
        public static void OnOrderGoToBanquet(object sender, RoutedEventArgs e)
        {
            RaiseEvent(OrderGoToBanquetKey, "OrderGoToBanquet", sender, e);
        }

        /// <summary>
        /// Sender-only banquet raise. It supplies RoutedEventArgsEmpty and the same key and name as
        /// the overload above.
        /// </summary>
        public static void OnOrderGoToBanquet(object sender)
        {
            RaiseEvent(OrderGoToBanquetKey, "OrderGoToBanquet", sender, RoutedEventArgsEmpty);
        }
    }
// ReSharper restore RedundantNameQualifier
}
