/*
 * Declares one part of the static Events class: a set of application-wide events that any code can
 * raise and any code can subscribe to, with no reference between sender and subscriber. Each event
 * is tied to a key field named after it. The public event's add and remove accessors pass
 * subscribers to AddHandler and RemoveHandler under that key. An internal Preview twin passes them
 * to AddPreviewHandler and RemovePreviewHandler under the same key. The On... methods raise the
 * event by handing the key, the event's name as a string, the sender and an argument object to
 * RaiseEvent or RaiseRoutedEvent. Most events carry RoutedEventArgs, while GuestAuthorized and
 * EntryCardGuestAuthorized carry a model wrapped in ModelEventArgs<T>.
 */
using System;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework {
    /// <summary>
    /// Внутренний класс событий фреймворка
    /// </summary>
    public static partial class Events {
        #region OrderItemDeleteByGuest

        /// <summary>
        /// Событие OrderItemDeleteByGuest
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OrderItemDeleteByGuest {
            // The add accessor keeps no delegate field of its own. Every += on
            // OrderItemDeleteByGuest ends here and passes the subscriber to AddHandler under
            // OrderItemDeleteByGuestKey. The explicit RoutedEventArgs type argument matches the
            // event's EventHandler<RoutedEventArgs> type.
            add {
                AddHandler<RoutedEventArgs>(OrderItemDeleteByGuestKey, value);
            }
            // Removal must use the same key as the add accessor above. If the two keys ever
            // differed, a handler would be added under one and looked up under the other when
            // removed. No type argument is written here, so any generic parameter of RemoveHandler
            // is inferred from the delegate.
            remove {
                RemoveHandler(OrderItemDeleteByGuestKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewOrderItemDeleteByGuest
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOrderItemDeleteByGuest {
            // The preview twin is internal, so only code in this assembly can subscribe to it. It
            // uses OrderItemDeleteByGuestKey, the same key as the public event, but goes through
            // AddPreviewHandler. This keeps preview subscribers apart from ordinary ones while
            // still tying both to one event.
            add {
                AddPreviewHandler<RoutedEventArgs>(OrderItemDeleteByGuestKey, value);
            }
            // Removal goes through RemovePreviewHandler, not RemoveHandler. A handler attached as
            // a preview subscriber therefore has to be detached through this event, not through
            // OrderItemDeleteByGuest.
            remove {
                RemovePreviewHandler(OrderItemDeleteByGuestKey, value);
            }
        }
        #endregion

        #region GuestAuthorized

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "GuestAuthorized"</summary>
        public static void OnGuestAuthorized(object sender, [CanBeNull]IGuestUser e) {
            // The possibly null IGuestUser is wrapped in a new ModelEventArgs<IGuestUser> before
            // the call, so subscribers get an argument object even when e is null and must check
            // the model inside it. A bare null second argument fits both this overload and the
            // RoutedEventArgs one below. A caller passing null must cast it, for example
            // (IGuestUser)null, to pick one.
            RaiseEvent(GuestAuthorizedKey, "GuestAuthorized", sender, new ModelEventArgs<IGuestUser>(e));
        }

        /// <summary>Вызов события "GuestAuthorized"</summary>
        public static void OnGuestAuthorized(object sender, [CanBeNull]RoutedEventArgs e) {
            // This overload takes an already built RoutedEventArgs and passes it to
            // RaiseRoutedEvent, not RaiseEvent. The IGuestUser type argument ties the call to the
            // model type of GuestAuthorized. The argument e is forwarded as given, including null.
            RaiseRoutedEvent<IGuestUser>(GuestAuthorizedKey, "GuestAuthorized", sender, e);
        }

        /// <summary>Вызов события "GuestAuthorized"</summary>
        public static void OnGuestAuthorized(object sender) {
            // With only a sender, no model is built. RoutedEventArgsEmpty is passed where the
            // first overload passes a ModelEventArgs<IGuestUser>, so this path supplies no
            // IGuestUser at all.
            RaiseEvent(GuestAuthorizedKey, "GuestAuthorized", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие GuestAuthorized
        /// </summary>
        public static event EventHandler<ModelEventArgs<IGuestUser>> GuestAuthorized {
            // Subscribers of GuestAuthorized use EventHandler<ModelEventArgs<IGuestUser>>, and the
            // explicit type argument to AddHandler matches that delegate type. GuestAuthorizedKey
            // and the "GuestAuthorized" string passed by the three raise methods all belong to
            // this one event.
            add {
                AddHandler<ModelEventArgs<IGuestUser>>(GuestAuthorizedKey, value);
            }
            // Removal uses the same GuestAuthorizedKey. That key is the only link between these
            // accessors and the three OnGuestAuthorized overloads, so replacing it means changing
            // all of them together.
            remove {
                RemoveHandler(GuestAuthorizedKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewGuestAuthorized
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IGuestUser>> PreviewGuestAuthorized {
            // Internal preview subscription for GuestAuthorized. It has the same
            // ModelEventArgs<IGuestUser> delegate type and the same key as the public event, but
            // goes through AddPreviewHandler.
            add {
                AddPreviewHandler<ModelEventArgs<IGuestUser>>(GuestAuthorizedKey, value);
            }
            // Detaches a preview handler through RemovePreviewHandler under GuestAuthorizedKey.
            // Using -= on the public GuestAuthorized with that handler would go to RemoveHandler
            // instead.
            remove {
                RemovePreviewHandler(GuestAuthorizedKey, value);
            }
        }
        #endregion

        #region GuestAuthorizationFailed

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "GuestAuthorizationFailed"</summary>
        public static void OnGuestAuthorizationFailed(object sender, [CanBeNull]RoutedEventArgs e) {
            // GuestAuthorizationFailed carries no model, so it has no model overload and no
            // RaiseRoutedEvent call. The caller's RoutedEventArgs, null included, goes straight to
            // RaiseEvent with the key and the "GuestAuthorizationFailed" name.
            RaiseEvent(GuestAuthorizationFailedKey, "GuestAuthorizationFailed", sender, e);
        }

        /// <summary>Вызов события "GuestAuthorizationFailed"</summary>
        public static void OnGuestAuthorizationFailed(object sender) {
            // For callers with nothing to pass. It differs from the overload above only in that
            // RoutedEventArgsEmpty takes the place of e. For example,
            // OnGuestAuthorizationFailed(this) reaches RaiseEvent exactly as
            // OnGuestAuthorizationFailed(this, RoutedEventArgsEmpty) would.
            RaiseEvent(GuestAuthorizationFailedKey, "GuestAuthorizationFailed", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие GuestAuthorizationFailed
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GuestAuthorizationFailed {
            // The failure event uses GuestAuthorizationFailedKey, not GuestAuthorizedKey, and a
            // plain RoutedEventArgs delegate instead of the model-carrying one. Handlers for
            // success and failure therefore have different signatures.
            add {
                AddHandler<RoutedEventArgs>(GuestAuthorizationFailedKey, value);
            }
            // Same key as the add accessor above. Keeping the pair in step is what lets a handler
            // added with += later be found and taken off with -=.
            remove {
                RemoveHandler(GuestAuthorizationFailedKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewGuestAuthorizationFailed
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewGuestAuthorizationFailed {
            // Internal preview hook for the failure event. It shares GuestAuthorizationFailedKey
            // with the public event and goes through AddPreviewHandler.
            add {
                AddPreviewHandler<RoutedEventArgs>(GuestAuthorizationFailedKey, value);
            }
            // Removes a preview handler under the same key through RemovePreviewHandler.
            remove {
                RemovePreviewHandler(GuestAuthorizationFailedKey, value);
            }
        }
        #endregion

        #region EntryCardGuestAuthorized

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "EntryCardGuestAuthorized"</summary>
        public static void OnEntryCardGuestAuthorized(object sender, [CanBeNull]ICustomerEntity e) {
            // This has the same three-overload shape as GuestAuthorized, but the model is an
            // ICustomerEntity. The possibly null entity is wrapped in a new
            // ModelEventArgs<ICustomerEntity>, so this overload always hands over an argument
            // object, and handlers must null-check the model inside it.
            RaiseEvent(EntryCardGuestAuthorizedKey, "EntryCardGuestAuthorized", sender, new ModelEventArgs<ICustomerEntity>(e));
        }

        /// <summary>Вызов события "EntryCardGuestAuthorized"</summary>
        public static void OnEntryCardGuestAuthorized(object sender, [CanBeNull]RoutedEventArgs e) {
            // The ICustomerEntity type argument must match the model type of
            // EntryCardGuestAuthorized. If this line were copied from the GuestAuthorized region
            // and left with IGuestUser, the call would be bound to the wrong model type.
            RaiseRoutedEvent<ICustomerEntity>(EntryCardGuestAuthorizedKey, "EntryCardGuestAuthorized", sender, e);
        }

        /// <summary>Вызов события "EntryCardGuestAuthorized"</summary>
        public static void OnEntryCardGuestAuthorized(object sender) {
            // No entity is supplied on this path. RoutedEventArgsEmpty is passed instead of a
            // ModelEventArgs<ICustomerEntity>, just as the sender-only GuestAuthorized overload
            // does.
            RaiseEvent(EntryCardGuestAuthorizedKey, "EntryCardGuestAuthorized", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие EntryCardGuestAuthorized
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICustomerEntity>> EntryCardGuestAuthorized {
            // The delegate type EventHandler<ModelEventArgs<ICustomerEntity>> and the AddHandler
            // type argument must stay identical. Both would have to change together if the model
            // type changed.
            add {
                AddHandler<ModelEventArgs<ICustomerEntity>>(EntryCardGuestAuthorizedKey, value);
            }
            // Removal uses EntryCardGuestAuthorizedKey, the same key the three
            // OnEntryCardGuestAuthorized overloads raise under.
            remove {
                RemoveHandler(EntryCardGuestAuthorizedKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewEntryCardGuestAuthorized
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICustomerEntity>> PreviewEntryCardGuestAuthorized {
            // Preview subscription for the entry-card event, with the same model delegate type,
            // the same key, and AddPreviewHandler.
            add {
                AddPreviewHandler<ModelEventArgs<ICustomerEntity>>(EntryCardGuestAuthorizedKey, value);
            }
            // Mirror of the preview add accessor; it uses RemovePreviewHandler under
            // EntryCardGuestAuthorizedKey.
            remove {
                RemovePreviewHandler(EntryCardGuestAuthorizedKey, value);
            }
        }
        #endregion

        #region ShowPersonalPage

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowPersonalPage"</summary>
        public static void OnShowPersonalPage(object sender, [CanBeNull]RoutedEventArgs e) {
            // From here on each region follows one pattern: a RoutedEventArgs raise overload, a
            // sender-only overload, a public event and an internal preview event, all under one
            // key. The string "ShowPersonalPage" and ShowPersonalPageKey must name the same event,
            // and a copied region needs both edited.
            RaiseEvent(ShowPersonalPageKey, "ShowPersonalPage", sender, e);
        }

        /// <summary>Вызов события "ShowPersonalPage"</summary>
        public static void OnShowPersonalPage(object sender) {
            // Example: OnShowPersonalPage(this) calls RaiseEvent(ShowPersonalPageKey,
            // "ShowPersonalPage", this, RoutedEventArgsEmpty), which is the same call
            // OnShowPersonalPage(this, RoutedEventArgsEmpty) makes.
            RaiseEvent(ShowPersonalPageKey, "ShowPersonalPage", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowPersonalPage
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowPersonalPage {
            // Public subscription under ShowPersonalPageKey, the key both OnShowPersonalPage
            // overloads raise under.
            add {
                AddHandler<RoutedEventArgs>(ShowPersonalPageKey, value);
            }
            remove {
                RemoveHandler(ShowPersonalPageKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowPersonalPage
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowPersonalPage {
            // The internal preview hook shares ShowPersonalPageKey with the public event and is
            // registered through AddPreviewHandler.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowPersonalPageKey, value);
            }
            remove {
                RemovePreviewHandler(ShowPersonalPageKey, value);
            }
        }
        #endregion

        #region ShowMessages

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowMessages"</summary>
        public static void OnShowMessages(object sender, [CanBeNull]RoutedEventArgs e) {
            // Passes the caller's RoutedEventArgs unchanged, null included, to RaiseEvent under
            // ShowMessagesKey with the name "ShowMessages".
            RaiseEvent(ShowMessagesKey, "ShowMessages", sender, e);
        }

        /// <summary>Вызов события "ShowMessages"</summary>
        public static void OnShowMessages(object sender) {
            // The sender-only form substitutes RoutedEventArgsEmpty for e; otherwise it is the
            // same call as the overload above.
            RaiseEvent(ShowMessagesKey, "ShowMessages", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowMessages
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowMessages {
            // Subscribers attach under ShowMessagesKey. The matching remove accessor below must
            // use the same key for -= to find the handler.
            add {
                AddHandler<RoutedEventArgs>(ShowMessagesKey, value);
            }
            remove {
                RemoveHandler(ShowMessagesKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowMessages
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowMessages {
            // Preview subscription for ShowMessages, limited to this assembly by the internal
            // modifier.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowMessagesKey, value);
            }
            remove {
                RemovePreviewHandler(ShowMessagesKey, value);
            }
        }
        #endregion

        #region ShowCustomers

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowCustomers"</summary>
        public static void OnShowCustomers(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises ShowCustomers: key ShowCustomersKey, name "ShowCustomers", with the sender
            // and e passed as received.
            RaiseEvent(ShowCustomersKey, "ShowCustomers", sender, e);
        }

        /// <summary>Вызов события "ShowCustomers"</summary>
        public static void OnShowCustomers(object sender) {
            // Calling with only a sender is shorthand for passing RoutedEventArgsEmpty as e.
            RaiseEvent(ShowCustomersKey, "ShowCustomers", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowCustomers
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowCustomers {
            // Public add accessor; the RoutedEventArgs type argument matches the
            // EventHandler<RoutedEventArgs> type of ShowCustomers.
            add {
                AddHandler<RoutedEventArgs>(ShowCustomersKey, value);
            }
            remove {
                RemoveHandler(ShowCustomersKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowCustomers
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowCustomers {
            // The preview twin uses the same ShowCustomersKey but separate AddPreviewHandler and
            // RemovePreviewHandler calls, so a handler has to be removed from the event it was
            // added to.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowCustomersKey, value);
            }
            remove {
                RemovePreviewHandler(ShowCustomersKey, value);
            }
        }
        #endregion

        #region ShowOrganizations

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowOrganizations"</summary>
        public static void OnShowOrganizations(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises ShowOrganizations under ShowOrganizationsKey. The name string is passed
            // separately from the key and must be kept equal to the event's name by hand.
            RaiseEvent(ShowOrganizationsKey, "ShowOrganizations", sender, e);
        }

        /// <summary>Вызов события "ShowOrganizations"</summary>
        public static void OnShowOrganizations(object sender) {
            // Example: OnShowOrganizations(sender) reaches RaiseEvent with RoutedEventArgsEmpty as
            // its last argument.
            RaiseEvent(ShowOrganizationsKey, "ShowOrganizations", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowOrganizations
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowOrganizations {
            // Public subscription for ShowOrganizations under ShowOrganizationsKey.
            add {
                AddHandler<RoutedEventArgs>(ShowOrganizationsKey, value);
            }
            remove {
                RemoveHandler(ShowOrganizationsKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowOrganizations
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowOrganizations {
            // Internal preview subscription with the same key, through AddPreviewHandler.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowOrganizationsKey, value);
            }
            remove {
                RemovePreviewHandler(ShowOrganizationsKey, value);
            }
        }
        #endregion

        #region CreateNewDocument

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "CreateNewDocument"</summary>
        public static void OnCreateNewDocument(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises CreateNewDocument with the caller's arguments, under CreateNewDocumentKey and
            // the name "CreateNewDocument".
            RaiseEvent(CreateNewDocumentKey, "CreateNewDocument", sender, e);
        }

        /// <summary>Вызов события "CreateNewDocument"</summary>
        public static void OnCreateNewDocument(object sender) {
            // Shorthand overload that sends RoutedEventArgsEmpty in place of e.
            RaiseEvent(CreateNewDocumentKey, "CreateNewDocument", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие CreateNewDocument
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CreateNewDocument {
            // Subscribing adds the handler under CreateNewDocumentKey; the remove accessor below
            // must keep the same key.
            add {
                AddHandler<RoutedEventArgs>(CreateNewDocumentKey, value);
            }
            remove {
                RemoveHandler(CreateNewDocumentKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewCreateNewDocument
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCreateNewDocument {
            // The preview hook for CreateNewDocument shares the key and uses the preview add and
            // remove pair.
            add {
                AddPreviewHandler<RoutedEventArgs>(CreateNewDocumentKey, value);
            }
            remove {
                RemovePreviewHandler(CreateNewDocumentKey, value);
            }
        }
        #endregion

        #region ShowProcessedDocuments

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowProcessedDocuments"</summary>
        public static void OnShowProcessedDocuments(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises ShowProcessedDocuments, passing e through, null included, with
            // ShowProcessedDocumentsKey and the matching name string.
            RaiseEvent(ShowProcessedDocumentsKey, "ShowProcessedDocuments", sender, e);
        }

        /// <summary>Вызов события "ShowProcessedDocuments"</summary>
        public static void OnShowProcessedDocuments(object sender) {
            // Sender-only form; RoutedEventArgsEmpty replaces e.
            RaiseEvent(ShowProcessedDocumentsKey, "ShowProcessedDocuments", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowProcessedDocuments
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowProcessedDocuments {
            // Public subscription under ShowProcessedDocumentsKey.
            add {
                AddHandler<RoutedEventArgs>(ShowProcessedDocumentsKey, value);
            }
            remove {
                RemoveHandler(ShowProcessedDocumentsKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowProcessedDocuments
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowProcessedDocuments {
            // Internal preview subscription under the same key.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowProcessedDocumentsKey, value);
            }
            remove {
                RemovePreviewHandler(ShowProcessedDocumentsKey, value);
            }
        }
        #endregion

        #region SetSubstitutionCard

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "SetSubstitutionCard"</summary>
        public static void OnSetSubstitutionCard(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises SetSubstitutionCard under SetSubstitutionCardKey with the name
            // "SetSubstitutionCard". Despite the name, no card value is passed: the only payload
            // is the RoutedEventArgs.
            RaiseEvent(SetSubstitutionCardKey, "SetSubstitutionCard", sender, e);
        }

        /// <summary>Вызов события "SetSubstitutionCard"</summary>
        public static void OnSetSubstitutionCard(object sender) {
            // With no e supplied, RoutedEventArgsEmpty is passed, so handlers of this event
            // receive nothing beyond the sender on this path.
            RaiseEvent(SetSubstitutionCardKey, "SetSubstitutionCard", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие SetSubstitutionCard
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SetSubstitutionCard {
            // Handlers for SetSubstitutionCard attach under its key with the RoutedEventArgs
            // delegate type.
            add {
                AddHandler<RoutedEventArgs>(SetSubstitutionCardKey, value);
            }
            remove {
                RemoveHandler(SetSubstitutionCardKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewSetSubstitutionCard
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSetSubstitutionCard {
            // Preview twin registered through AddPreviewHandler under SetSubstitutionCardKey.
            add {
                AddPreviewHandler<RoutedEventArgs>(SetSubstitutionCardKey, value);
            }
            remove {
                RemovePreviewHandler(SetSubstitutionCardKey, value);
            }
        }
        #endregion

        #region OpenDebts

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "OpenDebts"</summary>
        public static void OnOpenDebts(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises OpenDebts with the caller's e under OpenDebtsKey and the name "OpenDebts".
            RaiseEvent(OpenDebtsKey, "OpenDebts", sender, e);
        }

        /// <summary>Вызов события "OpenDebts"</summary>
        public static void OnOpenDebts(object sender) {
            // Example: OnOpenDebts(this) equals OnOpenDebts(this, RoutedEventArgsEmpty).
            RaiseEvent(OpenDebtsKey, "OpenDebts", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие OpenDebts
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenDebts {
            // Public subscription under OpenDebtsKey.
            add {
                AddHandler<RoutedEventArgs>(OpenDebtsKey, value);
            }
            remove {
                RemoveHandler(OpenDebtsKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewOpenDebts
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOpenDebts {
            // Internal preview subscription sharing OpenDebtsKey.
            add {
                AddPreviewHandler<RoutedEventArgs>(OpenDebtsKey, value);
            }
            remove {
                RemovePreviewHandler(OpenDebtsKey, value);
            }
        }
        #endregion

        #region OpenReserves

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "OpenReserves"</summary>
        public static void OnOpenReserves(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises OpenReserves; key, name string and arguments follow the same pattern as the
            // neighbouring regions.
            RaiseEvent(OpenReservesKey, "OpenReserves", sender, e);
        }

        /// <summary>Вызов события "OpenReserves"</summary>
        public static void OnOpenReserves(object sender) {
            // Shorthand that passes RoutedEventArgsEmpty as e.
            RaiseEvent(OpenReservesKey, "OpenReserves", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие OpenReserves
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenReserves {
            // Public add accessor for OpenReserves under OpenReservesKey.
            add {
                AddHandler<RoutedEventArgs>(OpenReservesKey, value);
            }
            remove {
                RemoveHandler(OpenReservesKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewOpenReserves
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOpenReserves {
            // Preview add accessor under the same key, through AddPreviewHandler.
            add {
                AddPreviewHandler<RoutedEventArgs>(OpenReservesKey, value);
            }
            remove {
                RemovePreviewHandler(OpenReservesKey, value);
            }
        }
        #endregion

        #region OpenDelivery

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "OpenDelivery"</summary>
        public static void OnOpenDelivery(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises OpenDelivery under OpenDeliveryKey, forwarding sender and e unchanged.
            RaiseEvent(OpenDeliveryKey, "OpenDelivery", sender, e);
        }

        /// <summary>Вызов события "OpenDelivery"</summary>
        public static void OnOpenDelivery(object sender) {
            // Sender-only overload; RoutedEventArgsEmpty stands in for e.
            RaiseEvent(OpenDeliveryKey, "OpenDelivery", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие OpenDelivery
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenDelivery {
            // Public subscription for OpenDelivery.
            add {
                AddHandler<RoutedEventArgs>(OpenDeliveryKey, value);
            }
            remove {
                RemoveHandler(OpenDeliveryKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewOpenDelivery
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOpenDelivery {
            // Internal preview subscription for OpenDelivery with the same key.
            add {
                AddPreviewHandler<RoutedEventArgs>(OpenDeliveryKey, value);
            }
            remove {
                RemovePreviewHandler(OpenDeliveryKey, value);
            }
        }
        #endregion

        #region ShowReports

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowReports"</summary>
        public static void OnShowReports(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises ShowReports with key ShowReportsKey and the name "ShowReports".
            RaiseEvent(ShowReportsKey, "ShowReports", sender, e);
        }

        /// <summary>Вызов события "ShowReports"</summary>
        public static void OnShowReports(object sender) {
            // Example: OnShowReports(this) calls RaiseEvent(ShowReportsKey, "ShowReports", this,
            // RoutedEventArgsEmpty).
            RaiseEvent(ShowReportsKey, "ShowReports", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowReports
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowReports {
            // Subscribers to ShowReports are stored under ShowReportsKey; the remove accessor must
            // match it.
            add {
                AddHandler<RoutedEventArgs>(ShowReportsKey, value);
            }
            remove {
                RemoveHandler(ShowReportsKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowReports
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowReports {
            // Preview twin for ShowReports, reachable only inside this assembly.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowReportsKey, value);
            }
            remove {
                RemovePreviewHandler(ShowReportsKey, value);
            }
        }
        #endregion

        #region ShowStopList

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowStopList"</summary>
        public static void OnShowStopList(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises ShowStopList, passing e through, null included, under ShowStopListKey.
            RaiseEvent(ShowStopListKey, "ShowStopList", sender, e);
        }

        /// <summary>Вызов события "ShowStopList"</summary>
        public static void OnShowStopList(object sender) {
            // Sender-only form using RoutedEventArgsEmpty.
            RaiseEvent(ShowStopListKey, "ShowStopList", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowStopList
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowStopList {
            // Public subscription under ShowStopListKey.
            add {
                AddHandler<RoutedEventArgs>(ShowStopListKey, value);
            }
            remove {
                RemoveHandler(ShowStopListKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowStopList
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowStopList {
            // Internal preview subscription under the same key.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowStopListKey, value);
            }
            remove {
                RemovePreviewHandler(ShowStopListKey, value);
            }
        }
        #endregion

        #region ShowKitchenProductsScreen

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowKitchenProductsScreen"</summary>
        public static void OnShowKitchenProductsScreen(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises ShowKitchenProductsScreen with its own key and matching name string.
            RaiseEvent(ShowKitchenProductsScreenKey, "ShowKitchenProductsScreen", sender, e);
        }

        /// <summary>Вызов события "ShowKitchenProductsScreen"</summary>
        public static void OnShowKitchenProductsScreen(object sender) {
            // Shorthand that substitutes RoutedEventArgsEmpty for e.
            RaiseEvent(ShowKitchenProductsScreenKey, "ShowKitchenProductsScreen", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowKitchenProductsScreen
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowKitchenProductsScreen {
            // Public add accessor for ShowKitchenProductsScreen.
            add {
                AddHandler<RoutedEventArgs>(ShowKitchenProductsScreenKey, value);
            }
            remove {
                RemoveHandler(ShowKitchenProductsScreenKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowKitchenProductsScreen
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowKitchenProductsScreen {
            // Preview add accessor sharing ShowKitchenProductsScreenKey.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowKitchenProductsScreenKey, value);
            }
            remove {
                RemovePreviewHandler(ShowKitchenProductsScreenKey, value);
            }
        }
        #endregion

        #region ShowProductStocksScreen

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowProductStocksScreen"</summary>
        public static void OnShowProductStocksScreen(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises ShowProductStocksScreen under ShowProductStocksScreenKey with the caller's
            // arguments.
            RaiseEvent(ShowProductStocksScreenKey, "ShowProductStocksScreen", sender, e);
        }

        /// <summary>Вызов события "ShowProductStocksScreen"</summary>
        public static void OnShowProductStocksScreen(object sender) {
            // Sender-only overload passing RoutedEventArgsEmpty.
            RaiseEvent(ShowProductStocksScreenKey, "ShowProductStocksScreen", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowProductStocksScreen
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowProductStocksScreen {
            // Public subscription for ShowProductStocksScreen.
            add {
                AddHandler<RoutedEventArgs>(ShowProductStocksScreenKey, value);
            }
            remove {
                RemoveHandler(ShowProductStocksScreenKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowProductStocksScreen
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowProductStocksScreen {
            // Internal preview subscription with the same key.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowProductStocksScreenKey, value);
            }
            remove {
                RemovePreviewHandler(ShowProductStocksScreenKey, value);
            }
        }
        #endregion

        #region ShowCashRegistersInfo

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowCashRegistersInfo"</summary>
        public static void OnShowCashRegistersInfo(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises ShowCashRegistersInfo under ShowCashRegistersInfoKey and the name
            // "ShowCashRegistersInfo".
            RaiseEvent(ShowCashRegistersInfoKey, "ShowCashRegistersInfo", sender, e);
        }

        /// <summary>Вызов события "ShowCashRegistersInfo"</summary>
        public static void OnShowCashRegistersInfo(object sender) {
            // Shorthand form; RoutedEventArgsEmpty replaces e.
            RaiseEvent(ShowCashRegistersInfoKey, "ShowCashRegistersInfo", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowCashRegistersInfo
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowCashRegistersInfo {
            // Public subscription for ShowCashRegistersInfo.
            add {
                AddHandler<RoutedEventArgs>(ShowCashRegistersInfoKey, value);
            }
            remove {
                RemoveHandler(ShowCashRegistersInfoKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowCashRegistersInfo
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowCashRegistersInfo {
            // Preview subscription sharing the same key.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowCashRegistersInfoKey, value);
            }
            remove {
                RemovePreviewHandler(ShowCashRegistersInfoKey, value);
            }
        }
        #endregion

        #region OpenOperationalDay

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "OpenOperationalDay"</summary>
        public static void OnOpenOperationalDay(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises OpenOperationalDay under OpenOperationalDayKey. It is kept apart from
            // CloseOperationalDay by its own key and name string, so handlers for opening and
            // closing the day are attached separately.
            RaiseEvent(OpenOperationalDayKey, "OpenOperationalDay", sender, e);
        }

        /// <summary>Вызов события "OpenOperationalDay"</summary>
        public static void OnOpenOperationalDay(object sender) {
            // Sender-only form using RoutedEventArgsEmpty.
            RaiseEvent(OpenOperationalDayKey, "OpenOperationalDay", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие OpenOperationalDay
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenOperationalDay {
            // Public subscription under OpenOperationalDayKey.
            add {
                AddHandler<RoutedEventArgs>(OpenOperationalDayKey, value);
            }
            remove {
                RemoveHandler(OpenOperationalDayKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewOpenOperationalDay
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOpenOperationalDay {
            // Internal preview subscription under the same key.
            add {
                AddPreviewHandler<RoutedEventArgs>(OpenOperationalDayKey, value);
            }
            remove {
                RemovePreviewHandler(OpenOperationalDayKey, value);
            }
        }
        #endregion

        #region CloseOperationalDay

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "CloseOperationalDay"</summary>
        public static void OnCloseOperationalDay(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises CloseOperationalDay under CloseOperationalDayKey; e is forwarded as received.
            RaiseEvent(CloseOperationalDayKey, "CloseOperationalDay", sender, e);
        }

        /// <summary>Вызов события "CloseOperationalDay"</summary>
        public static void OnCloseOperationalDay(object sender) {
            // Example: OnCloseOperationalDay(this) passes RoutedEventArgsEmpty as the last
            // argument to RaiseEvent.
            RaiseEvent(CloseOperationalDayKey, "CloseOperationalDay", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие CloseOperationalDay
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CloseOperationalDay {
            // Public subscription for CloseOperationalDay; it must not be confused with
            // OpenOperationalDayKey when editing.
            add {
                AddHandler<RoutedEventArgs>(CloseOperationalDayKey, value);
            }
            remove {
                RemoveHandler(CloseOperationalDayKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewCloseOperationalDay
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCloseOperationalDay {
            // Preview twin for CloseOperationalDay through AddPreviewHandler.
            add {
                AddPreviewHandler<RoutedEventArgs>(CloseOperationalDayKey, value);
            }
            remove {
                RemovePreviewHandler(CloseOperationalDayKey, value);
            }
        }
        #endregion

        #region OpenCashSession

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "OpenCashSession"</summary>
        public static void OnOpenCashSession(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises OpenCashSession under OpenCashSessionKey with the name "OpenCashSession".
            RaiseEvent(OpenCashSessionKey, "OpenCashSession", sender, e);
        }

        /// <summary>Вызов события "OpenCashSession"</summary>
        public static void OnOpenCashSession(object sender) {
            // Sender-only overload; RoutedEventArgsEmpty stands in for e.
            RaiseEvent(OpenCashSessionKey, "OpenCashSession", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие OpenCashSession
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenCashSession {
            // Public subscription under OpenCashSessionKey.
            add {
                AddHandler<RoutedEventArgs>(OpenCashSessionKey, value);
            }
            remove {
                RemoveHandler(OpenCashSessionKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewOpenCashSession
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOpenCashSession {
            // Internal preview subscription sharing OpenCashSessionKey.
            add {
                AddPreviewHandler<RoutedEventArgs>(OpenCashSessionKey, value);
            }
            remove {
                RemovePreviewHandler(OpenCashSessionKey, value);
            }
        }
        #endregion

        #region CloseCashSession

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "CloseCashSession"</summary>
        public static void OnCloseCashSession(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises CloseCashSession under its own key, separate from OpenCashSessionKey.
            RaiseEvent(CloseCashSessionKey, "CloseCashSession", sender, e);
        }

        /// <summary>Вызов события "CloseCashSession"</summary>
        public static void OnCloseCashSession(object sender) {
            // Shorthand that passes RoutedEventArgsEmpty.
            RaiseEvent(CloseCashSessionKey, "CloseCashSession", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие CloseCashSession
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CloseCashSession {
            // Public subscription for CloseCashSession.
            add {
                AddHandler<RoutedEventArgs>(CloseCashSessionKey, value);
            }
            remove {
                RemoveHandler(CloseCashSessionKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewCloseCashSession
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCloseCashSession {
            // Preview subscription for CloseCashSession under the same key.
            add {
                AddPreviewHandler<RoutedEventArgs>(CloseCashSessionKey, value);
            }
            remove {
                RemovePreviewHandler(CloseCashSessionKey, value);
            }
        }
        #endregion

        #region PayInMoney

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "PayInMoney"</summary>
        public static void OnPayInMoney(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises PayInMoney. No amount is carried: the only payload is the RoutedEventArgs,
            // null included.
            RaiseEvent(PayInMoneyKey, "PayInMoney", sender, e);
        }

        /// <summary>Вызов события "PayInMoney"</summary>
        public static void OnPayInMoney(object sender) {
            // Sender-only form; RoutedEventArgsEmpty is passed as e.
            RaiseEvent(PayInMoneyKey, "PayInMoney", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие PayInMoney
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PayInMoney {
            // Public subscription under PayInMoneyKey.
            add {
                AddHandler<RoutedEventArgs>(PayInMoneyKey, value);
            }
            remove {
                RemoveHandler(PayInMoneyKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewPayInMoney
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPayInMoney {
            // Internal preview subscription sharing PayInMoneyKey.
            add {
                AddPreviewHandler<RoutedEventArgs>(PayInMoneyKey, value);
            }
            remove {
                RemovePreviewHandler(PayInMoneyKey, value);
            }
        }
        #endregion

        #region PayOutMoney

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "PayOutMoney"</summary>
        public static void OnPayOutMoney(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises PayOutMoney under PayOutMoneyKey, which is distinct by name from
            // PayInMoneyKey. Swapping the two keys would route pay-out raises to pay-in
            // subscribers.
            RaiseEvent(PayOutMoneyKey, "PayOutMoney", sender, e);
        }

        /// <summary>Вызов события "PayOutMoney"</summary>
        public static void OnPayOutMoney(object sender) {
            // Example: OnPayOutMoney(this) equals OnPayOutMoney(this, RoutedEventArgsEmpty).
            RaiseEvent(PayOutMoneyKey, "PayOutMoney", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие PayOutMoney
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PayOutMoney {
            // Public subscription for PayOutMoney.
            add {
                AddHandler<RoutedEventArgs>(PayOutMoneyKey, value);
            }
            remove {
                RemoveHandler(PayOutMoneyKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewPayOutMoney
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPayOutMoney {
            // Preview subscription for PayOutMoney under the same key.
            add {
                AddPreviewHandler<RoutedEventArgs>(PayOutMoneyKey, value);
            }
            remove {
                RemovePreviewHandler(PayOutMoneyKey, value);
            }
        }
        #endregion

        #region ShowClosedOrders

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowClosedOrders"</summary>
        public static void OnShowClosedOrders(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises ShowClosedOrders under ShowClosedOrdersKey with the matching name string.
            RaiseEvent(ShowClosedOrdersKey, "ShowClosedOrders", sender, e);
        }

        /// <summary>Вызов события "ShowClosedOrders"</summary>
        public static void OnShowClosedOrders(object sender) {
            // Sender-only form using RoutedEventArgsEmpty.
            RaiseEvent(ShowClosedOrdersKey, "ShowClosedOrders", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowClosedOrders
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowClosedOrders {
            // Public subscription for ShowClosedOrders.
            add {
                AddHandler<RoutedEventArgs>(ShowClosedOrdersKey, value);
            }
            remove {
                RemoveHandler(ShowClosedOrdersKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowClosedOrders
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowClosedOrders {
            // Internal preview subscription under ShowClosedOrdersKey.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowClosedOrdersKey, value);
            }
            remove {
                RemovePreviewHandler(ShowClosedOrdersKey, value);
            }
        }
        #endregion

        #region ShowPastOrders

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowPastOrders"</summary>
        public static void OnShowPastOrders(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises ShowPastOrders; ShowPastOrders, ShowClosedOrders and ShowCurrentOrders each
            // have their own key, so raising one does not reach subscribers of the others through
            // these calls.
            RaiseEvent(ShowPastOrdersKey, "ShowPastOrders", sender, e);
        }

        /// <summary>Вызов события "ShowPastOrders"</summary>
        public static void OnShowPastOrders(object sender) {
            // Shorthand passing RoutedEventArgsEmpty.
            RaiseEvent(ShowPastOrdersKey, "ShowPastOrders", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowPastOrders
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowPastOrders {
            // Public subscription under ShowPastOrdersKey.
            add {
                AddHandler<RoutedEventArgs>(ShowPastOrdersKey, value);
            }
            remove {
                RemoveHandler(ShowPastOrdersKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowPastOrders
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowPastOrders {
            // Preview subscription under the same key.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowPastOrdersKey, value);
            }
            remove {
                RemovePreviewHandler(ShowPastOrdersKey, value);
            }
        }
        #endregion

        #region ShowCurrentOrders

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowCurrentOrders"</summary>
        public static void OnShowCurrentOrders(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises ShowCurrentOrders under ShowCurrentOrdersKey, forwarding e unchanged.
            RaiseEvent(ShowCurrentOrdersKey, "ShowCurrentOrders", sender, e);
        }

        /// <summary>Вызов события "ShowCurrentOrders"</summary>
        public static void OnShowCurrentOrders(object sender) {
            // Sender-only overload; RoutedEventArgsEmpty replaces e.
            RaiseEvent(ShowCurrentOrdersKey, "ShowCurrentOrders", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowCurrentOrders
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowCurrentOrders {
            // Public subscription for ShowCurrentOrders.
            add {
                AddHandler<RoutedEventArgs>(ShowCurrentOrdersKey, value);
            }
            remove {
                RemoveHandler(ShowCurrentOrdersKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowCurrentOrders
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowCurrentOrders {
            // Internal preview subscription sharing ShowCurrentOrdersKey.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowCurrentOrdersKey, value);
            }
            remove {
                RemovePreviewHandler(ShowCurrentOrdersKey, value);
            }
        }
        #endregion

        #region ShowTabsByWaiter

        #region Вспомогательные ключи для привязки события к обработчику

        /// <summary>Вызов события "ShowTabsByWaiter"</summary>
        public static void OnShowTabsByWaiter(object sender, [CanBeNull]RoutedEventArgs e) {
            // Raises ShowTabsByWaiter. No waiter value is passed: only the sender and the
            // RoutedEventArgs reach RaiseEvent.
            RaiseEvent(ShowTabsByWaiterKey, "ShowTabsByWaiter", sender, e);
        }

        /// <summary>Вызов события "ShowTabsByWaiter"</summary>
        public static void OnShowTabsByWaiter(object sender) {
            // Example: OnShowTabsByWaiter(this) calls RaiseEvent(ShowTabsByWaiterKey,
            // "ShowTabsByWaiter", this, RoutedEventArgsEmpty).
            RaiseEvent(ShowTabsByWaiterKey, "ShowTabsByWaiter", sender, RoutedEventArgsEmpty);
        }
        #endregion

        /// <summary>
        /// Событие ShowTabsByWaiter
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowTabsByWaiter {
            // Public subscription under ShowTabsByWaiterKey; the remove accessor below must use
            // the same key.
            add {
                AddHandler<RoutedEventArgs>(ShowTabsByWaiterKey, value);
            }
            remove {
                RemoveHandler(ShowTabsByWaiterKey, value);
            }
        }

        /// <summary>
        /// Событие PreviewShowTabsByWaiter
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowTabsByWaiter {
            // Last preview twin in this part of the class; like the others, it shares the public
            // event's key and goes through AddPreviewHandler and RemovePreviewHandler.
            add {
                AddPreviewHandler<RoutedEventArgs>(ShowTabsByWaiterKey, value);
            }
            remove {
                RemovePreviewHandler(ShowTabsByWaiterKey, value);
            }
        }
        #endregion

    }
}
