/*
 * Declares static, application-wide events for the order table, guest count, waiter, price list
 * documents, the preliminary order popup, stop list edit mode and moving dishes between guests, as
 * one part of the partial Events class. Every event follows one pattern: a key ties together a set
 * of On… raise methods, a public event whose add and remove accessors register handlers through
 * AddHandler and RemoveHandler, and, for most events, an internal Preview event registered through
 * AddPreviewHandler and RemovePreviewHandler. Raising passes the key, the event's name as a
 * string, the sender and an argument object to RaiseEvent or RaiseRoutedEvent. A publisher
 * therefore needs only these static members and no reference to its subscribers. Events that carry
 * a model value also get an overload that wraps the value in ModelEventArgs<T>.
 */
namespace IxteMex.Common.Ui.MvcFramework
{
    #region Using
    
    using System;
    using System.Windows;

    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;

    #endregion

    public static partial class Events
    {
        /// <summary>
        /// Raise overload for callers that already hold a RoutedEventArgs. Its (object,
        /// RoutedEventArgs) signature matches the WPF RoutedEventHandler delegate, so it can be
        /// used as one directly. The args object is forwarded unchanged together with the key and
        /// the name string.
        /// </summary>
        public static void OnSelectOrderGuestCount(object sender, RoutedEventArgs e)
        {
            // The key passed here is the same one used by the SelectOrderGuestCount and
            // PreviewSelectOrderGuestCount accessors below. That shared key is what lets this
            // raise reach their handlers. Key and name string are separate arguments and must be
            // kept paired by hand, because the compiler cannot tell when one is edited without the
            // other.
            RaiseEvent(SelectOrderGuestCountKey, "SelectOrderGuestCount", sender, e);
        }

        /// <summary>
        /// Sender-only overload for calls that have no event args at hand. It substitutes
        /// RoutedEventArgsEmpty, so the args value passed on is that member rather than a null
        /// argument.
        /// </summary>
        public static void OnSelectOrderGuestCount(object sender)
        {
            RaiseEvent(SelectOrderGuestCountKey, "SelectOrderGuestCount", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Custom add and remove accessors mean no compiler-generated delegate field backs this
        /// event. Subscriptions are kept wherever AddHandler stores them under
        /// SelectOrderGuestCountKey, and the raise methods above reach them only through that same
        /// key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectOrderGuestCount
        {
            add { AddHandler(SelectOrderGuestCountKey, value); }
            remove { RemoveHandler(SelectOrderGuestCountKey, value); }
        }
        
        /// <summary>
        /// Internal, so only code in the same assembly can subscribe. It uses the same key as the
        /// public event but goes through AddPreviewHandler instead of AddHandler, so which path a
        /// handler joins depends only on which of the two events it subscribes to.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSelectOrderGuestCount
        {
            add { AddPreviewHandler(SelectOrderGuestCountKey, value); }
            remove { RemovePreviewHandler(SelectOrderGuestCountKey, value); }
        }

        /// <summary>
        /// Same three-part shape as SelectOrderGuestCount, keyed by SelectOrderTableKey. When
        /// adding an event, copy the whole shape: raise methods, public event and preview event
        /// must all use one key, or a raise will miss handlers added through the other members.
        /// </summary>
        public static void OnSelectOrderTable(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SelectOrderTableKey, "SelectOrderTable", sender, e);
        }

        /// <summary>
        /// Passes RoutedEventArgsEmpty, just as the other sender-only overloads do, so handlers
        /// cannot tell this call apart by its args from any other argument-less raise.
        /// </summary>
        public static void OnSelectOrderTable(object sender)
        {
            RaiseEvent(SelectOrderTableKey, "SelectOrderTable", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> SelectOrderTable
        {
            add { AddHandler(SelectOrderTableKey, value); }
            remove { RemoveHandler(SelectOrderTableKey, value); }
        }
        
        /// <summary>
        /// Preview counterpart of SelectOrderTable. It is registered under SelectOrderTableKey, so
        /// the same raise methods serve both events.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSelectOrderTable
        {
            add { AddPreviewHandler(SelectOrderTableKey, value); }
            remove { RemovePreviewHandler(SelectOrderTableKey, value); }
        }

        /// <summary>
        /// A plain event with no model payload: handlers receive only the sender and a
        /// RoutedEventArgs, and must get any selected document from the sender or from their own
        /// state.
        /// </summary>
        public static void OnSelectAdditionalInactivePriceListDocument(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SelectAdditionalInactivePriceListDocumentKey, "SelectAdditionalInactivePriceListDocument", sender, e);
        }

        public static void OnSelectAdditionalInactivePriceListDocument(object sender)
        {
            RaiseEvent(SelectAdditionalInactivePriceListDocumentKey, "SelectAdditionalInactivePriceListDocument", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribes under SelectAdditionalInactivePriceListDocumentKey. That key is distinct from
        /// SetPriceListDocumentKey below, so selecting and setting a price list document reach
        /// separate handler sets.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectAdditionalInactivePriceListDocument
        {
            add { AddHandler(SelectAdditionalInactivePriceListDocumentKey, value); }
            remove { RemoveHandler(SelectAdditionalInactivePriceListDocumentKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewSelectAdditionalInactivePriceListDocument
        {
            add { AddPreviewHandler(SelectAdditionalInactivePriceListDocumentKey, value); }
            remove { RemovePreviewHandler(SelectAdditionalInactivePriceListDocumentKey, value); }
        }

        /// <summary>
        /// Like the other plain events, the overload that takes a RoutedEventArgs can serve as a
        /// RoutedEventHandler delegate. The sender-only overload below serves calls from code.
        /// </summary>
        public static void OnSetPriceListDocument(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SetPriceListDocumentKey, "SetPriceListDocument", sender, e);
        }

        public static void OnSetPriceListDocument(object sender)
        {
            RaiseEvent(SetPriceListDocumentKey, "SetPriceListDocument", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> SetPriceListDocument
        {
            add { AddHandler(SetPriceListDocumentKey, value); }
            remove { RemoveHandler(SetPriceListDocumentKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewSetPriceListDocument
        {
            add { AddPreviewHandler(SetPriceListDocumentKey, value); }
            remove { RemovePreviewHandler(SetPriceListDocumentKey, value); }
        }

        /// <summary>
        /// Model overload. It wraps the preliminary order number model in a new
        /// ModelEventArgs&lt;IPreliminaryOrderNumberModel&gt;, which is the argument type the
        /// ShowPreliminaryOrderPopup handlers are declared with. Nothing here checks e, so a null
        /// model is wrapped as it is.
        /// </summary>
        public static void OnShowPreliminaryOrderPopup(object sender, IPreliminaryOrderNumberModel e)
        {
            RaiseEvent(ShowPreliminaryOrderPopupKey, "ShowPreliminaryOrderPopup", sender, new ModelEventArgs<IPreliminaryOrderNumberModel>(e));
        }

        /// <summary>
        /// When the caller has only a RoutedEventArgs, RaiseRoutedEvent is given the model type
        /// through its type argument, because the static type of e says nothing about which model
        /// the handlers expect.
        /// </summary>
        public static void OnShowPreliminaryOrderPopup(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IPreliminaryOrderNumberModel>(ShowPreliminaryOrderPopupKey, "ShowPreliminaryOrderPopup", sender, e);
        }

        /// <summary>
        /// Unlike the model overload, this one wraps no model. It passes RoutedEventArgsEmpty, the
        /// same value the plain events use.
        /// </summary>
        public static void OnShowPreliminaryOrderPopup(object sender)
        {
            RaiseEvent(ShowPreliminaryOrderPopupKey, "ShowPreliminaryOrderPopup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers are typed for ModelEventArgs&lt;IPreliminaryOrderNumberModel&gt; rather than
        /// plain RoutedEventArgs, but they still register under a key through the same AddHandler
        /// and RemoveHandler calls as the plain events.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IPreliminaryOrderNumberModel>> ShowPreliminaryOrderPopup
        {
            add { AddHandler(ShowPreliminaryOrderPopupKey, value); }
            remove { RemoveHandler(ShowPreliminaryOrderPopupKey, value); }
        }
        
        internal static event EventHandler<ModelEventArgs<IPreliminaryOrderNumberModel>> PreviewShowPreliminaryOrderPopup
        {
            add { AddPreviewHandler(ShowPreliminaryOrderPopupKey, value); }
            remove { RemovePreviewHandler(ShowPreliminaryOrderPopupKey, value); }
        }

        /// <summary>
        /// EnterToStopListEditMode and ExitFromStopListEditMode are separate events with separate
        /// keys. A subscriber that tracks the mode must handle both, and nothing here pairs them or
        /// rejects two enters in a row.
        /// </summary>
        public static void OnEnterToStopListEditMode(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EnterToStopListEditModeKey, "EnterToStopListEditMode", sender, e);
        }

        public static void OnEnterToStopListEditMode(object sender)
        {
            RaiseEvent(EnterToStopListEditModeKey, "EnterToStopListEditMode", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> EnterToStopListEditMode
        {
            add { AddHandler(EnterToStopListEditModeKey, value); }
            remove { RemoveHandler(EnterToStopListEditModeKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewEnterToStopListEditMode
        {
            add { AddPreviewHandler(EnterToStopListEditModeKey, value); }
            remove { RemovePreviewHandler(EnterToStopListEditModeKey, value); }
        }

        /// <summary>
        /// The counterpart of EnterToStopListEditMode. It is raised and subscribed under
        /// ExitFromStopListEditModeKey only.
        /// </summary>
        public static void OnExitFromStopListEditMode(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ExitFromStopListEditModeKey, "ExitFromStopListEditMode", sender, e);
        }

        public static void OnExitFromStopListEditMode(object sender)
        {
            RaiseEvent(ExitFromStopListEditModeKey, "ExitFromStopListEditMode", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ExitFromStopListEditMode
        {
            add { AddHandler(ExitFromStopListEditModeKey, value); }
            remove { RemoveHandler(ExitFromStopListEditModeKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewExitFromStopListEditMode
        {
            add { AddPreviewHandler(ExitFromStopListEditModeKey, value); }
            remove { RemovePreviewHandler(ExitFromStopListEditModeKey, value); }
        }

        /// <summary>
        /// ChangeOrderTable carries no payload, while OrderTableChanged below carries a Boolean.
        /// The two use different keys, so handlers of one are never reached by raises of the other.
        /// </summary>
        public static void OnChangeOrderTable(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ChangeOrderTableKey, "ChangeOrderTable", sender, e);
        }

        public static void OnChangeOrderTable(object sender)
        {
            RaiseEvent(ChangeOrderTableKey, "ChangeOrderTable", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ChangeOrderTable
        {
            add { AddHandler(ChangeOrderTableKey, value); }
            remove { RemoveHandler(ChangeOrderTableKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewChangeOrderTable
        {
            add { AddPreviewHandler(ChangeOrderTableKey, value); }
            remove { RemovePreviewHandler(ChangeOrderTableKey, value); }
        }

        /// <summary>
        /// Wraps the Boolean in ModelEventArgs&lt;Boolean&gt;, so handlers read the flag from the
        /// args. For example, OnOrderTableChanged(this, true) raises with a
        /// ModelEventArgs&lt;Boolean&gt; built from true.
        /// </summary>
        public static void OnOrderTableChanged(object sender, Boolean e)
        {
            RaiseEvent(OrderTableChangedKey, "OrderTableChanged", sender, new ModelEventArgs<Boolean>(e));
        }

        /// <summary>
        /// The Boolean type argument keeps this path consistent with the
        /// ModelEventArgs&lt;Boolean&gt; type that the OrderTableChanged handlers are declared
        /// with.
        /// </summary>
        public static void OnOrderTableChanged(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<Boolean>(OrderTableChangedKey, "OrderTableChanged", sender, e);
        }

        /// <summary>
        /// Raises with RoutedEventArgsEmpty and no Boolean wrapped, unlike the overload above that
        /// takes the flag.
        /// </summary>
        public static void OnOrderTableChanged(object sender)
        {
            RaiseEvent(OrderTableChangedKey, "OrderTableChanged", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<ModelEventArgs<Boolean>> OrderTableChanged
        {
            add { AddHandler(OrderTableChangedKey, value); }
            remove { RemoveHandler(OrderTableChangedKey, value); }
        }
        
        internal static event EventHandler<ModelEventArgs<Boolean>> PreviewOrderTableChanged
        {
            add { AddPreviewHandler(OrderTableChangedKey, value); }
            remove { RemovePreviewHandler(OrderTableChangedKey, value); }
        }

        /// <summary>
        /// Plain event keyed by ChangeOrderWaiterKey. No waiter value travels with it, so handlers
        /// get only the sender and the args.
        /// </summary>
        public static void OnChangeOrderWaiter(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ChangeOrderWaiterKey, "ChangeOrderWaiter", sender, e);
        }

        public static void OnChangeOrderWaiter(object sender)
        {
            RaiseEvent(ChangeOrderWaiterKey, "ChangeOrderWaiter", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ChangeOrderWaiter
        {
            add { AddHandler(ChangeOrderWaiterKey, value); }
            remove { RemoveHandler(ChangeOrderWaiterKey, value); }
        }
        
        internal static event EventHandler<RoutedEventArgs> PreviewChangeOrderWaiter
        {
            add { AddPreviewHandler(ChangeOrderWaiterKey, value); }
            remove { RemovePreviewHandler(ChangeOrderWaiterKey, value); }
        }

        /// <summary>
        /// Plain event with no dish or guest payload. The MoveDishesToAnotherGuest events below are
        /// the ones that carry dish list items and guest items.
        /// </summary>
        public static void OnSplitDishesBetweenGuests(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SplitDishesBetweenGuestsKey, "SplitDishesBetweenGuests", sender, e);
        }

        public static void OnSplitDishesBetweenGuests(object sender)
        {
            RaiseEvent(SplitDishesBetweenGuestsKey, "SplitDishesBetweenGuests", sender, RoutedEventArgsEmpty);
        }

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
        /// Carries the selected IDishListItem wrapped in ModelEventArgs&lt;IDishListItem&gt;. Its
        /// sibling MoveDishesToAnotherGuestItemMove has the same payload type but its own key, so a
        /// selection handler is not called when an item is moved.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestItemSelected(object sender, IDishListItem e)
        {
            RaiseEvent(MoveDishesToAnotherGuestItemSelectedKey, "MoveDishesToAnotherGuestItemSelected", sender, new ModelEventArgs<IDishListItem>(e));
        }

        public static void OnMoveDishesToAnotherGuestItemSelected(object sender, RoutedEventArgs e)
        {
            // RaiseRoutedEvent<IDishListItem> names the dish item type explicitly, matching the
            // handler type of MoveDishesToAnotherGuestItemSelected.
            RaiseRoutedEvent<IDishListItem>(MoveDishesToAnotherGuestItemSelectedKey, "MoveDishesToAnotherGuestItemSelected", sender, e);
        }

        public static void OnMoveDishesToAnotherGuestItemSelected(object sender)
        {
            RaiseEvent(MoveDishesToAnotherGuestItemSelectedKey, "MoveDishesToAnotherGuestItemSelected", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<ModelEventArgs<IDishListItem>> MoveDishesToAnotherGuestItemSelected
        {
            add { AddHandler(MoveDishesToAnotherGuestItemSelectedKey, value); }
            remove { RemoveHandler(MoveDishesToAnotherGuestItemSelectedKey, value); }
        }
        
        internal static event EventHandler<ModelEventArgs<IDishListItem>> PreviewMoveDishesToAnotherGuestItemSelected
        {
            add { AddPreviewHandler(MoveDishesToAnotherGuestItemSelectedKey, value); }
            remove { RemovePreviewHandler(MoveDishesToAnotherGuestItemSelectedKey, value); }
        }

        /// <summary>
        /// Same payload type as item selection, raised under MoveDishesToAnotherGuestItemMoveKey.
        /// Subscribers must pick the event by key, not by argument type.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestItemMove(object sender, IDishListItem e)
        {
            RaiseEvent(MoveDishesToAnotherGuestItemMoveKey, "MoveDishesToAnotherGuestItemMove", sender, new ModelEventArgs<IDishListItem>(e));
        }

        public static void OnMoveDishesToAnotherGuestItemMove(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IDishListItem>(MoveDishesToAnotherGuestItemMoveKey, "MoveDishesToAnotherGuestItemMove", sender, e);
        }

        public static void OnMoveDishesToAnotherGuestItemMove(object sender)
        {
            RaiseEvent(MoveDishesToAnotherGuestItemMoveKey, "MoveDishesToAnotherGuestItemMove", sender, RoutedEventArgsEmpty);
        }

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
        /// Left and right guest selection are distinct events with distinct keys, each carrying an
        /// IGuestItem. A handler that cares about both sides must subscribe to both events.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestLeftGuestSelected(object sender, IGuestItem e)
        {
            RaiseEvent(MoveDishesToAnotherGuestLeftGuestSelectedKey, "MoveDishesToAnotherGuestLeftGuestSelected", sender, new ModelEventArgs<IGuestItem>(e));
        }

        public static void OnMoveDishesToAnotherGuestLeftGuestSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IGuestItem>(MoveDishesToAnotherGuestLeftGuestSelectedKey, "MoveDishesToAnotherGuestLeftGuestSelected", sender, e);
        }

        public static void OnMoveDishesToAnotherGuestLeftGuestSelected(object sender)
        {
            RaiseEvent(MoveDishesToAnotherGuestLeftGuestSelectedKey, "MoveDishesToAnotherGuestLeftGuestSelected", sender, RoutedEventArgsEmpty);
        }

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
        /// Mirror of the left-side event, keyed by MoveDishesToAnotherGuestRightGuestSelectedKey.
        /// Raising one side never reaches handlers of the other side.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestRightGuestSelected(object sender, IGuestItem e)
        {
            RaiseEvent(MoveDishesToAnotherGuestRightGuestSelectedKey, "MoveDishesToAnotherGuestRightGuestSelected", sender, new ModelEventArgs<IGuestItem>(e));
        }

        public static void OnMoveDishesToAnotherGuestRightGuestSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IGuestItem>(MoveDishesToAnotherGuestRightGuestSelectedKey, "MoveDishesToAnotherGuestRightGuestSelected", sender, e);
        }

        public static void OnMoveDishesToAnotherGuestRightGuestSelected(object sender)
        {
            RaiseEvent(MoveDishesToAnotherGuestRightGuestSelectedKey, "MoveDishesToAnotherGuestRightGuestSelected", sender, RoutedEventArgsEmpty);
        }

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
        /// MoveByOne, MoveMultiple, MoveAllToLeft, MoveAllToRight and SplitIntoEqualParts carry no
        /// dish or guest. Their raises tell handlers only which command occurred, while the dish
        /// and guest items travel only in the selection events above.
        /// </summary>
        public static void OnMoveDishesToAnotherGuestMoveByOne(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MoveDishesToAnotherGuestMoveByOneKey, "MoveDishesToAnotherGuestMoveByOne", sender, e);
        }

        public static void OnMoveDishesToAnotherGuestMoveByOne(object sender)
        {
            RaiseEvent(MoveDishesToAnotherGuestMoveByOneKey, "MoveDishesToAnotherGuestMoveByOne", sender, RoutedEventArgsEmpty);
        }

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
        /// Plain command event keyed by MoveDishesToAnotherGuestMoveMultipleKey. Both overloads end
        /// up in RaiseEvent with the same key and name string.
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
        /// MoveAllToLeft and MoveAllToRight below are separate events with their own keys, so the
        /// direction is encoded by which event is raised, not by any argument.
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
        /// Right-side counterpart of MoveAllToLeft. Handlers receive only the sender and a
        /// RoutedEventArgs.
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
        /// Last command event of this group. It has a public event but no internal Preview event,
        /// so this class never passes its key to AddPreviewHandler.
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
        /// Registers under MoveDishesToAnotherGuestMoveSplitIntoEqualPartsKey, the same key that
        /// both raise overloads above pass on.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MoveDishesToAnotherGuestMoveSplitIntoEqualParts
        {
            add { AddHandler(MoveDishesToAnotherGuestMoveSplitIntoEqualPartsKey, value); }
            remove { RemoveHandler(MoveDishesToAnotherGuestMoveSplitIntoEqualPartsKey, value); }
        }
    }
}
