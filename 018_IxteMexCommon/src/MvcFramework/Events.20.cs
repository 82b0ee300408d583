/*
 * Collects the delivery-screen notifications as static events on the shared Events class, so a
 * caller can raise a notification without holding a reference to its listeners. Within each
 * region, one key member of Events ties the pieces together. Where present, the public event adds
 * and removes handlers under that key through AddHandler and RemoveHandler, and the internal
 * Preview event does the same through AddPreviewHandler and RemovePreviewHandler. The On methods
 * hand that key, the notification name as a string, the sender and the arguments to RaiseEvent or
 * RaiseRoutedEvent. Most notifications carry RoutedEventArgs, while the order-type filter, the two
 * edit notifications and the guest click carry a model wrapped in ModelEventArgs.
 */
using System;
using System.Windows;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Common.MVCFramework
{
    public static partial class Events
    {
        #region ShowCourierAndSelfServiceDeliveries : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// ShowCourierAndSelfServiceDeliveries has only these internal Preview accessors in this
        /// region. There is no public event and no On method here, so subscribers must be in this
        /// assembly and register through the Preview methods under
        /// ShowCourierAndSelfServiceDeliveriesKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowCourierAndSelfServiceDeliveries
        {
            // Besides the handler, the key is the only argument, so the key alone decides which
            // notification the handler is attached to. Copying this region with the wrong key
            // would attach the handler to a different notification without any compiler error.
            add { AddPreviewHandler(ShowCourierAndSelfServiceDeliveriesKey, value); }
            // Uses the same key and the Preview counterpart of the add accessor, keeping attach
            // and detach symmetric.
            remove { RemovePreviewHandler(ShowCourierAndSelfServiceDeliveriesKey, value); }
        }

        #endregion

        #region ShowOrderTypeSelectorPopup : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// Raises with the caller's RoutedEventArgs as given. The string literal repeats the event
        /// name and the compiler does not check it, so renaming the event leaves this text
        /// unchanged unless it is edited as well.
        /// </summary>
        public static void OnShowOrderTypeSelectorPopup(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowOrderTypeSelectorPopupKey, "ShowOrderTypeSelectorPopup", sender, e);
        }

        /// <summary>
        /// Sender-only overload for callers with no arguments object. It passes
        /// RoutedEventArgsEmpty instead of constructing new RoutedEventArgs, and otherwise uses the
        /// same key and name as the two-argument form.
        /// </summary>
        public static void OnShowOrderTypeSelectorPopup(object sender)
            => RaiseEvent(ShowOrderTypeSelectorPopupKey, "ShowOrderTypeSelectorPopup", sender, RoutedEventArgsEmpty);

        /// <summary>
        /// Custom add and remove accessors mean the compiler generates no backing delegate field.
        /// Here += and -= only forward the handler together with ShowOrderTypeSelectorPopupKey, and
        /// the event cannot be invoked directly, so raising always goes through the On methods.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowOrderTypeSelectorPopup
        {
            add { AddHandler(ShowOrderTypeSelectorPopupKey, value); }
            remove { RemoveHandler(ShowOrderTypeSelectorPopupKey, value); }
        }

        /// <summary>
        /// Internal, so only code in this assembly can attach preview handlers. It shares its key
        /// with the public event and differs only in calling the Preview registration methods.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowOrderTypeSelectorPopup
        {
            add { AddPreviewHandler(ShowOrderTypeSelectorPopupKey, value); }
            remove { RemovePreviewHandler(ShowOrderTypeSelectorPopupKey, value); }
        }

        #endregion

        #region ResetAllDeliveriesOrderTypes : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// Same shape as the popup raiser: the key, the name literal, the sender and the caller's
        /// args go to RaiseEvent. Only the key and the literal differ between these plain regions.
        /// </summary>
        public static void OnResetAllDeliveriesOrderTypes(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ResetAllDeliveriesOrderTypesKey, "ResetAllDeliveriesOrderTypes", sender, e);
        }

        /// <summary>
        /// Shorthand for when no args object exists; it passes RoutedEventArgsEmpty rather than
        /// null.
        /// </summary>
        public static void OnResetAllDeliveriesOrderTypes(object sender)
            => RaiseEvent(ResetAllDeliveriesOrderTypesKey, "ResetAllDeliveriesOrderTypes", sender, RoutedEventArgsEmpty);

        /// <summary>
        /// Every accessor pair in this class forwards add and remove with one key. The key in both
        /// accessors must match, or a handler could be added under one notification and removed
        /// from another.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ResetAllDeliveriesOrderTypes
        {
            add { AddHandler(ResetAllDeliveriesOrderTypesKey, value); }
            remove { RemoveHandler(ResetAllDeliveriesOrderTypesKey, value); }
        }

        /// <summary>
        /// Preview counterpart of the reset event, registered under the same key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewResetAllDeliveriesOrderTypes
        {
            add { AddPreviewHandler(ResetAllDeliveriesOrderTypesKey, value); }
            remove { RemovePreviewHandler(ResetAllDeliveriesOrderTypesKey, value); }
        }

        #endregion

        #region DeliveryOrderTypeInFilterSelected : event EventHandler<ModelEventArgs<IDeliveryOrderTypeItemChooserModel>>

        /// <summary>
        /// Wraps the chosen item in a new ModelEventArgs&lt;IDeliveryOrderTypeItemChooserModel&gt;
        /// and calls the generic RaiseEvent with that interface as its type argument, matching the
        /// event's handler type. A null model is still wrapped, because nothing here rejects it.
        /// </summary>
        public static void OnDeliveryOrderTypeInFilterSelected(object sender, IDeliveryOrderTypeItemChooserModel e)
        {
            RaiseEvent<IDeliveryOrderTypeItemChooserModel>(DeliveryOrderTypeInFilterSelectedKey, "DeliveryOrderTypeInFilterSelected", sender, new ModelEventArgs<IDeliveryOrderTypeItemChooserModel>(e));
        }

        /// <summary>
        /// Routed form: the caller's RoutedEventArgs go to RaiseRoutedEvent typed by the chooser
        /// model and are not wrapped in ModelEventArgs. A call such as
        /// OnDeliveryOrderTypeInFilterSelected(this, null) does not compile, because this overload
        /// and the model overload both accept null and neither parameter type converts implicitly
        /// to the other.
        /// </summary>
        public static void OnDeliveryOrderTypeInFilterSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IDeliveryOrderTypeItemChooserModel>(DeliveryOrderTypeInFilterSelectedKey, "DeliveryOrderTypeInFilterSelected", sender, e);
        }

        /// <summary>
        /// The sender-only overload uses the non-generic RaiseEvent with RoutedEventArgsEmpty, so
        /// no ModelEventArgs and no chooser model are created on this path.
        /// </summary>
        public static void OnDeliveryOrderTypeInFilterSelected(object sender)
            => RaiseEvent(DeliveryOrderTypeInFilterSelectedKey, "DeliveryOrderTypeInFilterSelected", sender, RoutedEventArgsEmpty);

        /// <summary>
        /// Handlers receive ModelEventArgs&lt;IDeliveryOrderTypeItemChooserModel&gt;, unlike the
        /// RoutedEventArgs handlers of the neighbouring regions, so subscribers read the selected
        /// item from the wrapper.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryOrderTypeItemChooserModel>> DeliveryOrderTypeInFilterSelected
        {
            add { AddHandler(DeliveryOrderTypeInFilterSelectedKey, value); }
            remove { RemoveHandler(DeliveryOrderTypeInFilterSelectedKey, value); }
        }

        /// <summary>
        /// Preview handlers use the same argument type as the public event, so one handler method
        /// can be attached to both.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryOrderTypeItemChooserModel>> PreviewDeliveryOrderTypeInFilterSelected
        {
            add { AddPreviewHandler(DeliveryOrderTypeInFilterSelectedKey, value); }
            remove { RemovePreviewHandler(DeliveryOrderTypeInFilterSelectedKey, value); }
        }

        #endregion

        #region ShowAllCourierDeliveries : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// Raised under ShowAllCourierDeliveriesKey. The self-service counterpart below has its own
        /// key, so the two notifications are raised independently.
        /// </summary>
        public static void OnShowAllCourierDeliveries(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowAllCourierDeliveriesKey, "ShowAllCourierDeliveries", sender, e);
        }

        /// <summary>
        /// As in the other plain regions, the one-argument form substitutes RoutedEventArgsEmpty.
        /// </summary>
        public static void OnShowAllCourierDeliveries(object sender)
            => RaiseEvent(ShowAllCourierDeliveriesKey, "ShowAllCourierDeliveries", sender, RoutedEventArgsEmpty);

        /// <summary>
        /// Public subscription for the courier list notification, forwarded with its key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowAllCourierDeliveries
        {
            add { AddHandler(ShowAllCourierDeliveriesKey, value); }
            remove { RemoveHandler(ShowAllCourierDeliveriesKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowAllCourierDeliveries
        {
            add { AddPreviewHandler(ShowAllCourierDeliveriesKey, value); }
            remove { RemovePreviewHandler(ShowAllCourierDeliveriesKey, value); }
        }

        #endregion

        #region ShowAllSelfServiceDeliveries : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// Self-service counterpart of ShowAllCourierDeliveries. It is identical except for the key
        /// and the name literal.
        /// </summary>
        public static void OnShowAllSelfServiceDeliveries(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowAllSelfServiceDeliveriesKey, "ShowAllSelfServiceDeliveries", sender, e);
        }

        public static void OnShowAllSelfServiceDeliveries(object sender)
            => RaiseEvent(ShowAllSelfServiceDeliveriesKey, "ShowAllSelfServiceDeliveries", sender, RoutedEventArgsEmpty);

        /// <summary>
        /// Subscribers to both the courier and self-service notifications must attach to each event
        /// separately.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowAllSelfServiceDeliveries
        {
            add { AddHandler(ShowAllSelfServiceDeliveriesKey, value); }
            remove { RemoveHandler(ShowAllSelfServiceDeliveriesKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewShowAllSelfServiceDeliveries
        {
            add { AddPreviewHandler(ShowAllSelfServiceDeliveriesKey, value); }
            remove { RemovePreviewHandler(ShowAllSelfServiceDeliveriesKey, value); }
        }

        #endregion

        #region DeliveriesListTerminalDuration : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// The event type is EventHandler&lt;RoutedEventArgs&gt;, so handlers get no typed model.
        /// Any data they use must come from the sender or from a RoutedEventArgs subclass that the
        /// caller passes in.
        /// </summary>
        public static void OnDeliveriesListTerminalDuration(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DeliveriesListTerminalDurationKey, "DeliveriesListTerminalDuration", sender, e);
        }

        /// <summary>
        /// Passes RoutedEventArgsEmpty when the caller supplies only itself.
        /// </summary>
        public static void OnDeliveriesListTerminalDuration(object sender)
            => RaiseEvent(DeliveriesListTerminalDurationKey, "DeliveriesListTerminalDuration", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> DeliveriesListTerminalDuration
        {
            add { AddHandler(DeliveriesListTerminalDurationKey, value); }
            remove { RemoveHandler(DeliveriesListTerminalDurationKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDeliveriesListTerminalDuration
        {
            add { AddPreviewHandler(DeliveriesListTerminalDurationKey, value); }
            remove { RemovePreviewHandler(DeliveriesListTerminalDurationKey, value); }
        }

        #endregion

        #region ChangeDeliveriesListFilter : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// Raises the filter-change notification with plain RoutedEventArgs. This differs from
        /// DeliveryOrderTypeInFilterSelected above, which carries the selected chooser model.
        /// </summary>
        public static void OnChangeDeliveriesListFilter(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ChangeDeliveriesListFilterKey, "ChangeDeliveriesListFilter", sender, e);
        }

        /// <summary>
        /// Sender-only shorthand with the same key and name as the overload above.
        /// </summary>
        public static void OnChangeDeliveriesListFilter(object sender)
            => RaiseEvent(ChangeDeliveriesListFilterKey, "ChangeDeliveriesListFilter", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> ChangeDeliveriesListFilter
        {
            add { AddHandler(ChangeDeliveriesListFilterKey, value); }
            remove { RemoveHandler(ChangeDeliveriesListFilterKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewChangeDeliveriesListFilter
        {
            add { AddPreviewHandler(ChangeDeliveriesListFilterKey, value); }
            remove { RemovePreviewHandler(ChangeDeliveriesListFilterKey, value); }
        }

        #endregion

        #region CreateCourierDelivery : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// CreateCourierDelivery and CreateSelfServiceDelivery below use separate keys. A
        /// subscriber that handles both kinds of creation must attach to each event.
        /// </summary>
        public static void OnCreateCourierDelivery(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CreateCourierDeliveryKey, "CreateCourierDelivery", sender, e);
        }

        public static void OnCreateCourierDelivery(object sender)
            => RaiseEvent(CreateCourierDeliveryKey, "CreateCourierDelivery", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> CreateCourierDelivery
        {
            add { AddHandler(CreateCourierDeliveryKey, value); }
            remove { RemoveHandler(CreateCourierDeliveryKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCreateCourierDelivery
        {
            add { AddPreviewHandler(CreateCourierDeliveryKey, value); }
            remove { RemovePreviewHandler(CreateCourierDeliveryKey, value); }
        }

        #endregion

        #region CreateSelfServiceDelivery : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// Self-service creation is raised under its own key and name literal. Apart from those,
        /// the steps are the same as for courier creation.
        /// </summary>
        public static void OnCreateSelfServiceDelivery(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CreateSelfServiceDeliveryKey, "CreateSelfServiceDelivery", sender, e);
        }

        public static void OnCreateSelfServiceDelivery(object sender)
            => RaiseEvent(CreateSelfServiceDeliveryKey, "CreateSelfServiceDelivery", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> CreateSelfServiceDelivery
        {
            add { AddHandler(CreateSelfServiceDeliveryKey, value); }
            remove { RemoveHandler(CreateSelfServiceDeliveryKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewCreateSelfServiceDelivery
        {
            add { AddPreviewHandler(CreateSelfServiceDeliveryKey, value); }
            remove { RemovePreviewHandler(CreateSelfServiceDeliveryKey, value); }
        }

        #endregion

        #region DeliveryApplyChanges : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// DeliveryApplyChanges and DeliveryCancelChanges are independent notifications. These
        /// raisers do not coordinate with each other, so the caller decides which one to raise for
        /// an edit.
        /// </summary>
        public static void OnDeliveryApplyChanges(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DeliveryApplyChangesKey, "DeliveryApplyChanges", sender, e);
        }

        public static void OnDeliveryApplyChanges(object sender)
            => RaiseEvent(DeliveryApplyChangesKey, "DeliveryApplyChanges", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> DeliveryApplyChanges
        {
            add { AddHandler(DeliveryApplyChangesKey, value); }
            remove { RemoveHandler(DeliveryApplyChangesKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryApplyChanges
        {
            add { AddPreviewHandler(DeliveryApplyChangesKey, value); }
            remove { RemovePreviewHandler(DeliveryApplyChangesKey, value); }
        }

        #endregion

        #region DeliveryCancelChanges : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// The cancel raiser passes the caller's args through under DeliveryCancelChangesKey.
        /// </summary>
        public static void OnDeliveryCancelChanges(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DeliveryCancelChangesKey, "DeliveryCancelChanges", sender, e);
        }

        public static void OnDeliveryCancelChanges(object sender)
            => RaiseEvent(DeliveryCancelChangesKey, "DeliveryCancelChanges", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> DeliveryCancelChanges
        {
            add { AddHandler(DeliveryCancelChangesKey, value); }
            remove { RemoveHandler(DeliveryCancelChangesKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryCancelChanges
        {
            add { AddPreviewHandler(DeliveryCancelChangesKey, value); }
            remove { RemovePreviewHandler(DeliveryCancelChangesKey, value); }
        }

        #endregion

        #region DeliveryEdit : event EventHandler<ModelEventArgs<IDeliveryInfoModel>>

        /// <summary>
        /// Wraps the delivery in ModelEventArgs&lt;IDeliveryInfoModel&gt;. A caller whose argument
        /// is statically typed as IDeliveryInfoModel, or as any class implementing it, gets this
        /// overload.
        /// </summary>
        public static void OnDeliveryEdit(object sender, IDeliveryInfoModel e)
        {
            RaiseEvent<IDeliveryInfoModel>(DeliveryEditKey, "DeliveryEdit", sender, new ModelEventArgs<IDeliveryInfoModel>(e));
        }

        /// <summary>
        /// Routed form for the edit notification. As with the filter event, OnDeliveryEdit(sender,
        /// null) is ambiguous between this overload and the model overload, and so does not
        /// compile.
        /// </summary>
        public static void OnDeliveryEdit(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IDeliveryInfoModel>(DeliveryEditKey, "DeliveryEdit", sender, e);
        }

        /// <summary>
        /// Only the sender is passed, and RaiseEvent receives RoutedEventArgsEmpty, so no
        /// IDeliveryInfoModel is supplied on this path.
        /// </summary>
        public static void OnDeliveryEdit(object sender)
            => RaiseEvent(DeliveryEditKey, "DeliveryEdit", sender, RoutedEventArgsEmpty);

        /// <summary>
        /// Handlers receive ModelEventArgs&lt;IDeliveryInfoModel&gt;. DeliveryEditFromCourierScreen
        /// uses the same type, so one handler method can be attached to both edit events.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryInfoModel>> DeliveryEdit
        {
            add { AddHandler(DeliveryEditKey, value); }
            remove { RemoveHandler(DeliveryEditKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<IDeliveryInfoModel>> PreviewDeliveryEdit
        {
            add { AddPreviewHandler(DeliveryEditKey, value); }
            remove { RemovePreviewHandler(DeliveryEditKey, value); }
        }

        #endregion

        #region DeliveryEditFromCourierScreen : event EventHandler<ModelEventArgs<IDeliveryInfoModel>>

        /// <summary>
        /// Same model wrapping as OnDeliveryEdit, but raised under DeliveryEditFromCourierScreenKey
        /// with its own name literal. The two edit notifications differ only in key and name.
        /// </summary>
        public static void OnDeliveryEditFromCourierScreen(object sender, IDeliveryInfoModel e)
        {
            RaiseEvent<IDeliveryInfoModel>(DeliveryEditFromCourierScreenKey, "DeliveryEditFromCourierScreen", sender, new ModelEventArgs<IDeliveryInfoModel>(e));
        }

        public static void OnDeliveryEditFromCourierScreen(object sender, RoutedEventArgs e)
        {
            // Routed overload for the courier-screen edit, typed by IDeliveryInfoModel like the
            // plain edit.
            RaiseRoutedEvent<IDeliveryInfoModel>(DeliveryEditFromCourierScreenKey, "DeliveryEditFromCourierScreen", sender, e);
        }

        /// <summary>
        /// The sender-only form supplies no delivery model.
        /// </summary>
        public static void OnDeliveryEditFromCourierScreen(object sender)
            => RaiseEvent(DeliveryEditFromCourierScreenKey, "DeliveryEditFromCourierScreen", sender, RoutedEventArgsEmpty);

        public static event EventHandler<ModelEventArgs<IDeliveryInfoModel>> DeliveryEditFromCourierScreen
        {
            add { AddHandler(DeliveryEditFromCourierScreenKey, value); }
            remove { RemoveHandler(DeliveryEditFromCourierScreenKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<IDeliveryInfoModel>> PreviewDeliveryEditFromCourierScreen
        {
            add { AddPreviewHandler(DeliveryEditFromCourierScreenKey, value); }
            remove { RemovePreviewHandler(DeliveryEditFromCourierScreenKey, value); }
        }

        #endregion

        #region DeliverySwitchToAdditionalOperations : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// This notification carries no model; the caller's RoutedEventArgs are passed on as given.
        /// </summary>
        public static void OnDeliverySwitchToAdditionalOperations(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DeliverySwitchToAdditionalOperationsKey, "DeliverySwitchToAdditionalOperations", sender, e);
        }

        public static void OnDeliverySwitchToAdditionalOperations(object sender)
            => RaiseEvent(DeliverySwitchToAdditionalOperationsKey, "DeliverySwitchToAdditionalOperations", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> DeliverySwitchToAdditionalOperations
        {
            add { AddHandler(DeliverySwitchToAdditionalOperationsKey, value); }
            remove { RemoveHandler(DeliverySwitchToAdditionalOperationsKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDeliverySwitchToAdditionalOperations
        {
            add { AddPreviewHandler(DeliverySwitchToAdditionalOperationsKey, value); }
            remove { RemovePreviewHandler(DeliverySwitchToAdditionalOperationsKey, value); }
        }

        #endregion

        #region DeliveryLockUI : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// The event type carries no flag, so any lock state a handler applies must be derived from
        /// the sender or from the args object passed by the caller.
        /// </summary>
        public static void OnDeliveryLockUI(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DeliveryLockUIKey, "DeliveryLockUI", sender, e);
        }

        public static void OnDeliveryLockUI(object sender)
            => RaiseEvent(DeliveryLockUIKey, "DeliveryLockUI", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> DeliveryLockUI
        {
            add { AddHandler(DeliveryLockUIKey, value); }
            remove { RemoveHandler(DeliveryLockUIKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryLockUI
        {
            add { AddPreviewHandler(DeliveryLockUIKey, value); }
            remove { RemovePreviewHandler(DeliveryLockUIKey, value); }
        }

        #endregion

        #region DeliverySelectCourier : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// The courier, order type and marketing source selection requests each have their own key.
        /// None of them carries a selected value in a typed model; in this file only the filter,
        /// edit and guest notifications do.
        /// </summary>
        public static void OnDeliverySelectCourier(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DeliverySelectCourierKey, "DeliverySelectCourier", sender, e);
        }

        public static void OnDeliverySelectCourier(object sender)
            => RaiseEvent(DeliverySelectCourierKey, "DeliverySelectCourier", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> DeliverySelectCourier
        {
            add { AddHandler(DeliverySelectCourierKey, value); }
            remove { RemoveHandler(DeliverySelectCourierKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDeliverySelectCourier
        {
            add { AddPreviewHandler(DeliverySelectCourierKey, value); }
            remove { RemovePreviewHandler(DeliverySelectCourierKey, value); }
        }

        #endregion

        #region DeliverySelectOrderType : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// Order type selection request, raised with the caller's args under
        /// DeliverySelectOrderTypeKey.
        /// </summary>
        public static void OnDeliverySelectOrderType(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DeliverySelectOrderTypeKey, "DeliverySelectOrderType", sender, e);
        }

        public static void OnDeliverySelectOrderType(object sender)
            => RaiseEvent(DeliverySelectOrderTypeKey, "DeliverySelectOrderType", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> DeliverySelectOrderType
        {
            add { AddHandler(DeliverySelectOrderTypeKey, value); }
            remove { RemoveHandler(DeliverySelectOrderTypeKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDeliverySelectOrderType
        {
            add { AddPreviewHandler(DeliverySelectOrderTypeKey, value); }
            remove { RemovePreviewHandler(DeliverySelectOrderTypeKey, value); }
        }

        #endregion

        #region DeliverySelectMarketingSource : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// Marketing source selection request, following the same two-overload pattern.
        /// </summary>
        public static void OnDeliverySelectMarketingSource(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DeliverySelectMarketingSourceKey, "DeliverySelectMarketingSource", sender, e);
        }

        public static void OnDeliverySelectMarketingSource(object sender)
            => RaiseEvent(DeliverySelectMarketingSourceKey, "DeliverySelectMarketingSource", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> DeliverySelectMarketingSource
        {
            add { AddHandler(DeliverySelectMarketingSourceKey, value); }
            remove { RemoveHandler(DeliverySelectMarketingSourceKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDeliverySelectMarketingSource
        {
            add { AddPreviewHandler(DeliverySelectMarketingSourceKey, value); }
            remove { RemovePreviewHandler(DeliverySelectMarketingSourceKey, value); }
        }

        #endregion

        #region DeliveryProblemClick : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// DeliveryProblemClick passes the caller's RoutedEventArgs through under
        /// DeliveryProblemClickKey.
        /// </summary>
        public static void OnDeliveryProblemClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DeliveryProblemClickKey, "DeliveryProblemClick", sender, e);
        }

        public static void OnDeliveryProblemClick(object sender)
            => RaiseEvent(DeliveryProblemClickKey, "DeliveryProblemClick", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> DeliveryProblemClick
        {
            add { AddHandler(DeliveryProblemClickKey, value); }
            remove { RemoveHandler(DeliveryProblemClickKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryProblemClick
        {
            add { AddPreviewHandler(DeliveryProblemClickKey, value); }
            remove { RemovePreviewHandler(DeliveryProblemClickKey, value); }
        }

        #endregion

        #region DeliveryOrderPrint : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// Print, cooked and packed are three separate order-stage notifications with three keys.
        /// Each raiser passes only its own key, so raising one does not raise the others.
        /// </summary>
        public static void OnDeliveryOrderPrint(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DeliveryOrderPrintKey, "DeliveryOrderPrint", sender, e);
        }

        public static void OnDeliveryOrderPrint(object sender)
            => RaiseEvent(DeliveryOrderPrintKey, "DeliveryOrderPrint", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> DeliveryOrderPrint
        {
            add { AddHandler(DeliveryOrderPrintKey, value); }
            remove { RemoveHandler(DeliveryOrderPrintKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryOrderPrint
        {
            add { AddPreviewHandler(DeliveryOrderPrintKey, value); }
            remove { RemovePreviewHandler(DeliveryOrderPrintKey, value); }
        }

        #endregion

        #region DeliveryOrderCooked : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// Raised under DeliveryOrderCookedKey with the name literal DeliveryOrderCooked.
        /// </summary>
        public static void OnDeliveryOrderCooked(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DeliveryOrderCookedKey, "DeliveryOrderCooked", sender, e);
        }

        public static void OnDeliveryOrderCooked(object sender)
            => RaiseEvent(DeliveryOrderCookedKey, "DeliveryOrderCooked", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> DeliveryOrderCooked
        {
            add { AddHandler(DeliveryOrderCookedKey, value); }
            remove { RemoveHandler(DeliveryOrderCookedKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryOrderCooked
        {
            add { AddPreviewHandler(DeliveryOrderCookedKey, value); }
            remove { RemovePreviewHandler(DeliveryOrderCookedKey, value); }
        }

        #endregion

        #region DeliveryOrderPacked : event EventHandler<RoutedEventArgs>

        /// <summary>
        /// Raised under DeliveryOrderPackedKey; the sender-only overload below substitutes
        /// RoutedEventArgsEmpty.
        /// </summary>
        public static void OnDeliveryOrderPacked(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DeliveryOrderPackedKey, "DeliveryOrderPacked", sender, e);
        }

        public static void OnDeliveryOrderPacked(object sender)
            => RaiseEvent(DeliveryOrderPackedKey, "DeliveryOrderPacked", sender, RoutedEventArgsEmpty);

        public static event EventHandler<RoutedEventArgs> DeliveryOrderPacked
        {
            add { AddHandler(DeliveryOrderPackedKey, value); }
            remove { RemoveHandler(DeliveryOrderPackedKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryOrderPacked
        {
            add { AddPreviewHandler(DeliveryOrderPackedKey, value); }
            remove { RemovePreviewHandler(DeliveryOrderPackedKey, value); }
        }

        #endregion

        #region DeliveryOrderItemGuestClick : event EventHandler<ModelEventArgs<IOrderItemGuestModel>>

        /// <summary>
        /// A third model-carrying notification: the guest model is wrapped in
        /// ModelEventArgs&lt;IOrderItemGuestModel&gt; the same way the edit and filter models are.
        /// </summary>
        public static void OnDeliveryOrderItemGuestClick(object sender, IOrderItemGuestModel e)
        {
            RaiseEvent<IOrderItemGuestModel>(DeliveryOrderItemGuestClickKey, "DeliveryOrderItemGuestClick", sender, new ModelEventArgs<IOrderItemGuestModel>(e));
        }

        /// <summary>
        /// Routed overload through RaiseRoutedEvent&lt;IOrderItemGuestModel&gt;. A null literal as
        /// the second argument is ambiguous here too.
        /// </summary>
        public static void OnDeliveryOrderItemGuestClick(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IOrderItemGuestModel>(DeliveryOrderItemGuestClickKey, "DeliveryOrderItemGuestClick", sender, e);
        }

        /// <summary>
        /// Sender-only form; no guest model is supplied.
        /// </summary>
        public static void OnDeliveryOrderItemGuestClick(object sender)
            => RaiseEvent(DeliveryOrderItemGuestClickKey, "DeliveryOrderItemGuestClick", sender, RoutedEventArgsEmpty);

        /// <summary>
        /// Subscribers get the guest model through ModelEventArgs&lt;IOrderItemGuestModel&gt;.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemGuestModel>> DeliveryOrderItemGuestClick
        {
            add { AddHandler(DeliveryOrderItemGuestClickKey, value); }
            remove { RemoveHandler(DeliveryOrderItemGuestClickKey, value); }
        }

        /// <summary>
        /// Internal preview registration for the guest click, under the same key as the public
        /// event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemGuestModel>> PreviewDeliveryOrderItemGuestClick
        {
            add { AddPreviewHandler(DeliveryOrderItemGuestClickKey, value); }
            remove { RemovePreviewHandler(DeliveryOrderItemGuestClickKey, value); }
        }

        #endregion
    }
}
