/*
 * Declares a set of application-wide static events: editing a customer referrer, choosing a
 * payment mode across several cash registers, preliminary payment, cancelling or aborting
 * application loading, cash-server start-up, configuring reader devices, and collecting discount
 * campaigns. Each region has On... methods that raise the event by passing a per-event key, the
 * event's name as a string, the sender and an argument object to the shared RaiseEvent or
 * RaiseRoutedEvent helpers. In each region except the last, a public event and an internal Preview
 * event register handlers against that same key through AddHandler/RemoveHandler and
 * AddPreviewHandler/RemovePreviewHandler. Within a region, all raise calls and both accessor pairs
 * use one key field, so changing the key in one place means changing it in all of them. Events
 * that carry a model get an extra overload that wraps the model in ModelEventArgs<T>.
 */
using System;
using System.Reflection.Emit;
using System.Windows;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Brarovo.CashServer.Services;
using IxteMex.Common.MVCFramework.ModelInterfaces;

namespace IxteMex.Common.MVCFramework
{
    public static partial class Events
    {
        #region Событие EditCustomerReferrerOk
        /// <summary>
        /// Обработчик события EditCustomerReferrerOk, вызывается при клике на кнопку OK.
        /// </summary>
        public static void OnEditCustomerReferrerOk(object sender, RoutedEventArgs e)
        {
            // Passes the RoutedEventArgs from the view on unchanged, so anything those args carry
            // reaches RaiseEvent as it was raised. The string literal is kept identical to the
            // event's name.
            RaiseEvent(EditCustomerReferrerOkKey, "EditCustomerReferrerOk", sender, e);
        }

        /// <summary>
        /// Обработчик события EditCustomerReferrerOk, вызывается при клике на кнопку OK.
        /// </summary>
        public static void OnEditCustomerReferrerOk(object sender)
        {
            // Overload for callers that have no event args, for example code that triggers the OK
            // action itself rather than through a button click. RoutedEventArgsEmpty takes the
            // place of args, so both overloads end in the same RaiseEvent call with the same key.
            RaiseEvent(EditCustomerReferrerOkKey, "EditCustomerReferrerOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// With explicit add/remove accessors the compiler creates no backing delegate field in
        /// this class. Subscribing and raising meet only through EditCustomerReferrerOkKey, which
        /// the helpers receive.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EditCustomerReferrerOk
        {
            add { AddHandler(EditCustomerReferrerOkKey, value); }
            // Pairs with AddHandler above. A handler attached through the Preview event below must
            // be detached through the Preview accessor, because that one calls
            // RemovePreviewHandler instead.
            remove { RemoveHandler(EditCustomerReferrerOkKey, value); }
        }

        /// <summary>
        /// Internal, so only code in this assembly can subscribe. It shares the key with the public
        /// event but registers through AddPreviewHandler, a separate method from the one the public
        /// event uses.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEditCustomerReferrerOk
        {
            add { AddPreviewHandler(EditCustomerReferrerOkKey, value); }
            remove { RemovePreviewHandler(EditCustomerReferrerOkKey, value); }
        }
        #endregion

        #region Событие EditCustomerReferrerDelete
        /// <summary>
        /// Обработчик события EditCustomerReferrerDelete, вызывается при клике на кнопку удаления.
        /// </summary>
        public static void OnEditCustomerReferrerDelete(object sender, RoutedEventArgs e)
        {
            // Uses its own key, EditCustomerReferrerDeleteKey, so handlers of the OK event in the
            // previous region are not reached when the delete button is pressed, and the reverse
            // also holds.
            RaiseEvent(EditCustomerReferrerDeleteKey, "EditCustomerReferrerDelete", sender, e);
        }

        /// <summary>
        /// Обработчик события EditCustomerReferrerDelete, вызывается при клике на кнопку удаления.
        /// </summary>
        public static void OnEditCustomerReferrerDelete(object sender)
        {
            // Gives the same result as the overload above, except that RoutedEventArgsEmpty stands
            // in for args the caller does not have.
            RaiseEvent(EditCustomerReferrerDeleteKey, "EditCustomerReferrerDelete", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers receive plain RoutedEventArgs; no referrer model travels with this event, so
        /// a handler must get the item to delete some other way.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EditCustomerReferrerDelete
        {
            add { AddHandler(EditCustomerReferrerDeleteKey, value); }
            remove { RemoveHandler(EditCustomerReferrerDeleteKey, value); }
        }

        /// <summary>
        /// Preview subscription for the delete action. It uses the same key as the public event but
        /// goes through AddPreviewHandler/RemovePreviewHandler.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEditCustomerReferrerDelete
        {
            add { AddPreviewHandler(EditCustomerReferrerDeleteKey, value); }
            remove { RemovePreviewHandler(EditCustomerReferrerDeleteKey, value); }
        }
        #endregion

        #region Событие MultiCashRegistersPaymentModeSelection_ShouldSplit
        ///<summary>
        /// Обработчик события MultiCashRegistersPaymentModeSelection_ShouldSplit, вызывается при нажатии на кнопку "Разделять".
        ///</summary>
        public static void OnMultiCashRegistersPaymentModeSelection_ShouldSplit(object sender, RoutedEventArgs e)
        {
            // The first of three events for the multi-register payment-mode choice (split, don't
            // split, cancel). Each has a separate key, so a handler subscribes to exactly the
            // choice it needs and is not called for the other two buttons.
            RaiseEvent(MultiCashRegistersPaymentModeSelection_ShouldSplitKey, "MultiCashRegistersPaymentModeSelection_ShouldSplit", sender, e);
        }

        ///<summary>
        /// Обработчик события MultiCashRegistersPaymentModeSelection_ShouldSplit, вызывается при нажатии на кнопку "Разделять".
        ///</summary>
        public static void OnMultiCashRegistersPaymentModeSelection_ShouldSplit(object sender)
        {
            // Sender-only form of the split choice, with RoutedEventArgsEmpty standing in for
            // missing click args.
            RaiseEvent(MultiCashRegistersPaymentModeSelection_ShouldSplitKey, "MultiCashRegistersPaymentModeSelection_ShouldSplit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The key is the full name MultiCashRegistersPaymentModeSelection_ShouldSplitKey, and the
        /// add and remove accessors must keep using the same key, or a handler could be added under
        /// one key and never removed from it.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MultiCashRegistersPaymentModeSelection_ShouldSplit
        {
            add { AddHandler(MultiCashRegistersPaymentModeSelection_ShouldSplitKey, value); }
            remove { RemoveHandler(MultiCashRegistersPaymentModeSelection_ShouldSplitKey, value); }
        }

        /// <summary>
        /// Internal preview counterpart of the split choice. It registers with AddPreviewHandler
        /// under the same key as the public event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMultiCashRegistersPaymentModeSelection_ShouldSplit
        {
            add { AddPreviewHandler(MultiCashRegistersPaymentModeSelection_ShouldSplitKey, value); }
            remove { RemovePreviewHandler(MultiCashRegistersPaymentModeSelection_ShouldSplitKey, value); }
        }
        #endregion

        #region Событие MultiCashRegistersPaymentModeSelection_DontSplit
        ///<summary>
        /// Обработчик события MultiCashRegistersPaymentModeSelection_DontSplit, вызывается при нажатии на кнопку "Не разделять".
        ///</summary>
        public static void OnMultiCashRegistersPaymentModeSelection_DontSplit(object sender, RoutedEventArgs e)
        {
            // The "don't split" button of the same dialog. Its raise call differs from the split
            // one only in the key and the name string, so editing one event's wiring must not be
            // copied into the other with the key left unchanged.
            RaiseEvent(MultiCashRegistersPaymentModeSelection_DontSplitKey, "MultiCashRegistersPaymentModeSelection_DontSplit", sender, e);
        }

        ///<summary>
        /// Обработчик события MultiCashRegistersPaymentModeSelection_DontSplit, вызывается при нажатии на кнопку "Не разделять".
        ///</summary>
        public static void OnMultiCashRegistersPaymentModeSelection_DontSplit(object sender)
        {
            // Used when the "don't split" decision is raised without a click, supplying
            // RoutedEventArgsEmpty.
            RaiseEvent(MultiCashRegistersPaymentModeSelection_DontSplitKey, "MultiCashRegistersPaymentModeSelection_DontSplit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for "don't split" attach here. They are kept apart from ShouldSplit handlers
        /// only by the different key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MultiCashRegistersPaymentModeSelection_DontSplit
        {
            add { AddHandler(MultiCashRegistersPaymentModeSelection_DontSplitKey, value); }
            remove { RemoveHandler(MultiCashRegistersPaymentModeSelection_DontSplitKey, value); }
        }

        /// <summary>
        /// Preview registration for "don't split", using the same key through the preview
        /// add/remove pair.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMultiCashRegistersPaymentModeSelection_DontSplit
        {
            add { AddPreviewHandler(MultiCashRegistersPaymentModeSelection_DontSplitKey, value); }
            remove { RemovePreviewHandler(MultiCashRegistersPaymentModeSelection_DontSplitKey, value); }
        }
        #endregion

        #region Событие MultiCashRegistersPaymentModeSelection_Cancel
        ///<summary>
        /// Обработчик события MultiCashRegistersPaymentModeSelection_Cancel, вызывается при нажатии на кнопку "Отмена".
        ///</summary>
        public static void OnMultiCashRegistersPaymentModeSelection_Cancel(object sender, RoutedEventArgs e)
        {
            // The cancel button of the payment-mode dialog raises under its own key, separate from
            // the split and don't-split outcomes.
            RaiseEvent(MultiCashRegistersPaymentModeSelection_CancelKey, "MultiCashRegistersPaymentModeSelection_Cancel", sender, e);
        }

        ///<summary>
        /// Обработчик события MultiCashRegistersPaymentModeSelection_Cancel, вызывается при нажатии на кнопку "Отмена".
        ///</summary>
        public static void OnMultiCashRegistersPaymentModeSelection_Cancel(object sender)
        {
            // Sender-only cancel, with RoutedEventArgsEmpty in place of args.
            RaiseEvent(MultiCashRegistersPaymentModeSelection_CancelKey, "MultiCashRegistersPaymentModeSelection_Cancel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription to the dialog's cancel outcome, typed with plain RoutedEventArgs,
        /// like the other two choices.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MultiCashRegistersPaymentModeSelection_Cancel
        {
            add { AddHandler(MultiCashRegistersPaymentModeSelection_CancelKey, value); }
            remove { RemoveHandler(MultiCashRegistersPaymentModeSelection_CancelKey, value); }
        }

        /// <summary>
        /// Internal preview hook for cancel. Add and remove both go through the preview methods
        /// with MultiCashRegistersPaymentModeSelection_CancelKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMultiCashRegistersPaymentModeSelection_Cancel
        {
            add { AddPreviewHandler(MultiCashRegistersPaymentModeSelection_CancelKey, value); }
            remove { RemovePreviewHandler(MultiCashRegistersPaymentModeSelection_CancelKey, value); }
        }
        #endregion

        #region Событие PreliminaryPaymentClick
        ///<summary>
        /// Обработчик события PreliminaryPaymentClick, нажата кнопка предварительной оплаты.
        ///</summary>
        public static void OnPreliminaryPaymentClick(object sender, RoutedEventArgs e)
        {
            // The click on the preliminary-payment button is forwarded with the caller's
            // RoutedEventArgs under PreliminaryPaymentClickKey.
            RaiseEvent(PreliminaryPaymentClickKey, "PreliminaryPaymentClick", sender, e);
        }

        ///<summary>
        /// Обработчик события PreliminaryPaymentClick, нажата кнопка предварительной оплаты.
        ///</summary>
        public static void OnPreliminaryPaymentClick(object sender)
        {
            // Sender-only variant of the preliminary-payment click, with RoutedEventArgsEmpty
            // standing in for args.
            RaiseEvent(PreliminaryPaymentClickKey, "PreliminaryPaymentClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive only the sender and RoutedEventArgs. No payment or register model is
        /// attached to this click event, unlike ShowEmergencyPreliminaryPayment below.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PreliminaryPaymentClick
        {
            add { AddHandler(PreliminaryPaymentClickKey, value); }
            remove { RemoveHandler(PreliminaryPaymentClickKey, value); }
        }

        /// <summary>
        /// Internal preview subscription for the preliminary-payment click, registered under the
        /// same key as the public event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPreliminaryPaymentClick
        {
            add { AddPreviewHandler(PreliminaryPaymentClickKey, value); }
            remove { RemovePreviewHandler(PreliminaryPaymentClickKey, value); }
        }
        #endregion

        #region Событие ShowEmergencyPreliminaryPayment
        ///<summary>
        /// Обработчик события ShowEmergencyPreliminaryPayment, вызывается при получении от сервера команды показать форму предварительной оплаты для аварийного случая.
        ///</summary>
        public static void OnShowEmergencyPreliminaryPayment(object sender, ICashRegister e)
        {
            // Model overload: wraps the given ICashRegister in a new ModelEventArgs<ICashRegister>
            // and calls the generic RaiseEvent<ICashRegister>. This matches the
            // EventHandler<ModelEventArgs<ICashRegister>> type that subscribers declare below.
            RaiseEvent<ICashRegister>(ShowEmergencyPreliminaryPaymentKey, "ShowEmergencyPreliminaryPayment", sender, new ModelEventArgs<ICashRegister>(e));
        }

        ///<summary>
        /// Обработчик события ShowEmergencyPreliminaryPayment, вызывается при получении от сервера команды показать форму предварительной оплаты для аварийного случая.
        ///</summary>
        public static void OnShowEmergencyPreliminaryPayment(object sender, RoutedEventArgs e)
        {
            // Routed overload: args that come from a routed event go to
            // RaiseRoutedEvent<ICashRegister> instead of RaiseEvent. This overload supplies no
            // ICashRegister itself; the type argument names the model type the subscribers are
            // declared for.
            RaiseRoutedEvent<ICashRegister>(ShowEmergencyPreliminaryPaymentKey, "ShowEmergencyPreliminaryPayment", sender, e);
        }
        
        ///<summary>
        /// Обработчик события ShowEmergencyPreliminaryPayment, вызывается при получении от сервера команды показать форму предварительной оплаты для аварийного случая.
        ///</summary>
        public static void OnShowEmergencyPreliminaryPayment(object sender)
        {
            // Sender-only overload calls the non-generic RaiseEvent with RoutedEventArgsEmpty, so
            // no register object goes with this raise, even though the public event's handlers are
            // typed for ModelEventArgs<ICashRegister>.
            RaiseEvent(ShowEmergencyPreliminaryPaymentKey, "ShowEmergencyPreliminaryPayment", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Unlike the click events above, handlers here take ModelEventArgs&lt;ICashRegister&gt;,
        /// so a subscriber must match that delegate type exactly to compile.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICashRegister>> ShowEmergencyPreliminaryPayment
        {
            add { AddHandler(ShowEmergencyPreliminaryPaymentKey, value); }
            remove { RemoveHandler(ShowEmergencyPreliminaryPaymentKey, value); }
        }

        /// <summary>
        /// Internal preview subscription with the same ModelEventArgs&lt;ICashRegister&gt; handler
        /// type, registered under ShowEmergencyPreliminaryPaymentKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICashRegister>> PreviewShowEmergencyPreliminaryPayment
        {
            add { AddPreviewHandler(ShowEmergencyPreliminaryPaymentKey, value); }
            remove { RemovePreviewHandler(ShowEmergencyPreliminaryPaymentKey, value); }
        }
        #endregion

        #region Событие ApplicationLoadingCancel
        ///<summary>
        /// Обработчик события ApplicationLoadingCancel, вызывается при нажатии на кнопку "Отменить".
        ///</summary>
        public static void OnApplicationLoadingCancel(object sender, RoutedEventArgs e)
        {
            // Cancel on the loading screen. It has a key separate from ApplicationLoadingAbort
            // below, so cancelling and aborting loading reach different handlers.
            RaiseEvent(ApplicationLoadingCancelKey, "ApplicationLoadingCancel", sender, e);
        }

        ///<summary>
        /// Обработчик события ApplicationLoadingCancel, вызывается при нажатии на кнопку "Отменить".
        ///</summary>
        public static void OnApplicationLoadingCancel(object sender)
        {
            // Sender-only cancel of loading, for callers without click args; RoutedEventArgsEmpty
            // stands in for them.
            RaiseEvent(ApplicationLoadingCancelKey, "ApplicationLoadingCancel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for loading cancellation through AddHandler/RemoveHandler under
        /// ApplicationLoadingCancelKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ApplicationLoadingCancel
        {
            add { AddHandler(ApplicationLoadingCancelKey, value); }
            remove { RemoveHandler(ApplicationLoadingCancelKey, value); }
        }

        /// <summary>
        /// Preview registration for loading cancellation, available only inside this assembly.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewApplicationLoadingCancel
        {
            add { AddPreviewHandler(ApplicationLoadingCancelKey, value); }
            remove { RemovePreviewHandler(ApplicationLoadingCancelKey, value); }
        }
        #endregion

        #region Событие ApplicationLoadingAbort
        ///<summary>
        /// Обработчик события ApplicationLoadingAbort, вызывается при нажатии на кнопку "Прервать".
        ///</summary>
        public static void OnApplicationLoadingAbort(object sender, RoutedEventArgs e)
        {
            // Abort on the loading screen, raised under ApplicationLoadingAbortKey with the
            // caller's args passed through.
            RaiseEvent(ApplicationLoadingAbortKey, "ApplicationLoadingAbort", sender, e);
        }

        ///<summary>
        /// Обработчик события ApplicationLoadingAbort, вызывается при нажатии на кнопку "Прервать".
        ///</summary>
        public static void OnApplicationLoadingAbort(object sender)
        {
            // Sender-only abort, with RoutedEventArgsEmpty in place of args.
            RaiseEvent(ApplicationLoadingAbortKey, "ApplicationLoadingAbort", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for abort attach here, kept apart from cancel handlers only by the different
        /// key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ApplicationLoadingAbort
        {
            add { AddHandler(ApplicationLoadingAbortKey, value); }
            remove { RemoveHandler(ApplicationLoadingAbortKey, value); }
        }

        /// <summary>
        /// Internal preview hook for abort, using the same key through the preview add/remove
        /// methods.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewApplicationLoadingAbort
        {
            add { AddPreviewHandler(ApplicationLoadingAbortKey, value); }
            remove { RemovePreviewHandler(ApplicationLoadingAbortKey, value); }
        }
        #endregion

        #region Событие CashServerStarted
        ///<summary>
        /// Обработчик события CashServerStarted, вызывается при успешном запуске сервера.
        ///</summary>
        public static void OnCashServerStarted(object sender, RoutedEventArgs e)
        {
            // Raised when the cash server has started. Because it is static and keyed, any part of
            // the application can listen without holding a reference to whatever object starts the
            // server.
            RaiseEvent(CashServerStartedKey, "CashServerStarted", sender, e);
        }

        ///<summary>
        /// Обработчик события CashServerStarted, вызывается при успешном запуске сервера.
        ///</summary>
        public static void OnCashServerStarted(object sender)
        {
            // Lets code that starts the server announce it by passing only itself as sender;
            // RoutedEventArgsEmpty fills the args.
            RaiseEvent(CashServerStartedKey, "CashServerStarted", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription to server start-up. Handlers get plain RoutedEventArgs and no server
        /// object.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashServerStarted
        {
            add { AddHandler(CashServerStartedKey, value); }
            remove { RemoveHandler(CashServerStartedKey, value); }
        }

        /// <summary>
        /// Preview subscription for server start-up, under CashServerStartedKey through the preview
        /// methods.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashServerStarted
        {
            add { AddPreviewHandler(CashServerStartedKey, value); }
            remove { RemovePreviewHandler(CashServerStartedKey, value); }
        }
        #endregion

        #region Событие ReaderDeviceAddAutomatically
        ///<summary>
        /// Обработчик события ReaderDeviceAddAutomatically, вызывается при нажатии на кнопку "Добавить автоматически".
        ///</summary>
        public static void OnReaderDeviceAddAutomatically(object sender, RoutedEventArgs e)
        {
            // Start of the reader-device group. The automatic and manual add buttons have separate
            // keys, so one handler can serve both only by subscribing to both events.
            RaiseEvent(ReaderDeviceAddAutomaticallyKey, "ReaderDeviceAddAutomatically", sender, e);
        }

        ///<summary>
        /// Обработчик события ReaderDeviceAddAutomatically, вызывается при нажатии на кнопку "Добавить автоматически".
        ///</summary>
        public static void OnReaderDeviceAddAutomatically(object sender)
        {
            // Sender-only form of automatic add, with RoutedEventArgsEmpty standing in for args.
            RaiseEvent(ReaderDeviceAddAutomaticallyKey, "ReaderDeviceAddAutomatically", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscription for automatic add, registered under ReaderDeviceAddAutomaticallyKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceAddAutomatically
        {
            add { AddHandler(ReaderDeviceAddAutomaticallyKey, value); }
            remove { RemoveHandler(ReaderDeviceAddAutomaticallyKey, value); }
        }

        /// <summary>
        /// Internal preview counterpart of automatic add.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceAddAutomatically
        {
            add { AddPreviewHandler(ReaderDeviceAddAutomaticallyKey, value); }
            remove { RemovePreviewHandler(ReaderDeviceAddAutomaticallyKey, value); }
        }
        #endregion

        #region Событие ReaderDeviceAddManually
        ///<summary>
        /// Обработчик события ReaderDeviceAddManually, вызывается при нажатии на кнопку "Добавить вручную".
        ///</summary>
        public static void OnReaderDeviceAddManually(object sender, RoutedEventArgs e)
        {
            // Manual add is raised under ReaderDeviceAddManuallyKey with the caller's
            // RoutedEventArgs unchanged.
            RaiseEvent(ReaderDeviceAddManuallyKey, "ReaderDeviceAddManually", sender, e);
        }

        ///<summary>
        /// Обработчик события ReaderDeviceAddManually, вызывается при нажатии на кнопку "Добавить вручную".
        ///</summary>
        public static void OnReaderDeviceAddManually(object sender)
        {
            // Sender-only manual add, with RoutedEventArgsEmpty in place of args.
            RaiseEvent(ReaderDeviceAddManuallyKey, "ReaderDeviceAddManually", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for manual add. Add and remove must stay on the same key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceAddManually
        {
            add { AddHandler(ReaderDeviceAddManuallyKey, value); }
            remove { RemoveHandler(ReaderDeviceAddManuallyKey, value); }
        }

        /// <summary>
        /// Preview registration for manual add, visible only inside this assembly.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceAddManually
        {
            add { AddPreviewHandler(ReaderDeviceAddManuallyKey, value); }
            remove { RemovePreviewHandler(ReaderDeviceAddManuallyKey, value); }
        }
        #endregion

        #region Событие ReaderDeviceEdit
        ///<summary>
        /// Обработчик события ReaderDeviceEdit, вызывается при нажатии на кнопку "Изменить".
        ///</summary>
        public static void OnReaderDeviceEdit(object sender, IReaderDeviceInfoModel e)
        {
            // Edit carries the device being edited: the IReaderDeviceInfoModel is wrapped in
            // ModelEventArgs and raised through the generic RaiseEvent. The Save and Remove events
            // below carry IReaderDeviceEditModel instead, so their handler signatures differ from
            // this one.
            RaiseEvent<IReaderDeviceInfoModel>(ReaderDeviceEditKey, "ReaderDeviceEdit", sender, new ModelEventArgs<IReaderDeviceInfoModel>(e));
        }

        ///<summary>
        /// Обработчик события ReaderDeviceEdit, вызывается при нажатии на кнопку "Изменить".
        ///</summary>
        public static void OnReaderDeviceEdit(object sender, RoutedEventArgs e)
        {
            // Routed form of edit: args go to RaiseRoutedEvent<IReaderDeviceInfoModel>, and no
            // model instance is supplied here.
            RaiseRoutedEvent<IReaderDeviceInfoModel>(ReaderDeviceEditKey, "ReaderDeviceEdit", sender, e);
        }
        
        ///<summary>
        /// Обработчик события ReaderDeviceEdit, вызывается при нажатии на кнопку "Изменить".
        ///</summary>
        public static void OnReaderDeviceEdit(object sender)
        {
            // Sender-only edit raises through the non-generic RaiseEvent with
            // RoutedEventArgsEmpty, so no IReaderDeviceInfoModel goes with it.
            RaiseEvent(ReaderDeviceEditKey, "ReaderDeviceEdit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers must accept ModelEventArgs&lt;IReaderDeviceInfoModel&gt;; a handler written
        /// for IReaderDeviceEditModel will not bind to this event.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IReaderDeviceInfoModel>> ReaderDeviceEdit
        {
            add { AddHandler(ReaderDeviceEditKey, value); }
            remove { RemoveHandler(ReaderDeviceEditKey, value); }
        }

        /// <summary>
        /// Internal preview subscription for edit, with the same model-typed handler and key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IReaderDeviceInfoModel>> PreviewReaderDeviceEdit
        {
            add { AddPreviewHandler(ReaderDeviceEditKey, value); }
            remove { RemovePreviewHandler(ReaderDeviceEditKey, value); }
        }
        #endregion

        #region Событие ReaderDeviceSaveClick
        ///<summary>
        /// Обработчик события ReaderDeviceSaveClick, вызывается при нажатии на кнопку "Сохранить".
        ///</summary>
        public static void OnReaderDeviceSaveClick(object sender, RoutedEventArgs e)
        {
            // The click on the Save button. It is a different event from ReaderDeviceSave further
            // down: this one carries only RoutedEventArgs and uses ReaderDeviceSaveClickKey.
            RaiseEvent(ReaderDeviceSaveClickKey, "ReaderDeviceSaveClick", sender, e);
        }

        ///<summary>
        /// Обработчик события ReaderDeviceSaveClick, вызывается при нажатии на кнопку "Сохранить".
        ///</summary>
        public static void OnReaderDeviceSaveClick(object sender)
        {
            // Sender-only save click, with RoutedEventArgsEmpty in place of args.
            RaiseEvent(ReaderDeviceSaveClickKey, "ReaderDeviceSaveClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for the save click. Listening here does not catch ReaderDeviceSave,
        /// because that event has its own key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceSaveClick
        {
            add { AddHandler(ReaderDeviceSaveClickKey, value); }
            remove { RemoveHandler(ReaderDeviceSaveClickKey, value); }
        }

        /// <summary>
        /// Preview registration for the save click through AddPreviewHandler/RemovePreviewHandler.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceSaveClick
        {
            add { AddPreviewHandler(ReaderDeviceSaveClickKey, value); }
            remove { RemovePreviewHandler(ReaderDeviceSaveClickKey, value); }
        }
        #endregion

        #region Событие ReaderDeviceRemoveClick
        ///<summary>
        /// Обработчик события ReaderDeviceRemoveClick, вызывается при нажатии на кнопку "Удалить".
        ///</summary>
        public static void OnReaderDeviceRemoveClick(object sender, RoutedEventArgs e)
        {
            // The click on the Remove button, raised with plain args under
            // ReaderDeviceRemoveClickKey. It is separate from the model-carrying
            // ReaderDeviceRemove event.
            RaiseEvent(ReaderDeviceRemoveClickKey, "ReaderDeviceRemoveClick", sender, e);
        }

        ///<summary>
        /// Обработчик события ReaderDeviceRemoveClick, вызывается при нажатии на кнопку "Удалить".
        ///</summary>
        public static void OnReaderDeviceRemoveClick(object sender)
        {
            // Sender-only remove click, with RoutedEventArgsEmpty in place of args.
            RaiseEvent(ReaderDeviceRemoveClickKey, "ReaderDeviceRemoveClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for the remove click, keyed apart from ReaderDeviceRemove.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceRemoveClick
        {
            add { AddHandler(ReaderDeviceRemoveClickKey, value); }
            remove { RemoveHandler(ReaderDeviceRemoveClickKey, value); }
        }

        /// <summary>
        /// Internal preview counterpart of the remove click.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceRemoveClick
        {
            add { AddPreviewHandler(ReaderDeviceRemoveClickKey, value); }
            remove { RemovePreviewHandler(ReaderDeviceRemoveClickKey, value); }
        }
        #endregion

        #region Событие ReaderDeviceSave
        ///<summary>
        /// Обработчик события ReaderDeviceSave, вызывается при сохранении читающего устройства.
        ///</summary>
        public static void OnReaderDeviceSave(object sender, IReaderDeviceEditModel e)
        {
            // Save with data: the IReaderDeviceEditModel is wrapped in
            // ModelEventArgs<IReaderDeviceEditModel> and raised through the generic RaiseEvent
            // under ReaderDeviceSaveKey.
            RaiseEvent<IReaderDeviceEditModel>(ReaderDeviceSaveKey, "ReaderDeviceSave", sender, new ModelEventArgs<IReaderDeviceEditModel>(e));
        }

        ///<summary>
        /// Обработчик события ReaderDeviceSave, вызывается при сохранении читающего устройства.
        ///</summary>
        public static void OnReaderDeviceSave(object sender, RoutedEventArgs e)
        {
            // Routed form of save: the caller's args go to RaiseRoutedEvent with the edit-model
            // type argument and no model instance.
            RaiseRoutedEvent<IReaderDeviceEditModel>(ReaderDeviceSaveKey, "ReaderDeviceSave", sender, e);
        }
        
        ///<summary>
        /// Обработчик события ReaderDeviceSave, вызывается при сохранении читающего устройства.
        ///</summary>
        public static void OnReaderDeviceSave(object sender)
        {
            // Sender-only save uses the non-generic RaiseEvent with RoutedEventArgsEmpty, so
            // handlers get no edit model from this overload.
            RaiseEvent(ReaderDeviceSaveKey, "ReaderDeviceSave", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers take ModelEventArgs&lt;IReaderDeviceEditModel&gt;, the same model type as
        /// ReaderDeviceRemove, but they are registered under a different key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IReaderDeviceEditModel>> ReaderDeviceSave
        {
            add { AddHandler(ReaderDeviceSaveKey, value); }
            remove { RemoveHandler(ReaderDeviceSaveKey, value); }
        }

        /// <summary>
        /// Preview subscription for save, under ReaderDeviceSaveKey through the preview methods.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IReaderDeviceEditModel>> PreviewReaderDeviceSave
        {
            add { AddPreviewHandler(ReaderDeviceSaveKey, value); }
            remove { RemovePreviewHandler(ReaderDeviceSaveKey, value); }
        }
        #endregion

        #region Событие ReaderDeviceRemove
        ///<summary>
        /// Обработчик события ReaderDeviceRemove, вызывается при удалении читающего устройства.
        ///</summary>
        public static void OnReaderDeviceRemove(object sender, IReaderDeviceEditModel e)
        {
            // Remove with data: wraps the IReaderDeviceEditModel and raises it under
            // ReaderDeviceRemoveKey. Apart from the key and name string, this has the same shape
            // as the save overload above.
            RaiseEvent<IReaderDeviceEditModel>(ReaderDeviceRemoveKey, "ReaderDeviceRemove", sender, new ModelEventArgs<IReaderDeviceEditModel>(e));
        }

        ///<summary>
        /// Обработчик события ReaderDeviceRemove, вызывается при удалении читающего устройства.
        ///</summary>
        public static void OnReaderDeviceRemove(object sender, RoutedEventArgs e)
        {
            // Routed form of remove, passing the caller's args to
            // RaiseRoutedEvent<IReaderDeviceEditModel>.
            RaiseRoutedEvent<IReaderDeviceEditModel>(ReaderDeviceRemoveKey, "ReaderDeviceRemove", sender, e);
        }
        
        ///<summary>
        /// Обработчик события ReaderDeviceRemove, вызывается при удалении читающего устройства.
        ///</summary>
        public static void OnReaderDeviceRemove(object sender)
        {
            // Sender-only remove through the non-generic RaiseEvent with RoutedEventArgsEmpty; no
            // model goes with this raise.
            RaiseEvent(ReaderDeviceRemoveKey, "ReaderDeviceRemove", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for removal with the edit model. Add and remove share
        /// ReaderDeviceRemoveKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IReaderDeviceEditModel>> ReaderDeviceRemove
        {
            add { AddHandler(ReaderDeviceRemoveKey, value); }
            remove { RemoveHandler(ReaderDeviceRemoveKey, value); }
        }

        /// <summary>
        /// Internal preview registration for removal, with the same handler type.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IReaderDeviceEditModel>> PreviewReaderDeviceRemove
        {
            add { AddPreviewHandler(ReaderDeviceRemoveKey, value); }
            remove { RemovePreviewHandler(ReaderDeviceRemoveKey, value); }
        }
        #endregion

        #region Событие ReaderDeviceSelectPosType
        ///<summary>
        /// Обработчик события ReaderDeviceSelectPosType, вызывается при выборе POS-устройства.
        ///</summary>
        public static void OnReaderDeviceSelectPosType(object sender, RoutedEventArgs e)
        {
            // Choosing the POS device type. Each selection option in this group (POS type,
            // keyboard type, two application choices, case conversion) has its own key and its own
            // event.
            RaiseEvent(ReaderDeviceSelectPosTypeKey, "ReaderDeviceSelectPosType", sender, e);
        }

        ///<summary>
        /// Обработчик события ReaderDeviceSelectPosType, вызывается при выборе POS-устройства.
        ///</summary>
        public static void OnReaderDeviceSelectPosType(object sender)
        {
            // Sender-only POS-type selection, with RoutedEventArgsEmpty in place of args.
            RaiseEvent(ReaderDeviceSelectPosTypeKey, "ReaderDeviceSelectPosType", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers get plain RoutedEventArgs; the selected value is not carried in the args by
        /// this event.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceSelectPosType
        {
            add { AddHandler(ReaderDeviceSelectPosTypeKey, value); }
            remove { RemoveHandler(ReaderDeviceSelectPosTypeKey, value); }
        }

        /// <summary>
        /// Preview subscription for POS-type selection.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceSelectPosType
        {
            add { AddPreviewHandler(ReaderDeviceSelectPosTypeKey, value); }
            remove { RemovePreviewHandler(ReaderDeviceSelectPosTypeKey, value); }
        }
        #endregion

        #region Событие ReaderDeviceSelectKeyboardType
        ///<summary>
        /// Обработчик события ReaderDeviceSelectKeyboardType, вызывается при выборе клавиатурного устройства.
        ///</summary>
        public static void OnReaderDeviceSelectKeyboardType(object sender, RoutedEventArgs e)
        {
            // Choosing the keyboard device type, raised under ReaderDeviceSelectKeyboardTypeKey
            // with the caller's args.
            RaiseEvent(ReaderDeviceSelectKeyboardTypeKey, "ReaderDeviceSelectKeyboardType", sender, e);
        }

        ///<summary>
        /// Обработчик события ReaderDeviceSelectKeyboardType, вызывается при выборе клавиатурного устройства.
        ///</summary>
        public static void OnReaderDeviceSelectKeyboardType(object sender)
        {
            // Sender-only keyboard-type selection, with RoutedEventArgsEmpty in place of args.
            RaiseEvent(ReaderDeviceSelectKeyboardTypeKey, "ReaderDeviceSelectKeyboardType", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for keyboard-type selection, separate from the POS-type event above.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceSelectKeyboardType
        {
            add { AddHandler(ReaderDeviceSelectKeyboardTypeKey, value); }
            remove { RemoveHandler(ReaderDeviceSelectKeyboardTypeKey, value); }
        }

        /// <summary>
        /// Internal preview counterpart of keyboard-type selection.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceSelectKeyboardType
        {
            add { AddPreviewHandler(ReaderDeviceSelectKeyboardTypeKey, value); }
            remove { RemovePreviewHandler(ReaderDeviceSelectKeyboardTypeKey, value); }
        }
        #endregion

        #region Событие ReaderDeviceSelectPosApplicationDevice
        ///<summary>
        /// Обработчик события ReaderDeviceSelectPosApplicationDevice, вызывается при выборе программы POS.
        ///</summary>
        public static void OnReaderDeviceSelectPosApplicationDevice(object sender, RoutedEventArgs e)
        {
            // Choosing the POS application, raised under
            // ReaderDeviceSelectPosApplicationDeviceKey.
            RaiseEvent(ReaderDeviceSelectPosApplicationDeviceKey, "ReaderDeviceSelectPosApplicationDevice", sender, e);
        }

        ///<summary>
        /// Обработчик события ReaderDeviceSelectPosApplicationDevice, вызывается при выборе программы POS.
        ///</summary>
        public static void OnReaderDeviceSelectPosApplicationDevice(object sender)
        {
            // Sender-only POS-application selection, with RoutedEventArgsEmpty in place of args.
            RaiseEvent(ReaderDeviceSelectPosApplicationDeviceKey, "ReaderDeviceSelectPosApplicationDevice", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for POS-application selection through AddHandler/RemoveHandler.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceSelectPosApplicationDevice
        {
            add { AddHandler(ReaderDeviceSelectPosApplicationDeviceKey, value); }
            remove { RemoveHandler(ReaderDeviceSelectPosApplicationDeviceKey, value); }
        }

        /// <summary>
        /// Preview registration for POS-application selection.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceSelectPosApplicationDevice
        {
            add { AddPreviewHandler(ReaderDeviceSelectPosApplicationDeviceKey, value); }
            remove { RemovePreviewHandler(ReaderDeviceSelectPosApplicationDeviceKey, value); }
        }
        #endregion

        #region Событие ReaderDeviceSelectKeyboardApplicationDevice
        ///<summary>
        /// Обработчик события ReaderDeviceSelectKeyboardApplicationDevice, вызывается при выборе программы-обработчика клавиатурных данных.
        ///</summary>
        public static void OnReaderDeviceSelectKeyboardApplicationDevice(object sender, RoutedEventArgs e)
        {
            // Choosing the application that handles keyboard data, under its own key, separate
            // from the POS application choice.
            RaiseEvent(ReaderDeviceSelectKeyboardApplicationDeviceKey, "ReaderDeviceSelectKeyboardApplicationDevice", sender, e);
        }

        ///<summary>
        /// Обработчик события ReaderDeviceSelectKeyboardApplicationDevice, вызывается при выборе программы-обработчика клавиатурных данных.
        ///</summary>
        public static void OnReaderDeviceSelectKeyboardApplicationDevice(object sender)
        {
            // Sender-only form, with RoutedEventArgsEmpty in place of args.
            RaiseEvent(ReaderDeviceSelectKeyboardApplicationDeviceKey, "ReaderDeviceSelectKeyboardApplicationDevice", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for keyboard-application selection.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceSelectKeyboardApplicationDevice
        {
            add { AddHandler(ReaderDeviceSelectKeyboardApplicationDeviceKey, value); }
            remove { RemoveHandler(ReaderDeviceSelectKeyboardApplicationDeviceKey, value); }
        }

        /// <summary>
        /// Internal preview hook for keyboard-application selection.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceSelectKeyboardApplicationDevice
        {
            add { AddPreviewHandler(ReaderDeviceSelectKeyboardApplicationDeviceKey, value); }
            remove { RemovePreviewHandler(ReaderDeviceSelectKeyboardApplicationDeviceKey, value); }
        }
        #endregion

        #region Событие ReaderDeviceSelectKeyboardCaseConversion
        ///<summary>
        /// Обработчик события ReaderDeviceSelectKeyboardCaseConversion, вызывается при выборе типа преобразования регистра для клавиатурного устройства.
        ///</summary>
        public static void OnReaderDeviceSelectKeyboardCaseConversion(object sender, RoutedEventArgs e)
        {
            // Choosing the case-conversion type for a keyboard device, raised with the caller's
            // args under ReaderDeviceSelectKeyboardCaseConversionKey.
            RaiseEvent(ReaderDeviceSelectKeyboardCaseConversionKey, "ReaderDeviceSelectKeyboardCaseConversion", sender, e);
        }

        ///<summary>
        /// Обработчик события ReaderDeviceSelectKeyboardCaseConversion, вызывается при выборе типа преобразования регистра для клавиатурного устройства.
        ///</summary>
        public static void OnReaderDeviceSelectKeyboardCaseConversion(object sender)
        {
            // Sender-only case-conversion selection, with RoutedEventArgsEmpty in place of args.
            RaiseEvent(ReaderDeviceSelectKeyboardCaseConversionKey, "ReaderDeviceSelectKeyboardCaseConversion", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for case-conversion selection.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceSelectKeyboardCaseConversion
        {
            add { AddHandler(ReaderDeviceSelectKeyboardCaseConversionKey, value); }
            remove { RemoveHandler(ReaderDeviceSelectKeyboardCaseConversionKey, value); }
        }

        /// <summary>
        /// Preview registration for case-conversion selection, under the same key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceSelectKeyboardCaseConversion
        {
            add { AddPreviewHandler(ReaderDeviceSelectKeyboardCaseConversionKey, value); }
            remove { RemovePreviewHandler(ReaderDeviceSelectKeyboardCaseConversionKey, value); }
        }
        #endregion

        #region Событие CollectBraratroNetDiscountMarketingCampaigns
        ///<summary>
        /// Обработчик события CollectBraratroNetDiscountMarketingCampaigns, вызывается для получения списка социальных акций.
        ///</summary>
        public static void OnCollectBraratroNetDiscountMarketingCampaigns(object sender, DiscountMarketingCampaignsCollection e)
        {
            // Only one raise overload exists here, and it needs a
            // DiscountMarketingCampaignsCollection. The collection passed in is wrapped in a new
            // ModelEventArgs and raised under CollectBraratroNetDiscountMarketingCampaignsKey
            // through the generic RaiseEvent, so subscribers receive that collection through the
            // args' model.
            RaiseEvent<DiscountMarketingCampaignsCollection>(CollectBraratroNetDiscountMarketingCampaignsKey, "CollectBraratroNetDiscountMarketingCampaigns", sender, new ModelEventArgs<DiscountMarketingCampaignsCollection>(e));
        }
        #endregion
    }
}
