/*
 * Declares the command events of the shared static Events hub for the personal page, guest
 * authorization, shifts, cash sessions and order screens, along with the methods that raise them.
 * Each event has custom add and remove accessors that pass the delegate to the AddHandler,
 * AddPreviewHandler, RemoveHandler and RemovePreviewHandler helpers under a per-command key. This
 * means a public event and its internal Preview twin are tied together only by sharing that key.
 * Code fires a command by calling one of its On overloads, which pass the same key and the
 * command's name text to RaiseEvent or RaiseRoutedEvent. Every command carries RoutedEventArgs
 * except GuestAuthorized and EntryCardGuestAuthorized, which carry a model wrapped in
 * ModelEventArgs.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
// ReSharper disable InconsistentNaming
// ReSharper disable CheckNamespace

namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {
        #region OrderItemDeleteByGuest
        /// <summary>
        /// Only a Preview subscription point is declared for this command in this file. It
        /// registers under OrderItemDeleteByGuestKey with RoutedEventArgs as the handler's argument
        /// type. Because it is internal, only code in the same assembly can attach to it.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOrderItemDeleteByGuest
        {
            // The explicit type argument tells AddPreviewHandler the handler's argument type.
            // RemovePreviewHandler gets no type argument, so C# infers it from the delegate passed
            // in value.
            add { AddPreviewHandler<RoutedEventArgs>(OrderItemDeleteByGuestKey, value); }
            remove { RemovePreviewHandler(OrderItemDeleteByGuestKey, value); }
        }
        #endregion

        #region GuestAuthorized
        /// <summary>
        /// Raises GuestAuthorized with a guest model by wrapping it in a new
        /// ModelEventArgs&lt;IGuestUser&gt;, which matches the argument type of the public event's
        /// handlers. Here the type argument given to RaiseEvent is the model type, not
        /// RoutedEventArgs as in most calls in this file.
        /// </summary>
        public static void OnGuestAuthorized
            (object sender,
            IGuestUser e)
        {
            // The key and the name text must stay paired with the event declarations below. The
            // name is a plain string literal, so renaming the event will not update it and the
            // compiler will not flag a mismatch.
            RaiseEvent<IGuestUser>(
                GuestAuthorizedKey,
                "GuestAuthorized",
                sender,
                new ModelEventArgs<IGuestUser>(e));
        }
        /// <summary>
        /// Use this overload when routed arguments are already in hand. The (object,
        /// RoutedEventArgs) signature matches WPF's RoutedEventHandler, so the method group can be
        /// attached directly to a routed event such as a button's Click. The arguments go unwrapped
        /// to RaiseRoutedEvent, tagged with the model type.
        /// </summary>
        public static void OnGuestAuthorized
            (object sender,
            RoutedEventArgs e)
        {
            RaiseRoutedEvent<IGuestUser>(
                GuestAuthorizedKey,
                "GuestAuthorized",
                sender,
                e);
        }
        /// <summary>
        /// The parameterless form passes RoutedEventArgsEmpty in place of arguments. It suits a
        /// caller that has neither a model nor routed arguments to forward.
        /// </summary>
        public static void OnGuestAuthorized
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                GuestAuthorizedKey,
                "GuestAuthorized",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This is the public subscription point. Because the event has custom accessors there is
        /// no backing delegate, so C# does not allow GuestAuthorized to be invoked directly; it can
        /// only fire through the On overloads above.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IGuestUser>> GuestAuthorized
        {
            // The helper stores handlers under GuestAuthorizedKey. PreviewGuestAuthorized below
            // uses the same key, and that shared key is the only thing linking the two events to
            // one command.
            add { AddHandler<ModelEventArgs<IGuestUser>>(GuestAuthorizedKey, value); }
            // Pass the same handler delegate that was added. A second lambda with an identical
            // body is a different delegate.
            remove { RemoveHandler(GuestAuthorizedKey, value); }
        }

        /// <summary>
        /// This event is internal, so only this assembly can attach preview handlers. Its argument
        /// type, ModelEventArgs&lt;IGuestUser&gt;, is the same as the public event's, so one
        /// handler method can serve both.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IGuestUser>> PreviewGuestAuthorized
        {
            add { AddPreviewHandler<ModelEventArgs<IGuestUser>>(GuestAuthorizedKey, value); }
            remove { RemovePreviewHandler(GuestAuthorizedKey, value); }
        }
        #endregion

        #region GuestAuthorizationFailed
        /// <summary>
        /// A failed authorization carries no model. Unlike GuestAuthorized, both overloads go
        /// through RaiseEvent with RoutedEventArgs, and there is no RaiseRoutedEvent form.
        /// </summary>
        public static void OnGuestAuthorizationFailed
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                GuestAuthorizationFailedKey,
                "GuestAuthorizationFailed",
                sender,
                e);
        }
        /// <summary>
        /// This overload suits a failure path that has no routed arguments to forward. It
        /// substitutes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnGuestAuthorizationFailed
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                GuestAuthorizationFailedKey,
                "GuestAuthorizationFailed",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers to the failure event receive plain RoutedEventArgs, so no guest data reaches
        /// them through the arguments.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GuestAuthorizationFailed
        {
            add { AddHandler<RoutedEventArgs>(GuestAuthorizationFailedKey, value); }
            remove { RemoveHandler(GuestAuthorizationFailedKey, value); }
        }

        /// <summary>
        /// The preview registration for the failure command uses the same key and argument type as
        /// the public event above.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewGuestAuthorizationFailed
        {
            add { AddPreviewHandler<RoutedEventArgs>(GuestAuthorizationFailedKey, value); }
            remove { RemovePreviewHandler(GuestAuthorizationFailedKey, value); }
        }
        #endregion

        #region EntryCardGuestAuthorized
        /// <summary>
        /// This follows the same three-overload shape as GuestAuthorized, but the model is an
        /// ICustomerEntity. It is wrapped in ModelEventArgs&lt;ICustomerEntity&gt; to match the
        /// handler type of EntryCardGuestAuthorized.
        /// </summary>
        public static void OnEntryCardGuestAuthorized
            (object sender,
            ICustomerEntity e)
        {
            // A new ModelEventArgs is built on each call, so every raise gives subscribers a fresh
            // argument object that wraps the entity passed in.
            RaiseEvent<ICustomerEntity>(
                EntryCardGuestAuthorizedKey,
                "EntryCardGuestAuthorized",
                sender,
                new ModelEventArgs<ICustomerEntity>(e));
        }
        /// <summary>
        /// Routed arguments supplied by the caller go to RaiseRoutedEvent tagged with
        /// ICustomerEntity, following the same path as the matching GuestAuthorized overload.
        /// </summary>
        public static void OnEntryCardGuestAuthorized
            (object sender,
            RoutedEventArgs e)
        {
            RaiseRoutedEvent<ICustomerEntity>(
                EntryCardGuestAuthorizedKey,
                "EntryCardGuestAuthorized",
                sender,
                e);
        }
        /// <summary>
        /// This overload passes RoutedEventArgsEmpty under EntryCardGuestAuthorizedKey, so no
        /// customer entity is supplied.
        /// </summary>
        public static void OnEntryCardGuestAuthorized
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                EntryCardGuestAuthorizedKey,
                "EntryCardGuestAuthorized",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers must accept ModelEventArgs&lt;ICustomerEntity&gt;. A handler written for the
        /// IGuestUser variant will not convert to this event's delegate type.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICustomerEntity>> EntryCardGuestAuthorized
        {
            add { AddHandler<ModelEventArgs<ICustomerEntity>>(EntryCardGuestAuthorizedKey, value); }
            remove { RemoveHandler(EntryCardGuestAuthorizedKey, value); }
        }

        /// <summary>
        /// The internal preview counterpart is registered under EntryCardGuestAuthorizedKey with
        /// the same model argument type.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICustomerEntity>> PreviewEntryCardGuestAuthorized
        {
            add { AddPreviewHandler<ModelEventArgs<ICustomerEntity>>(EntryCardGuestAuthorizedKey, value); }
            remove { RemovePreviewHandler(EntryCardGuestAuthorizedKey, value); }
        }
        #endregion

        #region ShowPersonalPage
        /// <summary>
        /// From here to the end, every command has the same four members: an overload taking routed
        /// arguments, a parameterless overload, a public event and an internal Preview event, all
        /// using one key.
        /// </summary>
        public static void OnShowPersonalPage
            (object sender,
            RoutedEventArgs e)
        {
            // The caller's e is handed to RaiseEvent as given rather than being replaced with
            // RoutedEventArgsEmpty.
            RaiseEvent<RoutedEventArgs>(
                ShowPersonalPageKey,
                "ShowPersonalPage",
                sender,
                e);
        }
        /// <summary>
        /// Call this form from code that is not reacting to a routed event, for example a
        /// view-model action with nothing to forward.
        /// </summary>
        public static void OnShowPersonalPage
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowPersonalPageKey,
                "ShowPersonalPage",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The accessors only forward to the key-based helpers. Raising therefore has to go through
        /// OnShowPersonalPage, not the event itself.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowPersonalPage
        {
            add { AddHandler<RoutedEventArgs>(ShowPersonalPageKey, value); }
            remove { RemoveHandler(ShowPersonalPageKey, value); }
        }

        /// <summary>
        /// A preview subscriber for ShowPersonalPage attaches through this internal event under the
        /// same ShowPersonalPageKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowPersonalPage
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowPersonalPageKey, value); }
            remove { RemovePreviewHandler(ShowPersonalPageKey, value); }
        }
        #endregion

        #region ShowMessages
        /// <summary>
        /// ShowMessages uses ShowMessagesKey and the "ShowMessages" name. Copying a region to add a
        /// command means changing both the key and the literal, or the new command will reach the
        /// old command's subscribers.
        /// </summary>
        public static void OnShowMessages
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowMessagesKey,
                "ShowMessages",
                sender,
                e);
        }
        public static void OnShowMessages
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowMessagesKey,
                "ShowMessages",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Add and remove both address ShowMessagesKey, so a handler must be removed through this
        /// event, not through PreviewShowMessages. The preview accessors call the separate preview
        /// helpers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowMessages
        {
            add { AddHandler<RoutedEventArgs>(ShowMessagesKey, value); }
            remove { RemoveHandler(ShowMessagesKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowMessages
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowMessagesKey, value); }
            remove { RemovePreviewHandler(ShowMessagesKey, value); }
        }
        #endregion

        #region ShowCustomers
        /// <summary>
        /// The customer list command carries no selection or filter in its arguments. Any context
        /// has to come from somewhere other than e.
        /// </summary>
        public static void OnShowCustomers
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowCustomersKey,
                "ShowCustomers",
                sender,
                e);
        }
        public static void OnShowCustomers
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowCustomersKey,
                "ShowCustomers",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The argument type is given explicitly on AddHandler and inferred on RemoveHandler. Both
        /// resolve to RoutedEventArgs for this event.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowCustomers
        {
            add { AddHandler<RoutedEventArgs>(ShowCustomersKey, value); }
            remove { RemoveHandler(ShowCustomersKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowCustomers
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowCustomersKey, value); }
            remove { RemovePreviewHandler(ShowCustomersKey, value); }
        }
        #endregion

        #region ShowOrganizations
        /// <summary>
        /// Organizations use the same raise path as customers but their own ShowOrganizationsKey,
        /// so subscribers of one do not need to filter out the other.
        /// </summary>
        public static void OnShowOrganizations
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowOrganizationsKey,
                "ShowOrganizations",
                sender,
                e);
        }
        public static void OnShowOrganizations
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowOrganizationsKey,
                "ShowOrganizations",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The public event is reachable from other assemblies. Its preview twin below is limited
        /// to this one by the internal modifier.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowOrganizations
        {
            add { AddHandler<RoutedEventArgs>(ShowOrganizationsKey, value); }
            remove { RemoveHandler(ShowOrganizationsKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowOrganizations
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowOrganizationsKey, value); }
            remove { RemovePreviewHandler(ShowOrganizationsKey, value); }
        }
        #endregion

        #region CreateNewDocument
        /// <summary>
        /// Document creation is requested here with no document type or data. A subscriber must
        /// decide what to create from its own state.
        /// </summary>
        public static void OnCreateNewDocument
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                CreateNewDocumentKey,
                "CreateNewDocument",
                sender,
                e);
        }
        public static void OnCreateNewDocument
            (object sender)
        {
            // The parameterless call passes RoutedEventArgsEmpty under CreateNewDocumentKey.
            RaiseEvent<RoutedEventArgs>(
                CreateNewDocumentKey,
                "CreateNewDocument",
                sender,
                RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> CreateNewDocument
        {
            add { AddHandler<RoutedEventArgs>(CreateNewDocumentKey, value); }
            remove { RemoveHandler(CreateNewDocumentKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCreateNewDocument
        {
            add { AddPreviewHandler<RoutedEventArgs>(CreateNewDocumentKey, value); }
            remove { RemovePreviewHandler(CreateNewDocumentKey, value); }
        }
        #endregion

        #region ShowProcessedDocuments
        /// <summary>
        /// This raises ShowProcessedDocuments under its own key. It is kept separate from
        /// CreateNewDocument so listing and creating can be handled independently.
        /// </summary>
        public static void OnShowProcessedDocuments
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowProcessedDocumentsKey,
                "ShowProcessedDocuments",
                sender,
                e);
        }
        public static void OnShowProcessedDocuments
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowProcessedDocumentsKey,
                "ShowProcessedDocuments",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers attach through the key-based helper, so the order in which handlers run is
        /// decided there, not by this declaration.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowProcessedDocuments
        {
            add { AddHandler<RoutedEventArgs>(ShowProcessedDocumentsKey, value); }
            remove { RemoveHandler(ShowProcessedDocumentsKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowProcessedDocuments
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowProcessedDocumentsKey, value); }
            remove { RemovePreviewHandler(ShowProcessedDocumentsKey, value); }
        }
        #endregion

        #region SetSubstitutionCard
        /// <summary>
        /// No card data travels with SetSubstitutionCard, since e is plain RoutedEventArgs. The
        /// handler must read or prompt for the card itself.
        /// </summary>
        public static void OnSetSubstitutionCard
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                SetSubstitutionCardKey,
                "SetSubstitutionCard",
                sender,
                e);
        }
        public static void OnSetSubstitutionCard
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                SetSubstitutionCardKey,
                "SetSubstitutionCard",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The public event and PreviewSetSubstitutionCard share SetSubstitutionCardKey and the
        /// RoutedEventArgs handler type.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SetSubstitutionCard
        {
            add { AddHandler<RoutedEventArgs>(SetSubstitutionCardKey, value); }
            remove { RemoveHandler(SetSubstitutionCardKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewSetSubstitutionCard
        {
            add { AddPreviewHandler<RoutedEventArgs>(SetSubstitutionCardKey, value); }
            remove { RemovePreviewHandler(SetSubstitutionCardKey, value); }
        }
        #endregion

        #region OpenDebts
        /// <summary>
        /// Debts, reserves and delivery below each have their own key and their own name literal.
        /// Keep each pair matched when editing any one of them.
        /// </summary>
        public static void OnOpenDebts
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                OpenDebtsKey,
                "OpenDebts",
                sender,
                e);
        }
        public static void OnOpenDebts
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                OpenDebtsKey,
                "OpenDebts",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Unsubscribe with the same delegate instance that was given to add under OpenDebtsKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenDebts
        {
            add { AddHandler<RoutedEventArgs>(OpenDebtsKey, value); }
            remove { RemoveHandler(OpenDebtsKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenDebts
        {
            add { AddPreviewHandler<RoutedEventArgs>(OpenDebtsKey, value); }
            remove { RemovePreviewHandler(OpenDebtsKey, value); }
        }
        #endregion

        #region OpenReserves
        /// <summary>
        /// Opening reserves is signalled with routed arguments only. No reserve list is passed to
        /// handlers.
        /// </summary>
        public static void OnOpenReserves
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                OpenReservesKey,
                "OpenReserves",
                sender,
                e);
        }
        public static void OnOpenReserves
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                OpenReservesKey,
                "OpenReserves",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive RoutedEventArgs, so a method written for routed events elsewhere in the
        /// UI can be attached unchanged.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenReserves
        {
            add { AddHandler<RoutedEventArgs>(OpenReservesKey, value); }
            remove { RemoveHandler(OpenReservesKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenReserves
        {
            add { AddPreviewHandler<RoutedEventArgs>(OpenReservesKey, value); }
            remove { RemovePreviewHandler(OpenReservesKey, value); }
        }
        #endregion

        #region OpenDelivery
        /// <summary>
        /// OpenDelivery passes the caller's arguments or RoutedEventArgsEmpty, depending on which
        /// overload is called.
        /// </summary>
        public static void OnOpenDelivery
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                OpenDeliveryKey,
                "OpenDelivery",
                sender,
                e);
        }
        public static void OnOpenDelivery
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                OpenDeliveryKey,
                "OpenDelivery",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// OpenDelivery fires only through the On overloads, because the custom accessors leave no
        /// delegate to invoke.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenDelivery
        {
            add { AddHandler<RoutedEventArgs>(OpenDeliveryKey, value); }
            remove { RemoveHandler(OpenDeliveryKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenDelivery
        {
            add { AddPreviewHandler<RoutedEventArgs>(OpenDeliveryKey, value); }
            remove { RemovePreviewHandler(OpenDeliveryKey, value); }
        }
        #endregion

        #region ShowReports
        /// <summary>
        /// Reports, the stop list and the kitchen and stock screens below are plain navigation
        /// commands with no payload beyond the sender.
        /// </summary>
        public static void OnShowReports
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowReportsKey,
                "ShowReports",
                sender,
                e);
        }
        public static void OnShowReports
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowReportsKey,
                "ShowReports",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscription is keyed on ShowReportsKey. The literal "ShowReports" in the raise calls is
        /// kept alongside it for the helper.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowReports
        {
            add { AddHandler<RoutedEventArgs>(ShowReportsKey, value); }
            remove { RemoveHandler(ShowReportsKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowReports
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowReportsKey, value); }
            remove { RemovePreviewHandler(ShowReportsKey, value); }
        }
        #endregion

        #region ShowStopList
        /// <summary>
        /// The stop-list command is raised with whatever sender the caller passes. This file does
        /// not check or replace the sender.
        /// </summary>
        public static void OnShowStopList
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowStopListKey,
                "ShowStopList",
                sender,
                e);
        }
        public static void OnShowStopList
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowStopListKey,
                "ShowStopList",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The public ShowStopList event and its preview twin share ShowStopListKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowStopList
        {
            add { AddHandler<RoutedEventArgs>(ShowStopListKey, value); }
            remove { RemoveHandler(ShowStopListKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowStopList
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowStopListKey, value); }
            remove { RemovePreviewHandler(ShowStopListKey, value); }
        }
        #endregion

        #region ShowKitchenProductsScreen
        /// <summary>
        /// Requests the kitchen products screen. The parameterless overload below suits calls from
        /// code with no routed arguments.
        /// </summary>
        public static void OnShowKitchenProductsScreen
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowKitchenProductsScreenKey,
                "ShowKitchenProductsScreen",
                sender,
                e);
        }
        public static void OnShowKitchenProductsScreen
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowKitchenProductsScreenKey,
                "ShowKitchenProductsScreen",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// A handler attached here is stored under ShowKitchenProductsScreenKey until it is removed
        /// with the same delegate.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowKitchenProductsScreen
        {
            add { AddHandler<RoutedEventArgs>(ShowKitchenProductsScreenKey, value); }
            remove { RemoveHandler(ShowKitchenProductsScreenKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowKitchenProductsScreen
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowKitchenProductsScreenKey, value); }
            remove { RemovePreviewHandler(ShowKitchenProductsScreenKey, value); }
        }
        #endregion

        #region ShowProductStocksScreen
        /// <summary>
        /// The product stocks screen uses its own key, so it can be opened independently of the
        /// kitchen products screen above.
        /// </summary>
        public static void OnShowProductStocksScreen
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowProductStocksScreenKey,
                "ShowProductStocksScreen",
                sender,
                e);
        }
        public static void OnShowProductStocksScreen
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowProductStocksScreenKey,
                "ShowProductStocksScreen",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for stock screen requests receive RoutedEventArgs, either the caller's
        /// arguments or RoutedEventArgsEmpty.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowProductStocksScreen
        {
            add { AddHandler<RoutedEventArgs>(ShowProductStocksScreenKey, value); }
            remove { RemoveHandler(ShowProductStocksScreenKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowProductStocksScreen
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowProductStocksScreenKey, value); }
            remove { RemovePreviewHandler(ShowProductStocksScreenKey, value); }
        }
        #endregion

        #region ShowCurrentCafeSessionOrdersScreen
        /// <summary>
        /// Requests the orders screen for the current cafe session. The arguments carry no session
        /// identifier, so the handler must resolve the current session itself.
        /// </summary>
        public static void OnShowCurrentCafeSessionOrdersScreen
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowCurrentCafeSessionOrdersScreenKey,
                "ShowCurrentCafeSessionOrdersScreen",
                sender,
                e);
        }
        public static void OnShowCurrentCafeSessionOrdersScreen
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowCurrentCafeSessionOrdersScreenKey,
                "ShowCurrentCafeSessionOrdersScreen",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The long key and name, ShowCurrentCafeSessionOrdersScreen, must match exactly between
        /// the accessors and the raise calls.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowCurrentCafeSessionOrdersScreen
        {
            add { AddHandler<RoutedEventArgs>(ShowCurrentCafeSessionOrdersScreenKey, value); }
            remove { RemoveHandler(ShowCurrentCafeSessionOrdersScreenKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowCurrentCafeSessionOrdersScreen
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowCurrentCafeSessionOrdersScreenKey, value); }
            remove { RemovePreviewHandler(ShowCurrentCafeSessionOrdersScreenKey, value); }
        }
        #endregion

        #region ShowCashRegistersInfo
        /// <summary>
        /// Requests cash register information with routed arguments only. No register is selected
        /// through this call.
        /// </summary>
        public static void OnShowCashRegistersInfo
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowCashRegistersInfoKey,
                "ShowCashRegistersInfo",
                sender,
                e);
        }
        public static void OnShowCashRegistersInfo
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowCashRegistersInfoKey,
                "ShowCashRegistersInfo",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The public event for cash register information is stored under ShowCashRegistersInfoKey
        /// through the shared helpers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowCashRegistersInfo
        {
            add { AddHandler<RoutedEventArgs>(ShowCashRegistersInfoKey, value); }
            remove { RemoveHandler(ShowCashRegistersInfoKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowCashRegistersInfo
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowCashRegistersInfoKey, value); }
            remove { RemovePreviewHandler(ShowCashRegistersInfoKey, value); }
        }
        #endregion

        #region OpenOperationalDay
        /// <summary>
        /// OpenOperationalDay and CloseOperationalDay are separate commands with separate keys.
        /// This file keeps no state, so any rule that a day must be open before it is closed rests
        /// with the subscribers.
        /// </summary>
        public static void OnOpenOperationalDay
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                OpenOperationalDayKey,
                "OpenOperationalDay",
                sender,
                e);
        }
        public static void OnOpenOperationalDay
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                OpenOperationalDayKey,
                "OpenOperationalDay",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers that open the day attach here. Preview handlers attach through the internal
        /// event below.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenOperationalDay
        {
            add { AddHandler<RoutedEventArgs>(OpenOperationalDayKey, value); }
            remove { RemoveHandler(OpenOperationalDayKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenOperationalDay
        {
            add { AddPreviewHandler<RoutedEventArgs>(OpenOperationalDayKey, value); }
            remove { RemovePreviewHandler(OpenOperationalDayKey, value); }
        }
        #endregion

        #region CloseOperationalDay
        /// <summary>
        /// The close command takes the same two overloads as the open command, with its own name
        /// literal "CloseOperationalDay".
        /// </summary>
        public static void OnCloseOperationalDay
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                CloseOperationalDayKey,
                "CloseOperationalDay",
                sender,
                e);
        }
        public static void OnCloseOperationalDay
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                CloseOperationalDayKey,
                "CloseOperationalDay",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The close handlers are stored under CloseOperationalDayKey, apart from the open
        /// handlers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CloseOperationalDay
        {
            add { AddHandler<RoutedEventArgs>(CloseOperationalDayKey, value); }
            remove { RemoveHandler(CloseOperationalDayKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCloseOperationalDay
        {
            add { AddPreviewHandler<RoutedEventArgs>(CloseOperationalDayKey, value); }
            remove { RemovePreviewHandler(CloseOperationalDayKey, value); }
        }
        #endregion

        #region OpenCashSession
        /// <summary>
        /// Opening a cash session is only signalled here. Like the operational day commands,
        /// ordering between open and close is left to the handlers.
        /// </summary>
        public static void OnOpenCashSession
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                OpenCashSessionKey,
                "OpenCashSession",
                sender,
                e);
        }
        public static void OnOpenCashSession
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                OpenCashSessionKey,
                "OpenCashSession",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// OpenCashSession registers through AddHandler and RemoveHandler under OpenCashSessionKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenCashSession
        {
            add { AddHandler<RoutedEventArgs>(OpenCashSessionKey, value); }
            remove { RemoveHandler(OpenCashSessionKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenCashSession
        {
            add { AddPreviewHandler<RoutedEventArgs>(OpenCashSessionKey, value); }
            remove { RemovePreviewHandler(OpenCashSessionKey, value); }
        }
        #endregion

        #region CloseCashSession
        /// <summary>
        /// Closing the cash session mirrors OnOpenCashSession under CloseCashSessionKey.
        /// </summary>
        public static void OnCloseCashSession
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                CloseCashSessionKey,
                "CloseCashSession",
                sender,
                e);
        }
        public static void OnCloseCashSession
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                CloseCashSessionKey,
                "CloseCashSession",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The public close-session event cannot be invoked directly and is raised only through
        /// OnCloseCashSession.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CloseCashSession
        {
            add { AddHandler<RoutedEventArgs>(CloseCashSessionKey, value); }
            remove { RemoveHandler(CloseCashSessionKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCloseCashSession
        {
            add { AddPreviewHandler<RoutedEventArgs>(CloseCashSessionKey, value); }
            remove { RemovePreviewHandler(CloseCashSessionKey, value); }
        }
        #endregion

        #region PayInMoney
        /// <summary>
        /// Pay-in carries no amount in its RoutedEventArgs. A handler has to collect the sum
        /// itself, for example in a dialog it opens.
        /// </summary>
        public static void OnPayInMoney
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                PayInMoneyKey,
                "PayInMoney",
                sender,
                e);
        }
        public static void OnPayInMoney
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                PayInMoneyKey,
                "PayInMoney",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Pay-in handlers are stored under PayInMoneyKey, separate from pay-out, so each cash
        /// movement direction has its own subscribers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PayInMoney
        {
            add { AddHandler<RoutedEventArgs>(PayInMoneyKey, value); }
            remove { RemoveHandler(PayInMoneyKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPayInMoney
        {
            add { AddPreviewHandler<RoutedEventArgs>(PayInMoneyKey, value); }
            remove { RemovePreviewHandler(PayInMoneyKey, value); }
        }
        #endregion

        #region PayOutMoney
        /// <summary>
        /// Pay-out mirrors pay-in with its own key and literal. No amount or reason travels with
        /// the command.
        /// </summary>
        public static void OnPayOutMoney
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                PayOutMoneyKey,
                "PayOutMoney",
                sender,
                e);
        }
        public static void OnPayOutMoney
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                PayOutMoneyKey,
                "PayOutMoney",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Remove pay-out handlers through this event with the delegate that was added.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PayOutMoney
        {
            add { AddHandler<RoutedEventArgs>(PayOutMoneyKey, value); }
            remove { RemoveHandler(PayOutMoneyKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewPayOutMoney
        {
            add { AddPreviewHandler<RoutedEventArgs>(PayOutMoneyKey, value); }
            remove { RemovePreviewHandler(PayOutMoneyKey, value); }
        }
        #endregion

        #region ShowClosedOrders
        /// <summary>
        /// Closed, past and current order screens below are three separate keys. Raising one does
        /// not reach handlers of the others.
        /// </summary>
        public static void OnShowClosedOrders
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowClosedOrdersKey,
                "ShowClosedOrders",
                sender,
                e);
        }
        public static void OnShowClosedOrders
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowClosedOrdersKey,
                "ShowClosedOrders",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for the closed orders screen receive RoutedEventArgs under ShowClosedOrdersKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowClosedOrders
        {
            add { AddHandler<RoutedEventArgs>(ShowClosedOrdersKey, value); }
            remove { RemoveHandler(ShowClosedOrdersKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowClosedOrders
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowClosedOrdersKey, value); }
            remove { RemovePreviewHandler(ShowClosedOrdersKey, value); }
        }
        #endregion

        #region ShowPastOrders
        /// <summary>
        /// Past orders are requested with the caller's routed arguments or with
        /// RoutedEventArgsEmpty.
        /// </summary>
        public static void OnShowPastOrders
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowPastOrdersKey,
                "ShowPastOrders",
                sender,
                e);
        }
        public static void OnShowPastOrders
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowPastOrdersKey,
                "ShowPastOrders",
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The public ShowPastOrders event and PreviewShowPastOrders share ShowPastOrdersKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowPastOrders
        {
            add { AddHandler<RoutedEventArgs>(ShowPastOrdersKey, value); }
            remove { RemoveHandler(ShowPastOrdersKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowPastOrders
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowPastOrdersKey, value); }
            remove { RemovePreviewHandler(ShowPastOrdersKey, value); }
        }
        #endregion

        #region ShowCurrentOrders
        /// <summary>
        /// The last command in this file, ShowCurrentOrders, follows the same raise path as the
        /// other screen commands.
        /// </summary>
        public static void OnShowCurrentOrders
            (object sender,
            RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowCurrentOrdersKey,
                "ShowCurrentOrders",
                sender,
                e);
        }
        public static void OnShowCurrentOrders
            (object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ShowCurrentOrdersKey,
                "ShowCurrentOrders",
                sender,
                RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ShowCurrentOrders
        {
            add { AddHandler<RoutedEventArgs>(ShowCurrentOrdersKey, value); }
            remove { RemoveHandler(ShowCurrentOrdersKey, value); }
        }

        /// <summary>
        /// This is the internal preview registration for current orders, under the same key as the
        /// public event above.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowCurrentOrders
        {
            add { AddPreviewHandler<RoutedEventArgs>(ShowCurrentOrdersKey, value); }
            remove { RemovePreviewHandler(ShowCurrentOrdersKey, value); }
        }
        #endregion
    }
}
