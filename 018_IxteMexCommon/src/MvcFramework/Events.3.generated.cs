/*  Warning! This file was generated automatically. All changes in this file will be corrupted during rebuild. 
    If you want to change generated code, look at IxteMex.Common/MVCFramework/Events.generated.cs.tt */

using System;
using System.ComponentModel;
using System.Windows;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Common.MVCFramework
{
    public static partial class Events
    {
        /// <summary>
        /// Клик по кнопке указания количества персон за столом.
        /// </summary>
        public static void OnDeliveryPersonsCountClick(Object sender, RoutedEventArgs e)
        {
            // Passes the caller's RoutedEventArgs to RaiseEvent unchanged, with
            // DeliveryPersonsCountClickKey and a string literal equal to the event's own name.
            // Both are handed over together, so if the event is renamed, the literal has to be
            // renamed with it.
            RaiseEvent(DeliveryPersonsCountClickKey, "DeliveryPersonsCountClick", sender, e);
        }

        /// <summary>
        /// Overload for callers that have no routed event args to hand over; only the sender is
        /// needed.
        /// </summary>
        public static void OnDeliveryPersonsCountClick(Object sender)
        {
            // Substitutes RoutedEventArgsEmpty for the missing args. Both overloads therefore
            // reach RaiseEvent with the same key and name, and subscribers see one event whichever
            // overload raised it.
            RaiseEvent(DeliveryPersonsCountClickKey, "DeliveryPersonsCountClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по кнопке указания количества персон за столом.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliveryPersonsCountClick
        {
            // Subscriptions are not kept in a delegate field of this event; they are registered
            // through AddHandler under DeliveryPersonsCountClickKey. That is the key both
            // OnDeliveryPersonsCountClick overloads raise with, which is what connects subscribers
            // to raisers.
            add { AddHandler(DeliveryPersonsCountClickKey, value); }
            // Mirrors the add accessor with the same key. A handler attached through this public
            // event has to be detached through it, not through the preview event, because the two
            // use different registration methods.
            remove { RemoveHandler(DeliveryPersonsCountClickKey, value); }
        }

        /// <summary>
        /// Клик по кнопке указания количества персон за столом.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryPersonsCountClick
        {
            // Shares DeliveryPersonsCountClickKey with the public event but goes through
            // AddPreviewHandler instead of AddHandler. Being internal, only code in this assembly
            // can subscribe to the preview form.
            add { AddPreviewHandler(DeliveryPersonsCountClickKey, value); }
            // Detaches through RemovePreviewHandler, matching the AddPreviewHandler used on add; a
            // preview subscription cannot be undone through the public event's remove accessor.
            remove { RemovePreviewHandler(DeliveryPersonsCountClickKey, value); }
        }

        /// <summary>
        /// Вызов звонка покупателю.
        /// </summary>
        public static void OnDeliveryCallToCustomer(Object sender, RoutedEventArgs e)
        {
            // Same raise pattern as the persons-count click, under DeliveryCallToCustomerKey: the
            // caller's routed args go through untouched.
            RaiseEvent(DeliveryCallToCustomerKey, "DeliveryCallToCustomer", sender, e);
        }

        /// <summary>
        /// Sender-only overload for the customer call; no args object is required from the caller.
        /// </summary>
        public static void OnDeliveryCallToCustomer(Object sender)
        {
            // Uses RoutedEventArgsEmpty in place of real args, so handlers must not rely on
            // routed-event details such as the original source when this overload was used.
            RaiseEvent(DeliveryCallToCustomerKey, "DeliveryCallToCustomer", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Вызов звонка покупателю.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliveryCallToCustomer
        {
            // Registers under DeliveryCallToCustomerKey, the same key the two
            // OnDeliveryCallToCustomer overloads pass to RaiseEvent.
            add { AddHandler(DeliveryCallToCustomerKey, value); }
            remove { RemoveHandler(DeliveryCallToCustomerKey, value); }
        }

        /// <summary>
        /// Вызов звонка покупателю.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryCallToCustomer
        {
            // Internal preview subscription for the customer call, sharing the public event's key
            // but registered through AddPreviewHandler.
            add { AddPreviewHandler(DeliveryCallToCustomerKey, value); }
            remove { RemovePreviewHandler(DeliveryCallToCustomerKey, value); }
        }

        /// <summary>
        /// Вызов звонка курьеру.
        /// </summary>
        public static void OnDeliveryCallToCourier(Object sender, RoutedEventArgs e)
        {
            // Calling the courier is a separate event from calling the customer, with its own key
            // and name, so a handler for one is not invoked by raising the other.
            RaiseEvent(DeliveryCallToCourierKey, "DeliveryCallToCourier", sender, e);
        }

        /// <summary>
        /// Sender-only overload for the courier call.
        /// </summary>
        public static void OnDeliveryCallToCourier(Object sender)
        {
            // Fills the args slot with RoutedEventArgsEmpty so the raise still goes through the
            // four-argument RaiseEvent path.
            RaiseEvent(DeliveryCallToCourierKey, "DeliveryCallToCourier", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Вызов звонка курьеру.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliveryCallToCourier
        {
            // Public subscription under DeliveryCallToCourierKey. Handlers receive
            // RoutedEventArgs, with no model attached.
            add { AddHandler(DeliveryCallToCourierKey, value); }
            remove { RemoveHandler(DeliveryCallToCourierKey, value); }
        }

        /// <summary>
        /// Вызов звонка курьеру.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryCallToCourier
        {
            // Internal preview subscription for the courier call, added through AddPreviewHandler
            // under the same key as the public event.
            add { AddPreviewHandler(DeliveryCallToCourierKey, value); }
            remove { RemovePreviewHandler(DeliveryCallToCourierKey, value); }
        }

        /// <summary>
        /// Клик по кнопке принятия определившегося телефона.
        /// </summary>
        public static void OnCallAccept(Object sender, RoutedEventArgs e)
        {
            // CallAccept carries plain RoutedEventArgs and no call model. The similarly named
            // TapiCallAccept below is a separate event whose handlers receive an
            // ITapiCallInfoModel.
            RaiseEvent(CallAcceptKey, "CallAccept", sender, e);
        }

        /// <summary>
        /// Sender-only overload for accepting the identified phone.
        /// </summary>
        public static void OnCallAccept(Object sender)
        {
            // Raises CallAccept with RoutedEventArgsEmpty in place of caller-supplied args.
            RaiseEvent(CallAcceptKey, "CallAccept", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по кнопке принятия определившегося телефона.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CallAccept
        {
            // Registers under CallAcceptKey. This is a different key from BeforeCallAcceptKey, so
            // subscribing here does not attach to the pre-accept notification, nor the reverse.
            add { AddHandler(CallAcceptKey, value); }
            remove { RemoveHandler(CallAcceptKey, value); }
        }

        /// <summary>
        /// Клик по кнопке принятия определившегося телефона.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCallAccept
        {
            // Internal preview subscription for CallAccept, sharing CallAcceptKey with the public
            // event.
            add { AddPreviewHandler(CallAcceptKey, value); }
            remove { RemovePreviewHandler(CallAcceptKey, value); }
        }

        /// <summary>
        /// Клик по кнопке сброса вызова.
        /// </summary>
        public static void OnCallHangUp(Object sender, RoutedEventArgs e)
        {
            // Hanging up is raised under CallHangUpKey with the caller's routed args passed
            // through.
            RaiseEvent(CallHangUpKey, "CallHangUp", sender, e);
        }

        /// <summary>
        /// Sender-only overload for hanging up.
        /// </summary>
        public static void OnCallHangUp(Object sender)
        {
            // Supplies RoutedEventArgsEmpty so the hang-up raise uses the same RaiseEvent call
            // shape as the full overload.
            RaiseEvent(CallHangUpKey, "CallHangUp", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по кнопке сброса вызова.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CallHangUp
        {
            // Public hang-up subscription under CallHangUpKey.
            add { AddHandler(CallHangUpKey, value); }
            remove { RemoveHandler(CallHangUpKey, value); }
        }

        /// <summary>
        /// Клик по кнопке сброса вызова.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCallHangUp
        {
            // Internal preview hang-up subscription, kept apart from public subscribers by going
            // through AddPreviewHandler.
            add { AddPreviewHandler(CallHangUpKey, value); }
            remove { RemovePreviewHandler(CallHangUpKey, value); }
        }

        /// <summary>
        /// Перед кликом по кнопке принятия определившегося телефона.
        /// </summary>
        public static void OnBeforeCallAccept(Object sender, CancelEventArgs e)
        {
            // Unlike the other events here, this one takes CancelEventArgs and has no sender-only
            // overload, so the caller has to create the args object itself. Because the caller
            // keeps a reference to it, it can read e.Cancel after this call returns to see whether
            // a handler asked to stop the accept.
            RaiseEvent(BeforeCallAcceptKey, "BeforeCallAccept", sender, e);
        }

        /// <summary>
        /// Перед кликом по кнопке принятия определившегося телефона.
        /// </summary>
        public static event EventHandler<CancelEventArgs> BeforeCallAccept
        {
            // Subscribers are typed EventHandler<CancelEventArgs>, which gives them the Cancel
            // property to set. An EventHandler<RoutedEventArgs> cannot be attached here.
            add { AddHandler(BeforeCallAcceptKey, value); }
            remove { RemoveHandler(BeforeCallAcceptKey, value); }
        }

        /// <summary>
        /// Перед кликом по кнопке принятия определившегося телефона.
        /// </summary>
        internal static event EventHandler<CancelEventArgs> PreviewBeforeCallAccept
        {
            // Internal preview subscription for the pre-accept step, also typed with
            // CancelEventArgs and sharing BeforeCallAcceptKey.
            add { AddPreviewHandler(BeforeCallAcceptKey, value); }
            remove { RemovePreviewHandler(BeforeCallAcceptKey, value); }
        }

        /// <summary>
        /// Muting the exchange microphone is its own event. Mute and unmute are two separate events
        /// rather than one toggle with a flag, so a handler that cares about both must subscribe to
        /// each.
        /// </summary>
        public static void OnPbxMicrophoneMute(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(PbxMicrophoneMuteKey, "PbxMicrophoneMute", sender, e);
        }

        /// <summary>
        /// Sender-only overload for mute.
        /// </summary>
        public static void OnPbxMicrophoneMute(Object sender)
        {
            // Raises mute with RoutedEventArgsEmpty in place of caller-supplied args.
            RaiseEvent(PbxMicrophoneMuteKey, "PbxMicrophoneMute", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public mute subscription under PbxMicrophoneMuteKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PbxMicrophoneMute
        {
            add { AddHandler(PbxMicrophoneMuteKey, value); }
            remove { RemoveHandler(PbxMicrophoneMuteKey, value); }
        }

        /// <summary>
        /// Internal preview subscription for mute, added through AddPreviewHandler with the same
        /// key as the public event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPbxMicrophoneMute
        {
            add { AddPreviewHandler(PbxMicrophoneMuteKey, value); }
            remove { RemovePreviewHandler(PbxMicrophoneMuteKey, value); }
        }

        /// <summary>
        /// The unmute counterpart, raised under PbxMicrophoneUnmuteKey with the caller's routed
        /// args.
        /// </summary>
        public static void OnPbxMicrophoneUnmute(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(PbxMicrophoneUnmuteKey, "PbxMicrophoneUnmute", sender, e);
        }

        /// <summary>
        /// Sender-only overload for unmute.
        /// </summary>
        public static void OnPbxMicrophoneUnmute(Object sender)
        {
            // Substitutes RoutedEventArgsEmpty when the caller has no args to pass.
            RaiseEvent(PbxMicrophoneUnmuteKey, "PbxMicrophoneUnmute", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public unmute subscription under PbxMicrophoneUnmuteKey, separate from the mute event's
        /// key.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PbxMicrophoneUnmute
        {
            add { AddHandler(PbxMicrophoneUnmuteKey, value); }
            remove { RemoveHandler(PbxMicrophoneUnmuteKey, value); }
        }

        /// <summary>
        /// Internal preview subscription for unmute.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPbxMicrophoneUnmute
        {
            add { AddPreviewHandler(PbxMicrophoneUnmuteKey, value); }
            remove { RemovePreviewHandler(PbxMicrophoneUnmuteKey, value); }
        }

        /// <summary>
        /// Быстрый клик по кнопке закрытия заказа-доставки.
        /// </summary>
        public static void OnDeliveryFastClose(Object sender, IDeliveryInfoModel e)
        {
            // Wraps the delivery info model in a new ModelEventArgs<IDeliveryInfoModel> on each
            // call, which matches the handler type of DeliveryFastClose. This event carries
            // IDeliveryInfoModel, while the delivery events further down carry IDeliveryModel, so
            // their handlers are not interchangeable.
            RaiseEvent(DeliveryFastCloseKey, "DeliveryFastClose", sender, new ModelEventArgs<IDeliveryInfoModel>(e));
        }

        /// <summary>
        /// Overload for a routed source such as a WPF click, where the caller holds RoutedEventArgs
        /// rather than a model.
        /// </summary>
        public static void OnDeliveryFastClose(Object sender, RoutedEventArgs e)
        {
            // Passes the routed args to RaiseRoutedEvent with IDeliveryInfoModel as the type
            // argument, matching the model type in this event's handler signature. How the model
            // is found from the routed args is left to RaiseRoutedEvent.
            RaiseRoutedEvent<IDeliveryInfoModel>(DeliveryFastCloseKey, "DeliveryFastClose", sender, e);
        }

        /// <summary>
        /// Sender-only overload; it has neither a model nor routed args to pass.
        /// </summary>
        public static void OnDeliveryFastClose(Object sender)
        {
            // Goes through plain RaiseEvent with RoutedEventArgsEmpty, not through a
            // ModelEventArgs, so no delivery info model is supplied by this path.
            RaiseEvent(DeliveryFastCloseKey, "DeliveryFastClose", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Быстрый клик по кнопке закрытия заказа-доставки.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryInfoModel>> DeliveryFastClose
        {
            // Subscribers are typed EventHandler<ModelEventArgs<IDeliveryInfoModel>>, the args
            // type the model overload builds.
            add { AddHandler(DeliveryFastCloseKey, value); }
            remove { RemoveHandler(DeliveryFastCloseKey, value); }
        }

        /// <summary>
        /// Быстрый клик по кнопке закрытия заказа-доставки.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryInfoModel>> PreviewDeliveryFastClose
        {
            // Internal preview subscription for the fast close, with the same model-typed handler
            // signature as the public event.
            add { AddPreviewHandler(DeliveryFastCloseKey, value); }
            remove { RemovePreviewHandler(DeliveryFastCloseKey, value); }
        }

        /// <summary>
        /// Окончание редактирования клиента в панели редактирования заказа.
        /// </summary>
        public static void OnPerhapsCustomerEditingFinished(Object sender, RoutedEventArgs e)
        {
            // Raised under PerhapsCustomerEditingFinishedKey with the caller's routed args passed
            // through.
            RaiseEvent(PerhapsCustomerEditingFinishedKey, "PerhapsCustomerEditingFinished", sender, e);
        }

        /// <summary>
        /// Sender-only overload for the end of customer editing.
        /// </summary>
        public static void OnPerhapsCustomerEditingFinished(Object sender)
        {
            // Substitutes RoutedEventArgsEmpty when no args are available.
            RaiseEvent(PerhapsCustomerEditingFinishedKey, "PerhapsCustomerEditingFinished", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Окончание редактирования клиента в панели редактирования заказа.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PerhapsCustomerEditingFinished
        {
            // Public subscription for the end of customer editing; handlers receive
            // RoutedEventArgs with no customer model.
            add { AddHandler(PerhapsCustomerEditingFinishedKey, value); }
            remove { RemoveHandler(PerhapsCustomerEditingFinishedKey, value); }
        }

        /// <summary>
        /// Окончание редактирования клиента в панели редактирования заказа.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPerhapsCustomerEditingFinished
        {
            // Internal preview subscription for the end of customer editing.
            add { AddPreviewHandler(PerhapsCustomerEditingFinishedKey, value); }
            remove { RemovePreviewHandler(PerhapsCustomerEditingFinishedKey, value); }
        }

        /// <summary>
        /// Клик по кнопке раскрытия телефонов.
        /// </summary>
        public static void OnExpandTapiPhones(Object sender, RoutedEventArgs e)
        {
            // Expanding the phone list is raised under ExpandTapiPhonesKey with the caller's
            // routed args.
            RaiseEvent(ExpandTapiPhonesKey, "ExpandTapiPhones", sender, e);
        }

        /// <summary>
        /// Sender-only overload for expanding the phone list.
        /// </summary>
        public static void OnExpandTapiPhones(Object sender)
        {
            // Uses RoutedEventArgsEmpty so the raise takes the same RaiseEvent path as the full
            // overload.
            RaiseEvent(ExpandTapiPhonesKey, "ExpandTapiPhones", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по кнопке раскрытия телефонов.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ExpandTapiPhones
        {
            // Public subscription for expanding the phone list.
            add { AddHandler(ExpandTapiPhonesKey, value); }
            remove { RemoveHandler(ExpandTapiPhonesKey, value); }
        }

        /// <summary>
        /// Клик по кнопке раскрытия телефонов.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewExpandTapiPhones
        {
            // Internal preview subscription for expanding the phone list.
            add { AddPreviewHandler(ExpandTapiPhonesKey, value); }
            remove { RemovePreviewHandler(ExpandTapiPhonesKey, value); }
        }

        /// <summary>
        /// Принятие входящего звонка
        /// </summary>
        public static void OnTapiCallAccept(Object sender, ITapiCallInfoModel e)
        {
            // Wraps the incoming call model in a new ModelEventArgs<ITapiCallInfoModel> before
            // raising, matching the handler type of TapiCallAccept.
            RaiseEvent(TapiCallAcceptKey, "TapiCallAccept", sender, new ModelEventArgs<ITapiCallInfoModel>(e));
        }

        /// <summary>
        /// Routed-source overload: the caller has RoutedEventArgs instead of a call model.
        /// </summary>
        public static void OnTapiCallAccept(Object sender, RoutedEventArgs e)
        {
            // Delegates to RaiseRoutedEvent with ITapiCallInfoModel as the type argument, the same
            // model type the subscribers expect inside ModelEventArgs.
            RaiseRoutedEvent<ITapiCallInfoModel>(TapiCallAcceptKey, "TapiCallAccept", sender, e);
        }

        public static void OnTapiCallAccept(Object sender)
        {
            // Sender-only path: passes RoutedEventArgsEmpty through RaiseEvent, so no call model
            // is supplied.
            RaiseEvent(TapiCallAcceptKey, "TapiCallAccept", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Принятие входящего звонка
        /// </summary>
        public static event EventHandler<ModelEventArgs<ITapiCallInfoModel>> TapiCallAccept
        {
            // Handlers are typed EventHandler<ModelEventArgs<ITapiCallInfoModel>>. A plain
            // RoutedEventArgs handler written for CallAccept will not fit here.
            add { AddHandler(TapiCallAcceptKey, value); }
            remove { RemoveHandler(TapiCallAcceptKey, value); }
        }

        /// <summary>
        /// Принятие входящего звонка
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ITapiCallInfoModel>> PreviewTapiCallAccept
        {
            // Internal preview subscription for accepting an incoming call, with the same
            // model-typed signature.
            add { AddPreviewHandler(TapiCallAcceptKey, value); }
            remove { RemovePreviewHandler(TapiCallAcceptKey, value); }
        }

        /// <summary>
        /// Клик по кнопке печати счета.
        /// </summary>
        public static void OnPrintDeliveryBill(Object sender, IDeliveryModel e)
        {
            // Begins the run of delivery events that carry IDeliveryModel. Each one has the same
            // three overloads: model, routed args, and sender only. This one wraps the model in a
            // new ModelEventArgs<IDeliveryModel> for the bill print.
            RaiseEvent(PrintDeliveryBillKey, "PrintDeliveryBill", sender, new ModelEventArgs<IDeliveryModel>(e));
        }

        public static void OnPrintDeliveryBill(Object sender, RoutedEventArgs e)
        {
            // Routed overload for the bill print; RaiseRoutedEvent is given IDeliveryModel as the
            // type argument.
            RaiseRoutedEvent<IDeliveryModel>(PrintDeliveryBillKey, "PrintDeliveryBill", sender, e);
        }

        public static void OnPrintDeliveryBill(Object sender)
        {
            // Sender-only bill print; RoutedEventArgsEmpty is passed and no delivery model
            // accompanies it.
            RaiseEvent(PrintDeliveryBillKey, "PrintDeliveryBill", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по кнопке печати счета.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryModel>> PrintDeliveryBill
        {
            // Public bill-print subscription typed with ModelEventArgs<IDeliveryModel>.
            add { AddHandler(PrintDeliveryBillKey, value); }
            remove { RemoveHandler(PrintDeliveryBillKey, value); }
        }

        /// <summary>
        /// Клик по кнопке печати счета.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewPrintDeliveryBill
        {
            // Internal preview subscription for the bill print.
            add { AddPreviewHandler(PrintDeliveryBillKey, value); }
            remove { RemovePreviewHandler(PrintDeliveryBillKey, value); }
        }

        /// <summary>
        /// Клик по кнопке подтверждения доставки.
        /// </summary>
        public static void OnDeliveryConfirm(Object sender, IDeliveryModel e)
        {
            // Confirm and unconfirm are two separate events with their own keys, not one event
            // with a state flag. This is the confirm side, wrapping the model in new
            // ModelEventArgs.
            RaiseEvent(DeliveryConfirmKey, "DeliveryConfirm", sender, new ModelEventArgs<IDeliveryModel>(e));
        }

        public static void OnDeliveryConfirm(Object sender, RoutedEventArgs e)
        {
            // Routed overload for confirming, resolved through RaiseRoutedEvent with
            // IDeliveryModel.
            RaiseRoutedEvent<IDeliveryModel>(DeliveryConfirmKey, "DeliveryConfirm", sender, e);
        }

        public static void OnDeliveryConfirm(Object sender)
        {
            // Sender-only confirm; passes RoutedEventArgsEmpty with no model.
            RaiseEvent(DeliveryConfirmKey, "DeliveryConfirm", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по кнопке подтверждения доставки.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryModel>> DeliveryConfirm
        {
            // Public confirm subscription under DeliveryConfirmKey.
            add { AddHandler(DeliveryConfirmKey, value); }
            remove { RemoveHandler(DeliveryConfirmKey, value); }
        }

        /// <summary>
        /// Клик по кнопке подтверждения доставки.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliveryConfirm
        {
            // Internal preview subscription for confirming.
            add { AddPreviewHandler(DeliveryConfirmKey, value); }
            remove { RemovePreviewHandler(DeliveryConfirmKey, value); }
        }

        /// <summary>
        /// Клик по кнопке снятия подтверждения доставки.
        /// </summary>
        public static void OnDeliveryUnconfirm(Object sender, IDeliveryModel e)
        {
            // Unconfirm side of the pair, raised under DeliveryUnconfirmKey with a freshly wrapped
            // model.
            RaiseEvent(DeliveryUnconfirmKey, "DeliveryUnconfirm", sender, new ModelEventArgs<IDeliveryModel>(e));
        }

        public static void OnDeliveryUnconfirm(Object sender, RoutedEventArgs e)
        {
            // Routed overload for unconfirming.
            RaiseRoutedEvent<IDeliveryModel>(DeliveryUnconfirmKey, "DeliveryUnconfirm", sender, e);
        }

        public static void OnDeliveryUnconfirm(Object sender)
        {
            // Sender-only unconfirm; RoutedEventArgsEmpty, no model.
            RaiseEvent(DeliveryUnconfirmKey, "DeliveryUnconfirm", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по кнопке снятия подтверждения доставки.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryModel>> DeliveryUnconfirm
        {
            // Public unconfirm subscription; handlers for confirm are not called from here.
            add { AddHandler(DeliveryUnconfirmKey, value); }
            remove { RemoveHandler(DeliveryUnconfirmKey, value); }
        }

        /// <summary>
        /// Клик по кнопке снятия подтверждения доставки.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliveryUnconfirm
        {
            // Internal preview subscription for unconfirming.
            add { AddPreviewHandler(DeliveryUnconfirmKey, value); }
            remove { RemovePreviewHandler(DeliveryUnconfirmKey, value); }
        }

        /// <summary>
        /// Клик по кнопке отправки к исполнению.
        /// </summary>
        public static void OnDeliverySend(Object sender, IDeliveryModel e)
        {
            // Sending the delivery for execution, raised with a new ModelEventArgs<IDeliveryModel>
            // around the given model.
            RaiseEvent(DeliverySendKey, "DeliverySend", sender, new ModelEventArgs<IDeliveryModel>(e));
        }

        public static void OnDeliverySend(Object sender, RoutedEventArgs e)
        {
            // Routed overload for sending, handed to RaiseRoutedEvent with IDeliveryModel.
            RaiseRoutedEvent<IDeliveryModel>(DeliverySendKey, "DeliverySend", sender, e);
        }

        public static void OnDeliverySend(Object sender)
        {
            // Sender-only send; no model is carried.
            RaiseEvent(DeliverySendKey, "DeliverySend", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по кнопке отправки к исполнению.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryModel>> DeliverySend
        {
            // Public send subscription under DeliverySendKey.
            add { AddHandler(DeliverySendKey, value); }
            remove { RemoveHandler(DeliverySendKey, value); }
        }

        /// <summary>
        /// Клик по кнопке отправки к исполнению.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliverySend
        {
            // Internal preview subscription for sending.
            add { AddPreviewHandler(DeliverySendKey, value); }
            remove { RemovePreviewHandler(DeliverySendKey, value); }
        }

        /// <summary>
        /// Клик по кнопке отметки о доставке.
        /// </summary>
        public static void OnDeliveryDelivered(Object sender, IDeliveryModel e)
        {
            // Marking as delivered; Delivered and NotDelivered are separate events, so the outcome
            // is told apart by which event fires, not by a field in the args.
            RaiseEvent(DeliveryDeliveredKey, "DeliveryDelivered", sender, new ModelEventArgs<IDeliveryModel>(e));
        }

        public static void OnDeliveryDelivered(Object sender, RoutedEventArgs e)
        {
            // Routed overload for marking as delivered.
            RaiseRoutedEvent<IDeliveryModel>(DeliveryDeliveredKey, "DeliveryDelivered", sender, e);
        }

        public static void OnDeliveryDelivered(Object sender)
        {
            // Sender-only delivered mark with RoutedEventArgsEmpty.
            RaiseEvent(DeliveryDeliveredKey, "DeliveryDelivered", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по кнопке отметки о доставке.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryModel>> DeliveryDelivered
        {
            // Public subscription for the delivered mark.
            add { AddHandler(DeliveryDeliveredKey, value); }
            remove { RemoveHandler(DeliveryDeliveredKey, value); }
        }

        /// <summary>
        /// Клик по кнопке отметки о доставке.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliveryDelivered
        {
            // Internal preview subscription for the delivered mark.
            add { AddPreviewHandler(DeliveryDeliveredKey, value); }
            remove { RemovePreviewHandler(DeliveryDeliveredKey, value); }
        }

        /// <summary>
        /// Клик по кнопке отметки о недоставке.
        /// </summary>
        public static void OnDeliveryNotDelivered(Object sender, IDeliveryModel e)
        {
            // Marking as not delivered, raised under DeliveryNotDeliveredKey with a wrapped model.
            RaiseEvent(DeliveryNotDeliveredKey, "DeliveryNotDelivered", sender, new ModelEventArgs<IDeliveryModel>(e));
        }

        public static void OnDeliveryNotDelivered(Object sender, RoutedEventArgs e)
        {
            // Routed overload for marking as not delivered.
            RaiseRoutedEvent<IDeliveryModel>(DeliveryNotDeliveredKey, "DeliveryNotDelivered", sender, e);
        }

        public static void OnDeliveryNotDelivered(Object sender)
        {
            // Sender-only not-delivered mark; no model is passed.
            RaiseEvent(DeliveryNotDeliveredKey, "DeliveryNotDelivered", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по кнопке отметки о недоставке.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryModel>> DeliveryNotDelivered
        {
            // Public subscription for the not-delivered mark.
            add { AddHandler(DeliveryNotDeliveredKey, value); }
            remove { RemoveHandler(DeliveryNotDeliveredKey, value); }
        }

        /// <summary>
        /// Клик по кнопке отметки о недоставке.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliveryNotDelivered
        {
            // Internal preview subscription for the not-delivered mark.
            add { AddPreviewHandler(DeliveryNotDeliveredKey, value); }
            remove { RemovePreviewHandler(DeliveryNotDeliveredKey, value); }
        }

        /// <summary>
        /// Клик по кнопке закрытия.
        /// </summary>
        public static void OnDeliveryClose(Object sender, IDeliveryModel e)
        {
            // Regular close of a delivery, separate from both DeliveryFastClose (which carries
            // IDeliveryInfoModel) and DeliveryCancelClose.
            RaiseEvent(DeliveryCloseKey, "DeliveryClose", sender, new ModelEventArgs<IDeliveryModel>(e));
        }

        public static void OnDeliveryClose(Object sender, RoutedEventArgs e)
        {
            // Routed overload for closing.
            RaiseRoutedEvent<IDeliveryModel>(DeliveryCloseKey, "DeliveryClose", sender, e);
        }

        public static void OnDeliveryClose(Object sender)
        {
            // Sender-only close with RoutedEventArgsEmpty.
            RaiseEvent(DeliveryCloseKey, "DeliveryClose", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по кнопке закрытия.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryModel>> DeliveryClose
        {
            // Public close subscription under DeliveryCloseKey.
            add { AddHandler(DeliveryCloseKey, value); }
            remove { RemoveHandler(DeliveryCloseKey, value); }
        }

        /// <summary>
        /// Клик по кнопке закрытия.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliveryClose
        {
            // Internal preview subscription for closing.
            add { AddPreviewHandler(DeliveryCloseKey, value); }
            remove { RemovePreviewHandler(DeliveryCloseKey, value); }
        }

        /// <summary>
        /// Клик по кнопке закрытия отмененного заказа.
        /// </summary>
        public static void OnDeliveryCancelClose(Object sender, IDeliveryModel e)
        {
            // Closing a cancelled order has its own key, so handlers of the regular close are not
            // invoked when this one is raised.
            RaiseEvent(DeliveryCancelCloseKey, "DeliveryCancelClose", sender, new ModelEventArgs<IDeliveryModel>(e));
        }

        public static void OnDeliveryCancelClose(Object sender, RoutedEventArgs e)
        {
            // Routed overload for closing a cancelled order.
            RaiseRoutedEvent<IDeliveryModel>(DeliveryCancelCloseKey, "DeliveryCancelClose", sender, e);
        }

        public static void OnDeliveryCancelClose(Object sender)
        {
            // Sender-only close of a cancelled order; no model accompanies it.
            RaiseEvent(DeliveryCancelCloseKey, "DeliveryCancelClose", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по кнопке закрытия отмененного заказа.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryModel>> DeliveryCancelClose
        {
            // Public subscription for closing a cancelled order.
            add { AddHandler(DeliveryCancelCloseKey, value); }
            remove { RemoveHandler(DeliveryCancelCloseKey, value); }
        }

        /// <summary>
        /// Клик по кнопке закрытия отмененного заказа.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliveryCancelClose
        {
            // Internal preview subscription for closing a cancelled order.
            add { AddPreviewHandler(DeliveryCancelCloseKey, value); }
            remove { RemovePreviewHandler(DeliveryCancelCloseKey, value); }
        }

        /// <summary>
        /// Клик по кнопке отправки отмененного заказа.
        /// </summary>
        public static void OnDeliveryCancelSend(Object sender, RoutedEventArgs e)
        {
            // Unlike DeliveryCancelClose, sending a cancelled order carries plain RoutedEventArgs
            // and no delivery model. It has no model overload and no RaiseRoutedEvent path.
            RaiseEvent(DeliveryCancelSendKey, "DeliveryCancelSend", sender, e);
        }

        public static void OnDeliveryCancelSend(Object sender)
        {
            // Sender-only overload; substitutes RoutedEventArgsEmpty.
            RaiseEvent(DeliveryCancelSendKey, "DeliveryCancelSend", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по кнопке отправки отмененного заказа.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliveryCancelSend
        {
            // Public subscription for sending a cancelled order. Handlers are typed
            // EventHandler<RoutedEventArgs>, so a ModelEventArgs<IDeliveryModel> handler will not
            // attach here.
            add { AddHandler(DeliveryCancelSendKey, value); }
            remove { RemoveHandler(DeliveryCancelSendKey, value); }
        }
    }
}
