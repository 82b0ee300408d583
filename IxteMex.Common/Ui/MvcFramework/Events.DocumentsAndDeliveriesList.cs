/*
 * Declares one group of static, application-wide notifications for document editing, document item
 * lists, inventory mode and the deliveries list. Each notification is identified by a single key
 * field. The public event's add and remove hand the delegate to AddHandler or RemoveHandler under
 * that key, and the internal Preview event passes it to AddPreviewHandler or RemovePreviewHandler
 * under the same key. The On… methods raise a notification by passing that key, a name string and
 * the sender to RaiseEvent. Most notifications carry plain RoutedEventArgs, while
 * DocumentItemClick, DocumentItemMultipleSelectionAreaClick and SwitchInventoryMode carry a model
 * wrapped in ModelEventArgs<T>.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;

namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {
        /// <summary>
        /// Subscription side of FormNewDocument: the delegate is registered under
        /// FormNewDocumentKey, the same key used by the Preview variant below, so both describe one
        /// notification and differ only in which registration call receives the handler.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> FormNewDocument
        {
            add { AddHandler(FormNewDocumentKey, value); }
            // Detaching must use the same key as attaching; if the two accessors named different
            // keys, a handler added here could not be removed through this event.
            remove { RemoveHandler(FormNewDocumentKey, value); }
        }

        /// <summary>
        /// Being internal, the Preview form can only be subscribed from inside this assembly, so
        /// outside code sees just the public event for this key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewFormNewDocument
        {
            add { AddPreviewHandler(FormNewDocumentKey, value); }
            remove { RemovePreviewHandler(FormNewDocumentKey, value); }
        }

        /// <summary>
        /// Forwards a caller-supplied RoutedEventArgs unchanged; the string literal is passed as
        /// plain text, so it must be kept in step by hand when the event is renamed because no
        /// compiler check ties it to the event name.
        /// </summary>
        public static void OnFindTargetCustomerForNewDocument( object sender, RoutedEventArgs e )
        {
            RaiseEvent(FindTargetCustomerForNewDocumentKey, "FindTargetCustomerForNewDocument", sender, e);
        }

        /// <summary>
        /// Convenience overload for callers with no arguments of their own: it substitutes
        /// RoutedEventArgsEmpty, so handlers still receive a non-null args object from RaiseEvent.
        /// </summary>
        public static void OnFindTargetCustomerForNewDocument( object sender )
        {
            RaiseEvent(FindTargetCustomerForNewDocumentKey, "FindTargetCustomerForNewDocument", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers attached here and through PreviewFindTargetCustomerForNewDocument share
        /// FindTargetCustomerForNewDocumentKey, which is also the key both raise overloads above
        /// pass to RaiseEvent.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> FindTargetCustomerForNewDocument
        {
            add { AddHandler(FindTargetCustomerForNewDocumentKey, value); }
            remove { RemoveHandler(FindTargetCustomerForNewDocumentKey, value); }
        }

        /// <summary>
        /// Preview registration for the same key; a maintainer changing the key must change it in
        /// all four members of this group together, or raising and subscribing would no longer
        /// meet.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewFindTargetCustomerForNewDocument
        {
            add { AddPreviewHandler(FindTargetCustomerForNewDocumentKey, value); }
            remove { RemovePreviewHandler(FindTargetCustomerForNewDocumentKey, value); }
        }

        /// <summary>
        /// Example: OnDocumentSave(view, args) becomes RaiseEvent(DocumentSaveKey, "DocumentSave",
        /// view, args), with key, name and sender passed through without change.
        /// </summary>
        public static void OnDocumentSave( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DocumentSaveKey, "DocumentSave", sender, e);
        }

        /// <summary>
        /// Same call as the overload above with RoutedEventArgsEmpty as the arguments, e.g.
        /// OnDocumentSave(view) reaches RaiseEvent(DocumentSaveKey, "DocumentSave", view,
        /// RoutedEventArgsEmpty).
        /// </summary>
        public static void OnDocumentSave( object sender )
        {
            RaiseEvent(DocumentSaveKey, "DocumentSave", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handler type is EventHandler&lt;RoutedEventArgs&gt;, matching the args both raise
        /// overloads pass, so no payload beyond sender and the routed args reaches subscribers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DocumentSave
        {
            add { AddHandler(DocumentSaveKey, value); }
            remove { RemoveHandler(DocumentSaveKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDocumentSave
        {
            add { AddPreviewHandler(DocumentSaveKey, value); }
            remove { RemovePreviewHandler(DocumentSaveKey, value); }
        }

        /// <summary>
        /// Raising with explicit args; the key, rather than the name string, is what AddHandler and
        /// AddPreviewHandler registered handlers under in this file.
        /// </summary>
        public static void OnDocumentSendToServer( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DocumentSendToServerKey, "DocumentSendToServer", sender, e);
        }

        /// <summary>
        /// Argument-free form; callers that only need to signal the request pass their own sender
        /// and nothing else.
        /// </summary>
        public static void OnDocumentSendToServer( object sender )
        {
            RaiseEvent(DocumentSendToServerKey, "DocumentSendToServer", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for DocumentSendToServerKey; paired with the internal Preview event
        /// below under the identical key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DocumentSendToServer
        {
            add { AddHandler(DocumentSendToServerKey, value); }
            remove { RemoveHandler(DocumentSendToServerKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDocumentSendToServer
        {
            add { AddPreviewHandler(DocumentSendToServerKey, value); }
            remove { RemovePreviewHandler(DocumentSendToServerKey, value); }
        }

        /// <summary>
        /// Raises the cancel notification with the caller's args; the name string repeats the event
        /// name exactly, as in every other raise method here.
        /// </summary>
        public static void OnDocumentCancel( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DocumentCancelKey, "DocumentCancel", sender, e);
        }

        /// <summary>
        /// Argument-free cancel; RoutedEventArgsEmpty stands in so the RaiseEvent signature stays
        /// the same as in the two-argument form.
        /// </summary>
        public static void OnDocumentCancel( object sender )
        {
            RaiseEvent(DocumentCancelKey, "DocumentCancel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Registration and removal both go through DocumentCancelKey, keeping attach and detach
        /// symmetric.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DocumentCancel
        {
            add { AddHandler(DocumentCancelKey, value); }
            remove { RemoveHandler(DocumentCancelKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDocumentCancel
        {
            add { AddPreviewHandler(DocumentCancelKey, value); }
            remove { RemovePreviewHandler(DocumentCancelKey, value); }
        }

        /// <summary>
        /// Amount-edit raise; the signature mirrors DocumentSave and DocumentCancel, so only the
        /// key and name string distinguish it.
        /// </summary>
        public static void OnDocumentAmountEdit( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DocumentAmountEditKey, "DocumentAmountEdit", sender, e);
        }

        /// <summary>
        /// Sender-only variant, completing the same pair of overloads that every plain
        /// RoutedEventArgs notification in this file has.
        /// </summary>
        public static void OnDocumentAmountEdit( object sender )
        {
            RaiseEvent(DocumentAmountEditKey, "DocumentAmountEdit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers attach under DocumentAmountEditKey; the args type is the plain
        /// RoutedEventArgs, so no edited amount is carried in the event itself.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DocumentAmountEdit
        {
            add { AddHandler(DocumentAmountEditKey, value); }
            remove { RemoveHandler(DocumentAmountEditKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDocumentAmountEdit
        {
            add { AddPreviewHandler(DocumentAmountEditKey, value); }
            remove { RemovePreviewHandler(DocumentAmountEditKey, value); }
        }

        /// <summary>
        /// Size-edit raise using DocumentSizeEditKey; a wrong key here would deliver the call to
        /// another notification's handlers while still logging or reporting the "DocumentSizeEdit"
        /// name.
        /// </summary>
        public static void OnDocumentSizeEdit( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DocumentSizeEditKey, "DocumentSizeEdit", sender, e);
        }

        /// <summary>
        /// Argument-free form of the size-edit raise.
        /// </summary>
        public static void OnDocumentSizeEdit( object sender )
        {
            RaiseEvent(DocumentSizeEditKey, "DocumentSizeEdit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public and Preview size-edit events share one key, as every group in this file does.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DocumentSizeEdit
        {
            add { AddHandler(DocumentSizeEditKey, value); }
            remove { RemoveHandler(DocumentSizeEditKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDocumentSizeEdit
        {
            add { AddPreviewHandler(DocumentSizeEditKey, value); }
            remove { RemovePreviewHandler(DocumentSizeEditKey, value); }
        }

        /// <summary>
        /// Wraps the clicked tree item in a new ModelEventArgs&lt;IDocumentTreeItemModel&gt; and
        /// uses the generic RaiseEvent, so handlers typed on the model args receive the item as the
        /// payload.
        /// </summary>
        public static void OnDocumentItemClick( object sender, IDocumentTreeItemModel e )
        {
            RaiseEvent<IDocumentTreeItemModel>(DocumentItemClickKey, "DocumentItemClick", sender, new ModelEventArgs<IDocumentTreeItemModel>(e));
        }

        /// <summary>
        /// For callers already holding RoutedEventArgs, such as a control's own routed event:
        /// RaiseRoutedEvent is given the model type as its type argument instead of a wrapped
        /// model.
        /// </summary>
        public static void OnDocumentItemClick( object sender, RoutedEventArgs e )
        {
            RaiseRoutedEvent<IDocumentTreeItemModel>(DocumentItemClickKey, "DocumentItemClick", sender, e);
        }

        /// <summary>
        /// Sender-only form goes through the non-generic RaiseEvent with RoutedEventArgsEmpty, so
        /// no IDocumentTreeItemModel is supplied on this path, unlike the model overload above.
        /// </summary>
        public static void OnDocumentItemClick( object sender )
        {
            RaiseEvent(DocumentItemClickKey, "DocumentItemClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers are EventHandler&lt;ModelEventArgs&lt;IDocumentTreeItemModel&gt;&gt;, matching
        /// the type argument both generic raise calls above use for this key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDocumentTreeItemModel>> DocumentItemClick
        {
            add { AddHandler(DocumentItemClickKey, value); }
            remove { RemoveHandler(DocumentItemClickKey, value); }
        }

        /// <summary>
        /// Preview form uses the same model-typed handler signature, so preview and ordinary
        /// subscribers can share one handler method.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDocumentTreeItemModel>> PreviewDocumentItemClick
        {
            add { AddPreviewHandler(DocumentItemClickKey, value); }
            remove { RemovePreviewHandler(DocumentItemClickKey, value); }
        }

        /// <summary>
        /// Same three-overload pattern as DocumentItemClick, but the payload type is
        /// IDocumentItemModel rather than IDocumentTreeItemModel; handlers for the two clicks are
        /// not interchangeable.
        /// </summary>
        public static void OnDocumentItemMultipleSelectionAreaClick(object sender, IDocumentItemModel e)
        {
            RaiseEvent<IDocumentItemModel>(DocumentItemMultipleSelectionAreaClickKey, "DocumentItemMultipleSelectionAreaClick", sender, new ModelEventArgs<IDocumentItemModel>(e));
        }

        /// <summary>
        /// Routed-args path with IDocumentItemModel as the type argument, keeping it consistent
        /// with the typed event declared below.
        /// </summary>
        public static void OnDocumentItemMultipleSelectionAreaClick(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IDocumentItemModel>(DocumentItemMultipleSelectionAreaClickKey, "DocumentItemMultipleSelectionAreaClick", sender, e);
        }

        /// <summary>
        /// Plain RaiseEvent with RoutedEventArgsEmpty; no item model is attached when this overload
        /// is used.
        /// </summary>
        public static void OnDocumentItemMultipleSelectionAreaClick(object sender)
        {
            RaiseEvent(DocumentItemMultipleSelectionAreaClickKey, "DocumentItemMultipleSelectionAreaClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers read the clicked item from ModelEventArgs&lt;IDocumentItemModel&gt;.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDocumentItemModel>> DocumentItemMultipleSelectionAreaClick
        {
            add { AddHandler(DocumentItemMultipleSelectionAreaClickKey, value); }
            remove { RemoveHandler(DocumentItemMultipleSelectionAreaClickKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<IDocumentItemModel>> PreviewDocumentItemMultipleSelectionAreaClick
        {
            add { AddPreviewHandler(DocumentItemMultipleSelectionAreaClickKey, value); }
            remove { RemovePreviewHandler(DocumentItemMultipleSelectionAreaClickKey, value); }
        }

        /// <summary>
        /// Raises the increase notification; the args carry no step size, so any amount change is
        /// left to whoever handles it.
        /// </summary>
        public static void OnDocumentItemAmountIncrease(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DocumentItemAmountIncreaseKey, "DocumentItemAmountIncrease", sender, e);
        }

        /// <summary>
        /// Argument-free increase, the usual form when a sender alone identifies which item to
        /// change.
        /// </summary>
        public static void OnDocumentItemAmountIncrease(object sender)
        {
            RaiseEvent(DocumentItemAmountIncreaseKey, "DocumentItemAmountIncrease", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscription for DocumentItemAmountIncreaseKey; it is separate from the decrease key, so
        /// the two directions never reach each other's handlers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DocumentItemAmountIncrease
        {
            add { AddHandler(DocumentItemAmountIncreaseKey, value); }
            remove { RemoveHandler(DocumentItemAmountIncreaseKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDocumentItemAmountIncrease
        {
            add { AddPreviewHandler(DocumentItemAmountIncreaseKey, value); }
            remove { RemovePreviewHandler(DocumentItemAmountIncreaseKey, value); }
        }

        /// <summary>
        /// Decrease counterpart of the increase raise, built the same way with its own key and name
        /// string.
        /// </summary>
        public static void OnDocumentItemAmountDecrease(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DocumentItemAmountDecreaseKey, "DocumentItemAmountDecrease", sender, e);
        }

        /// <summary>
        /// Sender-only decrease; passes RoutedEventArgsEmpty like its increase counterpart.
        /// </summary>
        public static void OnDocumentItemAmountDecrease(object sender)
        {
            RaiseEvent(DocumentItemAmountDecreaseKey, "DocumentItemAmountDecrease", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers attach under DocumentItemAmountDecreaseKey, paired with the internal Preview
        /// event below.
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
        /// Edit-mark raise with the caller's args, forwarded as given.
        /// </summary>
        public static void OnDocumentItemEditMark( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DocumentItemEditMarkKey, "DocumentItemEditMark", sender, e);
        }

        /// <summary>
        /// Argument-free edit-mark raise.
        /// </summary>
        public static void OnDocumentItemEditMark( object sender )
        {
            RaiseEvent(DocumentItemEditMarkKey, "DocumentItemEditMark", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Plain RoutedEventArgs handler type; the marked item must be found through the sender or
        /// the handler's own state.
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
        /// Item-delete raise; like the other item actions it passes no item model, only sender and
        /// args.
        /// </summary>
        public static void OnDocumentItemDelete( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DocumentItemDeleteKey, "DocumentItemDelete", sender, e);
        }

        /// <summary>
        /// Sender-only delete.
        /// </summary>
        public static void OnDocumentItemDelete( object sender )
        {
            RaiseEvent(DocumentItemDeleteKey, "DocumentItemDelete", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription under DocumentItemDeleteKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DocumentItemDelete
        {
            add { AddHandler(DocumentItemDeleteKey, value); }
            remove { RemoveHandler(DocumentItemDeleteKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDocumentItemDelete
        {
            add { AddPreviewHandler(DocumentItemDeleteKey, value); }
            remove { RemovePreviewHandler(DocumentItemDeleteKey, value); }
        }

        /// <summary>
        /// Repeat-print raise, forwarded to RaiseEvent under DocumentRepeatPrintKey.
        /// </summary>
        public static void OnDocumentRepeatPrint( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DocumentRepeatPrintKey, "DocumentRepeatPrint", sender, e);
        }

        /// <summary>
        /// Argument-free repeat-print.
        /// </summary>
        public static void OnDocumentRepeatPrint( object sender )
        {
            RaiseEvent(DocumentRepeatPrintKey, "DocumentRepeatPrint", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscription and removal both keyed by DocumentRepeatPrintKey.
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
        /// Navigation request to additional operations; the name string is the full event name, so
        /// it must match character for character.
        /// </summary>
        public static void OnDocumentNavigateToAdditionalOperations( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DocumentNavigateToAdditionalOperationsKey, "DocumentNavigateToAdditionalOperations", sender, e);
        }

        /// <summary>
        /// Sender-only navigation request.
        /// </summary>
        public static void OnDocumentNavigateToAdditionalOperations( object sender )
        {
            RaiseEvent(DocumentNavigateToAdditionalOperationsKey, "DocumentNavigateToAdditionalOperations", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event for DocumentNavigateToAdditionalOperationsKey; the matching Preview event
        /// follows.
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
        /// Block-UI raise; the args carry no on/off flag, so any state must come from the sender or
        /// the handler.
        /// </summary>
        public static void OnDocumentBlockUI( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DocumentBlockUIKey, "DocumentBlockUI", sender, e);
        }

        /// <summary>
        /// Argument-free block-UI raise.
        /// </summary>
        public static void OnDocumentBlockUI( object sender )
        {
            RaiseEvent(DocumentBlockUIKey, "DocumentBlockUI", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers attach under DocumentBlockUIKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DocumentBlockUI
        {
            add { AddHandler(DocumentBlockUIKey, value); }
            remove { RemoveHandler(DocumentBlockUIKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDocumentBlockUI
        {
            add { AddPreviewHandler(DocumentBlockUIKey, value); }
            remove { RemovePreviewHandler(DocumentBlockUIKey, value); }
        }

        /// <summary>
        /// Wraps the requested InventoryMode value in ModelEventArgs&lt;InventoryMode&gt; and
        /// raises it through the generic RaiseEvent, e.g. OnSwitchInventoryMode(view, mode)
        /// delivers mode to typed handlers.
        /// </summary>
        public static void OnSwitchInventoryMode(object sender, InventoryMode e)
        {
            RaiseEvent<InventoryMode>(SwitchInventoryModeKey, "SwitchInventoryMode", sender, new ModelEventArgs<InventoryMode>(e));
        }

        /// <summary>
        /// Routed-args path, with InventoryMode as the type argument, matching the handler type of
        /// SwitchInventoryMode.
        /// </summary>
        public static void OnSwitchInventoryMode( object sender, RoutedEventArgs e )
        {
            RaiseRoutedEvent<InventoryMode>(SwitchInventoryModeKey, "SwitchInventoryMode", sender, e);
        }

        /// <summary>
        /// Uses the non-generic RaiseEvent with RoutedEventArgsEmpty, so no InventoryMode value is
        /// supplied on this path.
        /// </summary>
        public static void OnSwitchInventoryMode( object sender )
        {
            RaiseEvent(SwitchInventoryModeKey, "SwitchInventoryMode", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive ModelEventArgs&lt;InventoryMode&gt; and can read the requested mode
        /// from the args.
        /// </summary>
        public static event EventHandler<ModelEventArgs<InventoryMode>> SwitchInventoryMode
        {
            add { AddHandler(SwitchInventoryModeKey, value); }
            remove { RemoveHandler(SwitchInventoryModeKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<InventoryMode>> PreviewSwitchInventoryMode
        {
            add { AddPreviewHandler(SwitchInventoryModeKey, value); }
            remove { RemovePreviewHandler(SwitchInventoryModeKey, value); }
        }

        /// <summary>
        /// Delivery date-selection raise; the chosen date is not carried in the RoutedEventArgs
        /// type used here.
        /// </summary>
        public static void OnDeliverySelectDate( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DeliverySelectDateKey, "DeliverySelectDate", sender, e);
        }

        /// <summary>
        /// Sender-only date-selection raise.
        /// </summary>
        public static void OnDeliverySelectDate( object sender )
        {
            RaiseEvent(DeliverySelectDateKey, "DeliverySelectDate", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscription for DeliverySelectDateKey; it is kept apart from the time-selection key
        /// below.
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
        /// Time-selection raise, built like the date one with its own key.
        /// </summary>
        public static void OnDeliverySelectTime( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DeliverySelectTimeKey, "DeliverySelectTime", sender, e);
        }

        /// <summary>
        /// Argument-free time-selection raise.
        /// </summary>
        public static void OnDeliverySelectTime( object sender )
        {
            RaiseEvent(DeliverySelectTimeKey, "DeliverySelectTime", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers attach under DeliverySelectTimeKey.
        /// </summary>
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
        /// Switches a delivery form to order-data editing; its counterpart below switches to
        /// delivery-data editing under a different key.
        /// </summary>
        public static void OnDeliverySwitchToOrderDataEdit( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DeliverySwitchToOrderDataEditKey, "DeliverySwitchToOrderDataEdit", sender, e);
        }

        /// <summary>
        /// Sender-only form of the order-data switch.
        /// </summary>
        public static void OnDeliverySwitchToOrderDataEdit( object sender )
        {
            RaiseEvent(DeliverySwitchToOrderDataEditKey, "DeliverySwitchToOrderDataEdit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event for DeliverySwitchToOrderDataEditKey.
        /// </summary>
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
        /// Delivery-data editing switch; a separate key means handlers for one edit mode are not
        /// triggered by the other.
        /// </summary>
        public static void OnDeliverySwitchToDeliveryDataEdit( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DeliverySwitchToDeliveryDataEditKey, "DeliverySwitchToDeliveryDataEdit", sender, e);
        }

        /// <summary>
        /// Sender-only form of the delivery-data switch.
        /// </summary>
        public static void OnDeliverySwitchToDeliveryDataEdit( object sender )
        {
            RaiseEvent(DeliverySwitchToDeliveryDataEditKey, "DeliverySwitchToDeliveryDataEdit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscription under DeliverySwitchToDeliveryDataEditKey.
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
        /// Day-change raise for the deliveries list; the new day is not part of the args, so
        /// handlers must obtain it from the sender or their own state.
        /// </summary>
        public static void OnDeliveriesListChangeDay( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DeliveriesListChangeDayKey, "DeliveriesListChangeDay", sender, e);
        }

        /// <summary>
        /// Argument-free day change.
        /// </summary>
        public static void OnDeliveriesListChangeDay( object sender )
        {
            RaiseEvent(DeliveriesListChangeDayKey, "DeliveriesListChangeDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers attach under DeliveriesListChangeDayKey, which is distinct from the
        /// previous-day and next-day keys.
        /// </summary>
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
        /// Previous-day step; paired with OnDeliveriesListNextDay, each with its own key so a
        /// handler can react to one direction only.
        /// </summary>
        public static void OnDeliveriesListPreviousDay( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DeliveriesListPreviousDayKey, "DeliveriesListPreviousDay", sender, e);
        }

        /// <summary>
        /// Sender-only previous-day step.
        /// </summary>
        public static void OnDeliveriesListPreviousDay( object sender )
        {
            RaiseEvent(DeliveriesListPreviousDayKey, "DeliveriesListPreviousDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscription for DeliveriesListPreviousDayKey.
        /// </summary>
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
        /// Next-day step, mirroring the previous-day raise.
        /// </summary>
        public static void OnDeliveriesListNextDay( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DeliveriesListNextDayKey, "DeliveriesListNextDay", sender, e);
        }

        /// <summary>
        /// Sender-only next-day step.
        /// </summary>
        public static void OnDeliveriesListNextDay( object sender )
        {
            RaiseEvent(DeliveriesListNextDayKey, "DeliveriesListNextDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscription for DeliveriesListNextDayKey.
        /// </summary>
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
        /// Raises a change of the deliveries list period's start; start and end use separate keys
        /// so handlers can respond to each bound separately.
        /// </summary>
        public static void OnDeliveriesListChangePeriodStart( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DeliveriesListChangePeriodStartKey, "DeliveriesListChangePeriodStart", sender, e);
        }

        /// <summary>
        /// Sender-only period-start change.
        /// </summary>
        public static void OnDeliveriesListChangePeriodStart( object sender )
        {
            RaiseEvent(DeliveriesListChangePeriodStartKey, "DeliveriesListChangePeriodStart", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers attach under DeliveriesListChangePeriodStartKey, with a matching Preview event
        /// below.
        /// </summary>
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
        /// Period-end change, forwarding the caller's args under DeliveriesListChangePeriodEndKey
        /// and the "DeliveriesListChangePeriodEnd" name.
        /// </summary>
        public static void OnDeliveriesListChangePeriodEnd( object sender, RoutedEventArgs e )
        {
            RaiseEvent(DeliveriesListChangePeriodEndKey, "DeliveriesListChangePeriodEnd", sender, e);
        }
    }
}
