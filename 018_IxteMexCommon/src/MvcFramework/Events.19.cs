/*
 * Declares a set of named application events as static members: for each one, raiser methods pass
 * a per-event key, the event's name as a string, the sender and an args object to RaiseEvent or
 * RaiseRoutedEvent. Subscribers attach through custom event accessors that forward to
 * AddHandler/RemoveHandler under that same key, so no delegate field is generated for any event
 * here. Most events also have an internal Preview twin that registers through
 * AddPreviewHandler/RemovePreviewHandler with the key its public event uses. Every member of one
 * event group must name the same key, and each name string must match its event's name.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation;

namespace IxteMex.Common.MVCFramework
{
	public static partial class Events
	{
		/// <summary>
		/// Raisers for this event only take a sender. The args slot is filled with
		/// RoutedEventArgsEmpty, so a handler gets nothing call-specific from its args and must
		/// rely on the sender.
		/// </summary>
		public static void OnDocumentAmountEdit(object sender)
		{
			RaiseEvent(DocumentAmountEditKey, "DocumentAmountEdit", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Custom accessors mean `+=` and `-=` on this event call AddHandler and RemoveHandler with
		/// DocumentAmountEditKey rather than touching a compiler-made field. A handler must be
		/// removed through this same event to reach the same registration.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> DocumentAmountEdit
		{
			add { AddHandler(DocumentAmountEditKey, value); }
			remove { RemoveHandler(DocumentAmountEditKey, value); }
		}

		/// <summary>
		/// Internal, so only code in this assembly can subscribe. It shares DocumentAmountEditKey
		/// with the public event but goes through the preview add/remove pair, keeping its handlers
		/// in a separate registration from the public ones.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewDocumentAmountEdit
		{
			add { AddPreviewHandler(DocumentAmountEditKey, value); }
			remove { RemovePreviewHandler(DocumentAmountEditKey, value); }
		}

		/// <summary>
		/// Forwards the caller's RoutedEventArgs unchanged, which lets a caller that received args
		/// pass them straight on instead of starting from RoutedEventArgsEmpty.
		/// </summary>
		public static void OnDocumentSizeEdit(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DocumentSizeEditKey, "DocumentSizeEdit", sender, e);
		}

		/// <summary>
		/// Convenience overload for callers with no args of their own; it differs from the one
		/// above only in using RoutedEventArgsEmpty.
		/// </summary>
		public static void OnDocumentSizeEdit(object sender)
		{
			RaiseEvent(DocumentSizeEditKey, "DocumentSizeEdit", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscribing with `DocumentSizeEdit += h` ends up as AddHandler(DocumentSizeEditKey, h);
		/// the handler type is the plain EventHandler&lt;RoutedEventArgs&gt;, so no model travels
		/// with this event.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> DocumentSizeEdit
		{
			add { AddHandler(DocumentSizeEditKey, value); }
			remove { RemoveHandler(DocumentSizeEditKey, value); }
		}

		/// <summary>
		/// Removal goes through RemovePreviewHandler with the same key, so a handler added as a
		/// preview handler has to be removed from this event, not from DocumentSizeEdit.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewDocumentSizeEdit
		{
			add { AddPreviewHandler(DocumentSizeEditKey, value); }
			remove { RemovePreviewHandler(DocumentSizeEditKey, value); }
		}

		/// <summary>
		/// Wraps the tree item model in a new ModelEventArgs on every call, matching the handler
		/// type of DocumentItemClick. No null check is done here, so a null model is wrapped and
		/// raised as it is.
		/// </summary>
		public static void OnDocumentItemClick(object sender, IDocumentTreeItemModel e)
		{
			RaiseEvent(DocumentItemClickKey, "DocumentItemClick", sender, new ModelEventArgs<IDocumentTreeItemModel>(e));
		}

		/// <summary>
		/// For callers that already hold RoutedEventArgs, this routes through RaiseRoutedEvent with
		/// IDocumentTreeItemModel as the type argument. That type argument has to stay the same as
		/// the model type in the event's ModelEventArgs if either is changed.
		/// </summary>
		public static void OnDocumentItemClick(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IDocumentTreeItemModel>(DocumentItemClickKey, "DocumentItemClick", sender, e);
		}

		/// <summary>
		/// Raises with RoutedEventArgsEmpty, so no tree item model is supplied by this overload.
		/// </summary>
		public static void OnDocumentItemClick(object sender)
		{
			RaiseEvent(DocumentItemClickKey, "DocumentItemClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers receive ModelEventArgs&lt;IDocumentTreeItemModel&gt;, the same wrapper type the
		/// model-taking overload builds.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IDocumentTreeItemModel>> DocumentItemClick
		{
			add { AddHandler(DocumentItemClickKey, value); }
			remove { RemoveHandler(DocumentItemClickKey, value); }
		}

		/// <summary>
		/// Preview twin keyed by DocumentItemClickKey, typed the same as the public event so one
		/// handler method can fit either.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IDocumentTreeItemModel>> PreviewDocumentItemClick
		{
			add { AddPreviewHandler(DocumentItemClickKey, value); }
			remove { RemovePreviewHandler(DocumentItemClickKey, value); }
		}

		/// <summary>
		/// Same three-overload shape as DocumentItemClick, but the model here is
		/// IDocumentItemModel, not the tree item model, so handlers of the two click events are not
		/// interchangeable.
		/// </summary>
		public static void OnDocumentItemMultipleSelectionAreaClick(object sender, IDocumentItemModel e)
		{
			RaiseEvent(DocumentItemMultipleSelectionAreaClickKey, "DocumentItemMultipleSelectionAreaClick", sender, new ModelEventArgs<IDocumentItemModel>(e));
		}

		/// <summary>
		/// The generic argument IDocumentItemModel keeps this routed raise consistent with the
		/// wrapper built by the overload above.
		/// </summary>
		public static void OnDocumentItemMultipleSelectionAreaClick(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IDocumentItemModel>(DocumentItemMultipleSelectionAreaClickKey, "DocumentItemMultipleSelectionAreaClick", sender, e);
		}

		public static void OnDocumentItemMultipleSelectionAreaClick(object sender)
		{
			RaiseEvent(DocumentItemMultipleSelectionAreaClickKey, "DocumentItemMultipleSelectionAreaClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Both accessors use DocumentItemMultipleSelectionAreaClickKey; changing the key in one
		/// place but not in the raisers would split subscribers from the raise.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IDocumentItemModel>> DocumentItemMultipleSelectionAreaClick
		{
			add { AddHandler(DocumentItemMultipleSelectionAreaClickKey, value); }
			remove { RemoveHandler(DocumentItemMultipleSelectionAreaClickKey, value); }
		}

		/// <summary>
		/// Internal preview registration for the multiple-selection click, using the same
		/// model-typed handler signature as the public event.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IDocumentItemModel>> PreviewDocumentItemMultipleSelectionAreaClick
		{
			add { AddPreviewHandler(DocumentItemMultipleSelectionAreaClickKey, value); }
			remove { RemovePreviewHandler(DocumentItemMultipleSelectionAreaClickKey, value); }
		}

		/// <summary>
		/// Plain-args event: the caller's RoutedEventArgs go to RaiseEvent as received, with no
		/// model wrapping.
		/// </summary>
		public static void OnDocumentItemAmountIncrease(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DocumentItemAmountIncreaseKey, "DocumentItemAmountIncrease", sender, e);
		}

		/// <summary>
		/// Sender-only raise for the increase event; the name string passed alongside the key is
		/// "DocumentItemAmountIncrease", identical to the event's name.
		/// </summary>
		public static void OnDocumentItemAmountIncrease(object sender)
		{
			RaiseEvent(DocumentItemAmountIncreaseKey, "DocumentItemAmountIncrease", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DocumentItemAmountIncrease
		{
			add { AddHandler(DocumentItemAmountIncreaseKey, value); }
			remove { RemoveHandler(DocumentItemAmountIncreaseKey, value); }
		}

		/// <summary>
		/// Preview registration for the increase event; it uses the key of the public event rather
		/// than a key of its own.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewDocumentItemAmountIncrease
		{
			add { AddPreviewHandler(DocumentItemAmountIncreaseKey, value); }
			remove { RemovePreviewHandler(DocumentItemAmountIncreaseKey, value); }
		}

		/// <summary>
		/// The decrease raisers mirror the increase ones but use DocumentItemAmountDecreaseKey, so
		/// the two stay separate events with separate subscribers.
		/// </summary>
		public static void OnDocumentItemAmountDecrease(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DocumentItemAmountDecreaseKey, "DocumentItemAmountDecrease", sender, e);
		}

		public static void OnDocumentItemAmountDecrease(object sender)
		{
			RaiseEvent(DocumentItemAmountDecreaseKey, "DocumentItemAmountDecrease", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscribers here see only the sender and RoutedEventArgs; which item is affected is not
		/// carried in the args.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> DocumentItemAmountDecrease
		{
			add { AddHandler(DocumentItemAmountDecreaseKey, value); }
			remove { RemoveHandler(DocumentItemAmountDecreaseKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDocumentItemAmountDecrease
		{
			add { AddPreviewHandler(DocumentItemAmountDecreaseKey, value); }
			remove { RemovePreviewHandler(DocumentItemAmountDecreaseKey, value); }
		}

		/// <summary>
		/// Forwards the given args for the edit-mark event with its own key and matching name
		/// string.
		/// </summary>
		public static void OnDocumentItemEditMark(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DocumentItemEditMarkKey, "DocumentItemEditMark", sender, e);
		}

		public static void OnDocumentItemEditMark(object sender)
		{
			RaiseEvent(DocumentItemEditMarkKey, "DocumentItemEditMark", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Accessors forward to the keyed handler methods; like every event here, it has no backing
		/// delegate field to inspect or null-check.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> DocumentItemEditMark
		{
			add { AddHandler(DocumentItemEditMarkKey, value); }
			remove { RemoveHandler(DocumentItemEditMarkKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDocumentItemEditMark
		{
			add { AddPreviewHandler(DocumentItemEditMarkKey, value); }
			remove { RemovePreviewHandler(DocumentItemEditMarkKey, value); }
		}

		/// <summary>
		/// Delete raisers pass either the caller's args or RoutedEventArgsEmpty; neither overload
		/// carries the item to delete in a model.
		/// </summary>
		public static void OnDocumentItemDelete(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DocumentItemDeleteKey, "DocumentItemDelete", sender, e);
		}

		public static void OnDocumentItemDelete(object sender)
		{
			RaiseEvent(DocumentItemDeleteKey, "DocumentItemDelete", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DocumentItemDelete
		{
			add { AddHandler(DocumentItemDeleteKey, value); }
			remove { RemoveHandler(DocumentItemDeleteKey, value); }
		}

		/// <summary>
		/// Internal preview counterpart for delete, added and removed under DocumentItemDeleteKey.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewDocumentItemDelete
		{
			add { AddPreviewHandler(DocumentItemDeleteKey, value); }
			remove { RemovePreviewHandler(DocumentItemDeleteKey, value); }
		}

		/// <summary>
		/// Raises the repeat-print event with the caller's args; the key and the name string both
		/// identify DocumentRepeatPrint.
		/// </summary>
		public static void OnDocumentRepeatPrint(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DocumentRepeatPrintKey, "DocumentRepeatPrint", sender, e);
		}

		public static void OnDocumentRepeatPrint(object sender)
		{
			RaiseEvent(DocumentRepeatPrintKey, "DocumentRepeatPrint", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription point for repeat print, routed to AddHandler/RemoveHandler by key.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> DocumentRepeatPrint
		{
			add { AddHandler(DocumentRepeatPrintKey, value); }
			remove { RemoveHandler(DocumentRepeatPrintKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDocumentRepeatPrint
		{
			add { AddPreviewHandler(DocumentRepeatPrintKey, value); }
			remove { RemovePreviewHandler(DocumentRepeatPrintKey, value); }
		}

		/// <summary>
		/// Passes the received args along for the navigate-to-additional-operations event.
		/// </summary>
		public static void OnDocumentNavigateToAdditionalOperations(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DocumentNavigateToAdditionalOperationsKey, "DocumentNavigateToAdditionalOperations", sender, e);
		}

		public static void OnDocumentNavigateToAdditionalOperations(object sender)
		{
			RaiseEvent(DocumentNavigateToAdditionalOperationsKey, "DocumentNavigateToAdditionalOperations", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers receive plain RoutedEventArgs; no target or model is attached by these raisers.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> DocumentNavigateToAdditionalOperations
		{
			add { AddHandler(DocumentNavigateToAdditionalOperationsKey, value); }
			remove { RemoveHandler(DocumentNavigateToAdditionalOperationsKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDocumentNavigateToAdditionalOperations
		{
			add { AddPreviewHandler(DocumentNavigateToAdditionalOperationsKey, value); }
			remove { RemovePreviewHandler(DocumentNavigateToAdditionalOperationsKey, value); }
		}

		/// <summary>
		/// Raises DocumentBlockUI with the caller's args; any data handlers need must travel in the
		/// args or the sender.
		/// </summary>
		public static void OnDocumentBlockUI(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DocumentBlockUIKey, "DocumentBlockUI", sender, e);
		}

		public static void OnDocumentBlockUI(object sender)
		{
			RaiseEvent(DocumentBlockUIKey, "DocumentBlockUI", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DocumentBlockUI
		{
			add { AddHandler(DocumentBlockUIKey, value); }
			remove { RemoveHandler(DocumentBlockUIKey, value); }
		}

		/// <summary>
		/// Preview registration for DocumentBlockUI, paired with removal through
		/// RemovePreviewHandler under the same key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewDocumentBlockUI
		{
			add { AddPreviewHandler(DocumentBlockUIKey, value); }
			remove { RemovePreviewHandler(DocumentBlockUIKey, value); }
		}

		/// <summary>
		/// Wraps the InventoryMode value in ModelEventArgs&lt;InventoryMode&gt; so handlers read
		/// the requested mode from the args.
		/// </summary>
		public static void OnSwitchInventoryMode(object sender, InventoryMode e)
		{
			RaiseEvent(SwitchInventoryModeKey, "SwitchInventoryMode", sender, new ModelEventArgs<InventoryMode>(e));
		}

		/// <summary>
		/// Routed raise typed on InventoryMode, the same type the event's ModelEventArgs uses.
		/// </summary>
		public static void OnSwitchInventoryMode(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<InventoryMode>(SwitchInventoryModeKey, "SwitchInventoryMode", sender, e);
		}

		/// <summary>
		/// With only a sender, the raise carries RoutedEventArgsEmpty and no InventoryMode value.
		/// </summary>
		public static void OnSwitchInventoryMode(object sender)
		{
			RaiseEvent(SwitchInventoryModeKey, "SwitchInventoryMode", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<ModelEventArgs<InventoryMode>> SwitchInventoryMode
		{
			add { AddHandler(SwitchInventoryModeKey, value); }
			remove { RemoveHandler(SwitchInventoryModeKey, value); }
		}

		/// <summary>
		/// Preview twin typed on ModelEventArgs&lt;InventoryMode&gt;, keyed like the public
		/// SwitchInventoryMode event.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<InventoryMode>> PreviewSwitchInventoryMode
		{
			add { AddPreviewHandler(SwitchInventoryModeKey, value); }
			remove { RemovePreviewHandler(SwitchInventoryModeKey, value); }
		}

		/// <summary>
		/// Delivery date-selection raiser; args are forwarded unchanged, and no date is attached
		/// here.
		/// </summary>
		public static void OnDeliverySelectDate(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DeliverySelectDateKey, "DeliverySelectDate", sender, e);
		}

		public static void OnDeliverySelectDate(object sender)
		{
			RaiseEvent(DeliverySelectDateKey, "DeliverySelectDate", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscribers to date selection register under DeliverySelectDateKey through the shared
		/// AddHandler path.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> DeliverySelectDate
		{
			add { AddHandler(DeliverySelectDateKey, value); }
			remove { RemoveHandler(DeliverySelectDateKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDeliverySelectDate
		{
			add { AddPreviewHandler(DeliverySelectDateKey, value); }
			remove { RemovePreviewHandler(DeliverySelectDateKey, value); }
		}

		/// <summary>
		/// Time selection uses its own key, distinct from date selection, so a handler attached to
		/// one is not called for the other's raise.
		/// </summary>
		public static void OnDeliverySelectTime(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DeliverySelectTimeKey, "DeliverySelectTime", sender, e);
		}

		public static void OnDeliverySelectTime(object sender)
		{
			RaiseEvent(DeliverySelectTimeKey, "DeliverySelectTime", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DeliverySelectTime
		{
			add { AddHandler(DeliverySelectTimeKey, value); }
			remove { RemoveHandler(DeliverySelectTimeKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDeliverySelectTime
		{
			add { AddPreviewHandler(DeliverySelectTimeKey, value); }
			remove { RemovePreviewHandler(DeliverySelectTimeKey, value); }
		}

		/// <summary>
		/// Raises the switch to order-data editing with the caller's args.
		/// </summary>
		public static void OnDeliverySwitchToOrderDataEdit(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DeliverySwitchToOrderDataEditKey, "DeliverySwitchToOrderDataEdit", sender, e);
		}

		public static void OnDeliverySwitchToOrderDataEdit(object sender)
		{
			RaiseEvent(DeliverySwitchToOrderDataEditKey, "DeliverySwitchToOrderDataEdit", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DeliverySwitchToOrderDataEdit
		{
			add { AddHandler(DeliverySwitchToOrderDataEditKey, value); }
			remove { RemoveHandler(DeliverySwitchToOrderDataEditKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDeliverySwitchToOrderDataEdit
		{
			add { AddPreviewHandler(DeliverySwitchToOrderDataEditKey, value); }
			remove { RemovePreviewHandler(DeliverySwitchToOrderDataEditKey, value); }
		}

		/// <summary>
		/// Counterpart raiser for switching to delivery-data editing, under
		/// DeliverySwitchToDeliveryDataEditKey.
		/// </summary>
		public static void OnDeliverySwitchToDeliveryDataEdit(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DeliverySwitchToDeliveryDataEditKey, "DeliverySwitchToDeliveryDataEdit", sender, e);
		}

		public static void OnDeliverySwitchToDeliveryDataEdit(object sender)
		{
			RaiseEvent(DeliverySwitchToDeliveryDataEditKey, "DeliverySwitchToDeliveryDataEdit", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Accessors keep subscriptions for this switch separate from the order-data switch because
		/// the keys differ.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> DeliverySwitchToDeliveryDataEdit
		{
			add { AddHandler(DeliverySwitchToDeliveryDataEditKey, value); }
			remove { RemoveHandler(DeliverySwitchToDeliveryDataEditKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDeliverySwitchToDeliveryDataEdit
		{
			add { AddPreviewHandler(DeliverySwitchToDeliveryDataEditKey, value); }
			remove { RemovePreviewHandler(DeliverySwitchToDeliveryDataEditKey, value); }
		}

		/// <summary>
		/// Deliveries-list day change passes the caller's args along; the day itself is not carried
		/// in a model by these raisers.
		/// </summary>
		public static void OnDeliveriesListChangeDay(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DeliveriesListChangeDayKey, "DeliveriesListChangeDay", sender, e);
		}

		public static void OnDeliveriesListChangeDay(object sender)
		{
			RaiseEvent(DeliveriesListChangeDayKey, "DeliveriesListChangeDay", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DeliveriesListChangeDay
		{
			add { AddHandler(DeliveriesListChangeDayKey, value); }
			remove { RemoveHandler(DeliveriesListChangeDayKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDeliveriesListChangeDay
		{
			add { AddPreviewHandler(DeliveriesListChangeDayKey, value); }
			remove { RemovePreviewHandler(DeliveriesListChangeDayKey, value); }
		}

		/// <summary>
		/// Previous-day raise for the deliveries list, with its own key and a name string equal to
		/// the event name.
		/// </summary>
		public static void OnDeliveriesListPreviousDay(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DeliveriesListPreviousDayKey, "DeliveriesListPreviousDay", sender, e);
		}

		public static void OnDeliveriesListPreviousDay(object sender)
		{
			RaiseEvent(DeliveriesListPreviousDayKey, "DeliveriesListPreviousDay", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DeliveriesListPreviousDay
		{
			add { AddHandler(DeliveriesListPreviousDayKey, value); }
			remove { RemoveHandler(DeliveriesListPreviousDayKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDeliveriesListPreviousDay
		{
			add { AddPreviewHandler(DeliveriesListPreviousDayKey, value); }
			remove { RemovePreviewHandler(DeliveriesListPreviousDayKey, value); }
		}

		/// <summary>
		/// Next-day raise; it uses a key separate from the previous-day one, so each direction has
		/// its own subscribers.
		/// </summary>
		public static void OnDeliveriesListNextDay(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DeliveriesListNextDayKey, "DeliveriesListNextDay", sender, e);
		}

		public static void OnDeliveriesListNextDay(object sender)
		{
			RaiseEvent(DeliveriesListNextDayKey, "DeliveriesListNextDay", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DeliveriesListNextDay
		{
			add { AddHandler(DeliveriesListNextDayKey, value); }
			remove { RemoveHandler(DeliveriesListNextDayKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDeliveriesListNextDay
		{
			add { AddPreviewHandler(DeliveriesListNextDayKey, value); }
			remove { RemovePreviewHandler(DeliveriesListNextDayKey, value); }
		}

		/// <summary>
		/// Period-start change for the deliveries list; like the day events, it uses plain
		/// RoutedEventArgs.
		/// </summary>
		public static void OnDeliveriesListChangePeriodStart(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DeliveriesListChangePeriodStartKey, "DeliveriesListChangePeriodStart", sender, e);
		}

		public static void OnDeliveriesListChangePeriodStart(object sender)
		{
			RaiseEvent(DeliveriesListChangePeriodStartKey, "DeliveriesListChangePeriodStart", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DeliveriesListChangePeriodStart
		{
			add { AddHandler(DeliveriesListChangePeriodStartKey, value); }
			remove { RemoveHandler(DeliveriesListChangePeriodStartKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDeliveriesListChangePeriodStart
		{
			add { AddPreviewHandler(DeliveriesListChangePeriodStartKey, value); }
			remove { RemovePreviewHandler(DeliveriesListChangePeriodStartKey, value); }
		}

		/// <summary>
		/// Period-end change uses its own key, so handlers for start and end are registered apart.
		/// </summary>
		public static void OnDeliveriesListChangePeriodEnd(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DeliveriesListChangePeriodEndKey, "DeliveriesListChangePeriodEnd", sender, e);
		}

		public static void OnDeliveriesListChangePeriodEnd(object sender)
		{
			RaiseEvent(DeliveriesListChangePeriodEndKey, "DeliveriesListChangePeriodEnd", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DeliveriesListChangePeriodEnd
		{
			add { AddHandler(DeliveriesListChangePeriodEndKey, value); }
			remove { RemoveHandler(DeliveriesListChangePeriodEndKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDeliveriesListChangePeriodEnd
		{
			add { AddPreviewHandler(DeliveriesListChangePeriodEndKey, value); }
			remove { RemovePreviewHandler(DeliveriesListChangePeriodEndKey, value); }
		}

		/// <summary>
		/// Raises the clear-search request for the deliveries list with forwarded args.
		/// </summary>
		public static void OnDeliveriesListClearSearchString(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DeliveriesListClearSearchStringKey, "DeliveriesListClearSearchString", sender, e);
		}

		public static void OnDeliveriesListClearSearchString(object sender)
		{
			RaiseEvent(DeliveriesListClearSearchStringKey, "DeliveriesListClearSearchString", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DeliveriesListClearSearchString
		{
			add { AddHandler(DeliveriesListClearSearchStringKey, value); }
			remove { RemoveHandler(DeliveriesListClearSearchStringKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDeliveriesListClearSearchString
		{
			add { AddPreviewHandler(DeliveriesListClearSearchStringKey, value); }
			remove { RemovePreviewHandler(DeliveriesListClearSearchStringKey, value); }
		}

		/// <summary>
		/// Courier-deliveries filter raise; the caller's args are passed through untouched.
		/// </summary>
		public static void OnShowCourierDeliveries(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ShowCourierDeliveriesKey, "ShowCourierDeliveries", sender, e);
		}

		public static void OnShowCourierDeliveries(object sender)
		{
			RaiseEvent(ShowCourierDeliveriesKey, "ShowCourierDeliveries", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> ShowCourierDeliveries
		{
			add { AddHandler(ShowCourierDeliveriesKey, value); }
			remove { RemoveHandler(ShowCourierDeliveriesKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewShowCourierDeliveries
		{
			add { AddPreviewHandler(ShowCourierDeliveriesKey, value); }
			remove { RemovePreviewHandler(ShowCourierDeliveriesKey, value); }
		}

		/// <summary>
		/// Self-service filter raise, keyed separately from the courier and combined filters.
		/// </summary>
		public static void OnShowSelfServiceDeliveries(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ShowSelfServiceDeliveriesKey, "ShowSelfServiceDeliveries", sender, e);
		}

		public static void OnShowSelfServiceDeliveries(object sender)
		{
			RaiseEvent(ShowSelfServiceDeliveriesKey, "ShowSelfServiceDeliveries", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> ShowSelfServiceDeliveries
		{
			add { AddHandler(ShowSelfServiceDeliveriesKey, value); }
			remove { RemoveHandler(ShowSelfServiceDeliveriesKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewShowSelfServiceDeliveries
		{
			add { AddPreviewHandler(ShowSelfServiceDeliveriesKey, value); }
			remove { RemovePreviewHandler(ShowSelfServiceDeliveriesKey, value); }
		}

		/// <summary>
		/// Combined courier and self-service raise with its own key, so it does not trigger the two
		/// single-filter events.
		/// </summary>
		public static void OnShowCourierAndSelfServiceDeliveries(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ShowCourierAndSelfServiceDeliveriesKey, "ShowCourierAndSelfServiceDeliveries", sender, e);
		}

		public static void OnShowCourierAndSelfServiceDeliveries(object sender)
		{
			RaiseEvent(ShowCourierAndSelfServiceDeliveriesKey, "ShowCourierAndSelfServiceDeliveries", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription for the combined filter. Only this public event is declared for its key, so
		/// subscription goes through AddHandler alone.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ShowCourierAndSelfServiceDeliveries
		{
			add { AddHandler(ShowCourierAndSelfServiceDeliveriesKey, value); }
			remove { RemoveHandler(ShowCourierAndSelfServiceDeliveriesKey, value); }
		}
	}
}
