/*
 * Exposes static events for order handling: changing an order's waiter, splitting dishes between
 * guests, the commands and selections of a move-dishes-to-another-guest flow, merging orders, and
 * moving dishes to other orders or tabs. Each event declared here has custom add/remove accessors
 * that pass the handler to AddHandler or AddPreviewHandler under a per-event key field. The public
 * event and its internal Preview twin therefore register against the same key and differ only in
 * which method is called. Raising works the other way: the On... methods pass that same key, the
 * event name as a string, the sender and an argument object to RaiseEvent or RaiseRoutedEvent<T>.
 * Callers never hold a delegate themselves; subscription and raising meet only at the key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest;

namespace IxteMex.Common.MVCFramework
{
    public static partial class Events
    {
        /// <summary>
        /// This event has only the argument-less raiser in this class, so when it is raised through
        /// here handlers receive RoutedEventArgsEmpty and must take any context from sender.
        /// </summary>
        public static void OnChangeOrderWaiter(object sender)
        {
            // The string literal repeats the event's name; when copying a block for a new event,
            // change the key field and this string together so they never name different events.
            RaiseEvent(ChangeOrderWaiterKey, "ChangeOrderWaiter", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribing here and subscribing to PreviewChangeOrderWaiter both use
        /// ChangeOrderWaiterKey, so a key change has to be made in both accessors of both events at
        /// once.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ChangeOrderWaiter
        {
            add { AddHandler(ChangeOrderWaiterKey, value); }
            remove { RemoveHandler(ChangeOrderWaiterKey, value); }
        }

        /// <summary>
        /// Being internal, only code in this assembly can subscribe to the preview variant; the
        /// public event above is the one outside code sees.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewChangeOrderWaiter
        {
            add { AddPreviewHandler(ChangeOrderWaiterKey, value); }
            remove { RemovePreviewHandler(ChangeOrderWaiterKey, value); }
        }

        /// <summary>
        /// Passes the caller's RoutedEventArgs to RaiseEvent unchanged, unlike the model-payload
        /// events further down, which send a caller's RoutedEventArgs through
        /// RaiseRoutedEvent&lt;T&gt; instead.
        /// </summary>
        public static void OnSplitDishesBetweenGuests(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SplitDishesBetweenGuestsKey, "SplitDishesBetweenGuests", sender, e);
        }

        /// <summary>
        /// Same key and name as the overload above, so both overloads reach the same subscribers;
        /// only the argument object differs.
        /// </summary>
        public static void OnSplitDishesBetweenGuests(object sender)
        {
            RaiseEvent(SplitDishesBetweenGuestsKey, "SplitDishesBetweenGuests", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers are typed EventHandler&lt;RoutedEventArgs&gt;, matching both raisers of this
        /// event, neither of which carries a model object.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SplitDishesBetweenGuests
        {
            add { AddHandler(SplitDishesBetweenGuestsKey, value); }
            remove { RemoveHandler(SplitDishesBetweenGuestsKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewSplitDishesBetweenGuests
        {
            add { AddPreviewHandler(SplitDishesBetweenGuestsKey, value); }
            remove { RemovePreviewHandler(SplitDishesBetweenGuestsKey, value); }
        }

        /// <summary>
        /// Wraps the dish item in a new ModelEventArgs&lt;IDishListItem&gt;, the argument type this
        /// event's handlers declare, so a handler reads the selected item from its args rather than
        /// from sender.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestItemSelected(object sender, IDishListItem e)
        {
			RaiseEvent(MoveDishesToAnotherGuestItemSelectedKey, "MoveDishesToAnotherGuestItemSelected", sender, new ModelEventArgs<IDishListItem>(e));
        }

		/// <summary>
		/// When the caller already has a RoutedEventArgs, it is not wrapped but given to
		/// RaiseRoutedEvent with IDishListItem as the type argument, the same payload type the
		/// event's handlers are declared with.
		/// </summary>
		public static void OnMoveDishesToAnotherGuestItemSelected(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IDishListItem>(MoveDishesToAnotherGuestItemSelectedKey, "MoveDishesToAnotherGuestItemSelected", sender, e);
		}

		/// <summary>
		/// Sends RoutedEventArgsEmpty, so no dish item is supplied on this path.
		/// </summary>
		public static void OnMoveDishesToAnotherGuestItemSelected(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestItemSelectedKey, "MoveDishesToAnotherGuestItemSelected", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// The handler signature carries ModelEventArgs&lt;IDishListItem&gt;; changing this type
		/// means changing the generic argument in the three raisers above as well.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IDishListItem>> MoveDishesToAnotherGuestItemSelected
        {
			add { AddHandler(MoveDishesToAnotherGuestItemSelectedKey, value); }
			remove { RemoveHandler(MoveDishesToAnotherGuestItemSelectedKey, value); }
        }

		/// <summary>
		/// Preview twin of the item-selected event, sharing
		/// MoveDishesToAnotherGuestItemSelectedKey.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IDishListItem>> PreviewMoveDishesToAnotherGuestItemSelected
        {
			add { AddPreviewHandler(MoveDishesToAnotherGuestItemSelectedKey, value); }
			remove { RemovePreviewHandler(MoveDishesToAnotherGuestItemSelectedKey, value); }
        }

        /// <summary>
        /// Same three-overload pattern as item selection with its own key; for example,
        /// OnMoveDishesToAnotherGuestItemMove(view, item) becomes
        /// RaiseEvent(MoveDishesToAnotherGuestItemMoveKey, "MoveDishesToAnotherGuestItemMove",
        /// view, new ModelEventArgs&lt;IDishListItem&gt;(item)).
        /// </summary>
        public static void OnMoveDishesToAnotherGuestItemMove(object sender, IDishListItem e)
        {
			RaiseEvent(MoveDishesToAnotherGuestItemMoveKey, "MoveDishesToAnotherGuestItemMove", sender, new ModelEventArgs<IDishListItem>(e));
        }

		public static void OnMoveDishesToAnotherGuestItemMove(object sender, RoutedEventArgs e)
		{
			// Type argument IDishListItem matches the handler type of
			// MoveDishesToAnotherGuestItemMove.
			RaiseRoutedEvent<IDishListItem>(MoveDishesToAnotherGuestItemMoveKey, "MoveDishesToAnotherGuestItemMove", sender, e);
		}

		public static void OnMoveDishesToAnotherGuestItemMove(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestItemMoveKey, "MoveDishesToAnotherGuestItemMove", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscribers get the dish being moved inside ModelEventArgs&lt;IDishListItem&gt;, the
		/// same payload type as item selection.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IDishListItem>> MoveDishesToAnotherGuestItemMove
        {
			add { AddHandler(MoveDishesToAnotherGuestItemMoveKey, value); }
			remove { RemoveHandler(MoveDishesToAnotherGuestItemMoveKey, value); }
        }

		internal static event EventHandler<ModelEventArgs<IDishListItem>> PreviewMoveDishesToAnotherGuestItemMove
        {
			add { AddPreviewHandler(MoveDishesToAnotherGuestItemMoveKey, value); }
			remove { RemovePreviewHandler(MoveDishesToAnotherGuestItemMoveKey, value); }
        }

        /// <summary>
        /// Guest selection carries an IGuestItem instead of a dish; the left and right sides are
        /// raised with distinct key fields and distinct name strings.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestLeftGuestSelected(object sender, IGuestItem e)
        {
			RaiseEvent(MoveDishesToAnotherGuestLeftGuestSelectedKey, "MoveDishesToAnotherGuestLeftGuestSelected", sender, new ModelEventArgs<IGuestItem>(e));
        }

		public static void OnMoveDishesToAnotherGuestLeftGuestSelected(object sender, RoutedEventArgs e)
		{
			// IGuestItem as the type argument keeps this raiser consistent with the handler type
			// of the left-guest event.
			RaiseRoutedEvent<IGuestItem>(MoveDishesToAnotherGuestLeftGuestSelectedKey, "MoveDishesToAnotherGuestLeftGuestSelected", sender, e);
		}

		public static void OnMoveDishesToAnotherGuestLeftGuestSelected(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestLeftGuestSelectedKey, "MoveDishesToAnotherGuestLeftGuestSelected", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers receive the chosen guest as ModelEventArgs&lt;IGuestItem&gt;.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IGuestItem>> MoveDishesToAnotherGuestLeftGuestSelected
        {
			add { AddHandler(MoveDishesToAnotherGuestLeftGuestSelectedKey, value); }
			remove { RemoveHandler(MoveDishesToAnotherGuestLeftGuestSelectedKey, value); }
        }

		internal static event EventHandler<ModelEventArgs<IGuestItem>> PreviewMoveDishesToAnotherGuestLeftGuestSelected
        {
			add { AddPreviewHandler(MoveDishesToAnotherGuestLeftGuestSelectedKey, value); }
			remove { RemovePreviewHandler(MoveDishesToAnotherGuestLeftGuestSelectedKey, value); }
        }

        /// <summary>
        /// Right-side counterpart of the left-guest selection, built the same way on
        /// MoveDishesToAnotherGuestRightGuestSelectedKey.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestRightGuestSelected(object sender, IGuestItem e)
        {
			RaiseEvent(MoveDishesToAnotherGuestRightGuestSelectedKey, "MoveDishesToAnotherGuestRightGuestSelected", sender, new ModelEventArgs<IGuestItem>(e));
        }

		public static void OnMoveDishesToAnotherGuestRightGuestSelected(object sender, RoutedEventArgs e)
		{
			// Type argument IGuestItem, as for the left side.
			RaiseRoutedEvent<IGuestItem>(MoveDishesToAnotherGuestRightGuestSelectedKey, "MoveDishesToAnotherGuestRightGuestSelected", sender, e);
		}

		public static void OnMoveDishesToAnotherGuestRightGuestSelected(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestRightGuestSelectedKey, "MoveDishesToAnotherGuestRightGuestSelected", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers receive the chosen right-side guest as ModelEventArgs&lt;IGuestItem&gt;.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IGuestItem>> MoveDishesToAnotherGuestRightGuestSelected
        {
			add { AddHandler(MoveDishesToAnotherGuestRightGuestSelectedKey, value); }
			remove { RemoveHandler(MoveDishesToAnotherGuestRightGuestSelectedKey, value); }
        }

		internal static event EventHandler<ModelEventArgs<IGuestItem>> PreviewMoveDishesToAnotherGuestRightGuestSelected
        {
			add { AddPreviewHandler(MoveDishesToAnotherGuestRightGuestSelectedKey, value); }
			remove { RemovePreviewHandler(MoveDishesToAnotherGuestRightGuestSelectedKey, value); }
        }

        /// <summary>
        /// From here on the move-dishes commands carry no model payload: each has a raiser that
        /// forwards the caller's RoutedEventArgs to RaiseEvent and one that sends
        /// RoutedEventArgsEmpty, and handlers are typed EventHandler&lt;RoutedEventArgs&gt;.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestMoveByOne(object sender, RoutedEventArgs e)
        {
			RaiseEvent(MoveDishesToAnotherGuestMoveByOneKey, "MoveDishesToAnotherGuestMoveByOne", sender, e);
        }

		public static void OnMoveDishesToAnotherGuestMoveByOne(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestMoveByOneKey, "MoveDishesToAnotherGuestMoveByOne", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers get no indication of which dishes to move from the args; any such data must
		/// come from sender or state the handler already holds.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestMoveByOne
        {
			add { AddHandler(MoveDishesToAnotherGuestMoveByOneKey, value); }
			remove { RemoveHandler(MoveDishesToAnotherGuestMoveByOneKey, value); }
        }

		internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestMoveByOne
        {
			add { AddPreviewHandler(MoveDishesToAnotherGuestMoveByOneKey, value); }
			remove { RemovePreviewHandler(MoveDishesToAnotherGuestMoveByOneKey, value); }
        }

        /// <summary>
        /// Multiple-item move, keyed separately from the single move so its handlers are registered
        /// apart from MoveByOne's.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestMoveMultiple(object sender, RoutedEventArgs e)
        {
			RaiseEvent(MoveDishesToAnotherGuestMoveMultipleKey, "MoveDishesToAnotherGuestMoveMultiple", sender, e);
        }

		public static void OnMoveDishesToAnotherGuestMoveMultiple(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestMoveMultipleKey, "MoveDishesToAnotherGuestMoveMultiple", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestMoveMultiple
        {
			add { AddHandler(MoveDishesToAnotherGuestMoveMultipleKey, value); }
			remove { RemoveHandler(MoveDishesToAnotherGuestMoveMultipleKey, value); }
        }

		internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestMoveMultiple
        {
			add { AddPreviewHandler(MoveDishesToAnotherGuestMoveMultipleKey, value); }
			remove { RemovePreviewHandler(MoveDishesToAnotherGuestMoveMultipleKey, value); }
        }

        /// <summary>
        /// Move-all-to-left; it has its own key, separate from the move-all-to-right event below.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestMoveAllToLeft(object sender, RoutedEventArgs e)
        {
			RaiseEvent(MoveDishesToAnotherGuestMoveAllToLeftKey, "MoveDishesToAnotherGuestMoveAllToLeft", sender, e);
        }

		public static void OnMoveDishesToAnotherGuestMoveAllToLeft(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestMoveAllToLeftKey, "MoveDishesToAnotherGuestMoveAllToLeft", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestMoveAllToLeft
        {
			add { AddHandler(MoveDishesToAnotherGuestMoveAllToLeftKey, value); }
			remove { RemoveHandler(MoveDishesToAnotherGuestMoveAllToLeftKey, value); }
        }

		internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestMoveAllToLeft
        {
			add { AddPreviewHandler(MoveDishesToAnotherGuestMoveAllToLeftKey, value); }
			remove { RemovePreviewHandler(MoveDishesToAnotherGuestMoveAllToLeftKey, value); }
        }

        /// <summary>
        /// Move-all-to-right mirrors the left variant on MoveDishesToAnotherGuestMoveAllToRightKey.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestMoveAllToRight(object sender, RoutedEventArgs e)
        {
			RaiseEvent(MoveDishesToAnotherGuestMoveAllToRightKey, "MoveDishesToAnotherGuestMoveAllToRight", sender, e);
        }

		public static void OnMoveDishesToAnotherGuestMoveAllToRight(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestMoveAllToRightKey, "MoveDishesToAnotherGuestMoveAllToRight", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestMoveAllToRight
        {
			add { AddHandler(MoveDishesToAnotherGuestMoveAllToRightKey, value); }
			remove { RemoveHandler(MoveDishesToAnotherGuestMoveAllToRightKey, value); }
        }

		internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestMoveAllToRight
        {
			add { AddPreviewHandler(MoveDishesToAnotherGuestMoveAllToRightKey, value); }
			remove { RemovePreviewHandler(MoveDishesToAnotherGuestMoveAllToRightKey, value); }
        }

        /// <summary>
        /// Splitting into equal parts has its own key, separate from the plain Split event further
        /// down, so a handler subscribed to one is registered against a different key from the
        /// other.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestMoveSplitIntoEqualParts(object sender, RoutedEventArgs e)
        {
			RaiseEvent(MoveDishesToAnotherGuestMoveSplitIntoEqualPartsKey, "MoveDishesToAnotherGuestMoveSplitIntoEqualParts", sender, e);
        }

		public static void OnMoveDishesToAnotherGuestMoveSplitIntoEqualParts(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestMoveSplitIntoEqualPartsKey, "MoveDishesToAnotherGuestMoveSplitIntoEqualParts", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// The args hold no part count; a handler has to obtain it from outside this event.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestMoveSplitIntoEqualParts
        {
			add { AddHandler(MoveDishesToAnotherGuestMoveSplitIntoEqualPartsKey, value); }
			remove { RemoveHandler(MoveDishesToAnotherGuestMoveSplitIntoEqualPartsKey, value); }
        }

		internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestMoveSplitIntoEqualParts
        {
			add { AddPreviewHandler(MoveDishesToAnotherGuestMoveSplitIntoEqualPartsKey, value); }
			remove { RemovePreviewHandler(MoveDishesToAnotherGuestMoveSplitIntoEqualPartsKey, value); }
        }

        /// <summary>
        /// Plain split command, keyed as MoveDishesToAnotherGuestSplitKey.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestSplit(object sender, RoutedEventArgs e)
        {
			RaiseEvent(MoveDishesToAnotherGuestSplitKey, "MoveDishesToAnotherGuestSplit", sender, e);
        }

		public static void OnMoveDishesToAnotherGuestSplit(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestSplitKey, "MoveDishesToAnotherGuestSplit", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestSplit
        {
			add { AddHandler(MoveDishesToAnotherGuestSplitKey, value); }
			remove { RemoveHandler(MoveDishesToAnotherGuestSplitKey, value); }
        }

		internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestSplit
        {
			add { AddPreviewHandler(MoveDishesToAnotherGuestSplitKey, value); }
			remove { RemovePreviewHandler(MoveDishesToAnotherGuestSplitKey, value); }
        }

        /// <summary>
        /// Adding a guest and removing a guest are two events with separate keys rather than one
        /// event with a flag.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestAddGuest(object sender, RoutedEventArgs e)
        {
			RaiseEvent(MoveDishesToAnotherGuestAddGuestKey, "MoveDishesToAnotherGuestAddGuest", sender, e);
        }

		public static void OnMoveDishesToAnotherGuestAddGuest(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestAddGuestKey, "MoveDishesToAnotherGuestAddGuest", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestAddGuest
        {
			add { AddHandler(MoveDishesToAnotherGuestAddGuestKey, value); }
			remove { RemoveHandler(MoveDishesToAnotherGuestAddGuestKey, value); }
        }

		internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestAddGuest
        {
			add { AddPreviewHandler(MoveDishesToAnotherGuestAddGuestKey, value); }
			remove { RemovePreviewHandler(MoveDishesToAnotherGuestAddGuestKey, value); }
        }

        /// <summary>
        /// Remove-guest raisers, following the same two-overload pattern as add-guest.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestRemoveGuest(object sender, RoutedEventArgs e)
        {
			RaiseEvent(MoveDishesToAnotherGuestRemoveGuestKey, "MoveDishesToAnotherGuestRemoveGuest", sender, e);
        }

		public static void OnMoveDishesToAnotherGuestRemoveGuest(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestRemoveGuestKey, "MoveDishesToAnotherGuestRemoveGuest", sender, RoutedEventArgsEmpty);
		}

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
        /// Bill command of the move-dishes flow, raised through MoveDishesToAnotherGuestBillKey.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestBill(object sender, RoutedEventArgs e)
        {
			RaiseEvent(MoveDishesToAnotherGuestBillKey, "MoveDishesToAnotherGuestBill", sender, e);
        }

		public static void OnMoveDishesToAnotherGuestBill(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestBillKey, "MoveDishesToAnotherGuestBill", sender, RoutedEventArgsEmpty);
		}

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
        /// Order command, keyed separately from Bill although both take plain RoutedEventArgs.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestOrder(object sender, RoutedEventArgs e)
        {
			RaiseEvent(MoveDishesToAnotherGuestOrderKey, "MoveDishesToAnotherGuestOrder", sender, e);
        }

		public static void OnMoveDishesToAnotherGuestOrder(object sender)
		{
			RaiseEvent(MoveDishesToAnotherGuestOrderKey, "MoveDishesToAnotherGuestOrder", sender, RoutedEventArgsEmpty);
		}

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
        /// Confirmation command; its handlers are added through MoveDishesToAnotherGuestOkKey like
        /// the other commands.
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
		/// Preview twin of the Ok event, on the same key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToAnotherGuestOk
		{
			add { AddPreviewHandler(MoveDishesToAnotherGuestOkKey, value); }
			remove { RemovePreviewHandler(MoveDishesToAnotherGuestOkKey, value); }
		}

		/// <summary>
		/// Merging orders uses the same structure as the move-dishes commands, with its own
		/// MergeOrdersKey and "MergeOrders" name.
		/// </summary>
		public static void OnMergeOrders(object sender, RoutedEventArgs e)
		{
			RaiseEvent(MergeOrdersKey, "MergeOrders", sender, e);
		}

		public static void OnMergeOrders(object sender)
		{
			RaiseEvent(MergeOrdersKey, "MergeOrders", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> MergeOrders
		{
			add { AddHandler(MergeOrdersKey, value); }
			remove { RemoveHandler(MergeOrdersKey, value); }
		}

		/// <summary>
		/// Internal preview subscription for merging, sharing MergeOrdersKey with the public event.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewMergeOrders
		{
			add { AddPreviewHandler(MergeOrdersKey, value); }
			remove { RemovePreviewHandler(MergeOrdersKey, value); }
		}

		/// <summary>
		/// Moving dishes to a new or existing order of the same waiter; the args do not say which
		/// target was chosen.
		/// </summary>
		public static void OnMoveDishesToNewOrExistingOrderOfSameWaiter(object sender, RoutedEventArgs e)
		{
			RaiseEvent(MoveDishesToNewOrExistingOrderOfSameWaiterKey, "MoveDishesToNewOrExistingOrderOfSameWaiter", sender, e);
		}

		public static void OnMoveDishesToNewOrExistingOrderOfSameWaiter(object sender)
		{
			RaiseEvent(MoveDishesToNewOrExistingOrderOfSameWaiterKey, "MoveDishesToNewOrExistingOrderOfSameWaiter", sender, RoutedEventArgsEmpty);
		}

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
		/// Moving dishes to a new or existing tab is keyed separately from the same-waiter order
		/// move above.
		/// </summary>
		public static void OnMoveDishesToNewOrExistingTab(object sender, RoutedEventArgs e)
		{
			RaiseEvent(MoveDishesToNewOrExistingTabKey, "MoveDishesToNewOrExistingTab", sender, e);
		}

		public static void OnMoveDishesToNewOrExistingTab(object sender)
		{
			RaiseEvent(MoveDishesToNewOrExistingTabKey, "MoveDishesToNewOrExistingTab", sender, RoutedEventArgsEmpty);
		}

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
		/// Forwards the caller's RoutedEventArgs unchanged to RaiseEvent on
		/// MoveDishesToNewOrderOfOtherWaiterKey; it is the only raiser for this event in this class
		/// and has no argument-less overload.
		/// </summary>
		public static void OnMoveDishesToNewOrderOfOtherWaiter(object sender, RoutedEventArgs e)
		{
			RaiseEvent(MoveDishesToNewOrderOfOtherWaiterKey, "MoveDishesToNewOrderOfOtherWaiter", sender, e);
		}

	}
}
