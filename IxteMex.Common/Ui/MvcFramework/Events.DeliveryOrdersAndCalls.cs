/*
 * Declares delivery, order-item and telephony notifications as static events on the shared Events
 * class. Each notification is tied to one key, and every accessor and raiser for it passes that
 * key along. Subscribing goes through AddHandler and RemoveHandler, while the internal Preview
 * counterparts go through AddPreviewHandler and RemovePreviewHandler under the same key. Raising
 * goes through the On methods, which hand the key, the event's name as a string, the sender and an
 * argument object to RaiseEvent or RaiseRoutedEvent. Where an event carries a model, callers can
 * pass the model itself, a prepared RoutedEventArgs, or nothing, and each overload shapes the
 * arguments before forwarding.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Common.Ui.MvcFramework
{
  static public partial class Events
  {
    /// <summary>
    /// Preview handlers for print notifications are registered under DeliveryOrderPrintKey. The key
    /// is the only link between these accessors and whatever raises that notification. Being
    /// internal, this event can be subscribed to only from inside this assembly.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewDeliveryOrderPrint
    {
      add { AddPreviewHandler(DeliveryOrderPrintKey, value); }
      remove { RemovePreviewHandler(DeliveryOrderPrintKey, value); }
    }

    /// <summary>
    /// The string passed with the key is the event's own name. When copying this pattern for a new
    /// event, change the key and the string together so they stay in step.
    /// </summary>
    static public void OnDeliveryOrderCooked(object sender, RoutedEventArgs e) { RaiseEvent(DeliveryOrderCookedKey, "DeliveryOrderCooked", sender, e); }
    /// <summary>
    /// Sender-only form. It passes RoutedEventArgsEmpty rather than constructing arguments, so
    /// handlers get no per-call data from it.
    /// </summary>
    static public void OnDeliveryOrderCooked(object sender) { RaiseEvent(DeliveryOrderCookedKey, "DeliveryOrderCooked", sender, RoutedEventArgsEmpty); }
    /// <summary>
    /// Public subscription point. The add and remove accessors only forward the delegate with its
    /// key, so how handlers are stored and ordered is decided by AddHandler and RemoveHandler.
    /// </summary>
    static public event EventHandler<RoutedEventArgs> DeliveryOrderCooked
    {
      add { AddHandler(DeliveryOrderCookedKey, value); }
      remove { RemoveHandler(DeliveryOrderCookedKey, value); }
    }
    /// <summary>
    /// Internal preview counterpart that shares DeliveryOrderCookedKey with the public event. Code
    /// outside the assembly can reach only the public event.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewDeliveryOrderCooked
    {
      add { AddPreviewHandler(DeliveryOrderCookedKey, value); }
      remove { RemovePreviewHandler(DeliveryOrderCookedKey, value); }
    }

    /// <summary>
    /// Same pair of raisers as the cooked event, but under DeliveryOrderPackedKey, so cooked and
    /// packed subscribers are kept apart by key.
    /// </summary>
    static public void OnDeliveryOrderPacked(object sender, RoutedEventArgs e) { RaiseEvent(DeliveryOrderPackedKey, "DeliveryOrderPacked", sender, e); }
    static public void OnDeliveryOrderPacked(object sender) { RaiseEvent(DeliveryOrderPackedKey, "DeliveryOrderPacked", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<RoutedEventArgs> DeliveryOrderPacked
    {
      add { AddHandler(DeliveryOrderPackedKey, value); }
      remove { RemoveHandler(DeliveryOrderPackedKey, value); }
    }
    internal static event EventHandler<RoutedEventArgs> PreviewDeliveryOrderPacked
    {
      add { AddPreviewHandler(DeliveryOrderPackedKey, value); }
      remove { RemovePreviewHandler(DeliveryOrderPackedKey, value); }
    }

    /// <summary>
    /// Model overload. It wraps the guest model in ModelEventArgs&lt;IOrderItemGuestModel&gt;. For
    /// example, OnDeliveryOrderItemGuestClick(view, guest) becomes
    /// RaiseEvent(DeliveryOrderItemGuestClickKey, "DeliveryOrderItemGuestClick", view, new
    /// ModelEventArgs&lt;IOrderItemGuestModel&gt;(guest)).
    /// </summary>
    static public void OnDeliveryOrderItemGuestClick(object sender, IOrderItemGuestModel e) { RaiseEvent(DeliveryOrderItemGuestClickKey, "DeliveryOrderItemGuestClick", sender, new ModelEventArgs<IOrderItemGuestModel>(e)); }
    /// <summary>
    /// Its (object, RoutedEventArgs) signature fits a WPF RoutedEventHandler, so it can be wired
    /// straight to a control's routed event. It forwards to RaiseRoutedEvent with
    /// IOrderItemGuestModel as the type argument, and that helper deals with the model type.
    /// </summary>
    static public void OnDeliveryOrderItemGuestClick(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IOrderItemGuestModel>(DeliveryOrderItemGuestClickKey, "DeliveryOrderItemGuestClick", sender, e); }
    /// <summary>
    /// Sender-only overload. No model is supplied, and RoutedEventArgsEmpty is passed instead of a
    /// ModelEventArgs wrapper; what subscribers then receive is up to RaiseEvent.
    /// </summary>
    static public void OnDeliveryOrderItemGuestClick(object sender) { RaiseEvent(DeliveryOrderItemGuestClickKey, "DeliveryOrderItemGuestClick", sender, RoutedEventArgsEmpty); }
    /// <summary>
    /// Subscribers are typed for ModelEventArgs&lt;IOrderItemGuestModel&gt;, the same shape the
    /// model overload builds.
    /// </summary>
    static public event EventHandler<ModelEventArgs<IOrderItemGuestModel>> DeliveryOrderItemGuestClick
    {
      add { AddHandler(DeliveryOrderItemGuestClickKey, value); }
      remove { RemoveHandler(DeliveryOrderItemGuestClickKey, value); }
    }
    internal static event EventHandler<ModelEventArgs<IOrderItemGuestModel>> PreviewDeliveryOrderItemGuestClick
    {
      add { AddPreviewHandler(DeliveryOrderItemGuestClickKey, value); }
      remove { RemovePreviewHandler(DeliveryOrderItemGuestClickKey, value); }
    }

    /// <summary>
    /// Plain RoutedEventArgs event with no model. Callers that need to pass data must put it in the
    /// arguments they supply.
    /// </summary>
    static public void OnDeliveryPersonsCountClick(object sender, RoutedEventArgs e) { RaiseEvent(DeliveryPersonsCountClickKey, "DeliveryPersonsCountClick", sender, e); }
    static public void OnDeliveryPersonsCountClick(object sender) { RaiseEvent(DeliveryPersonsCountClickKey, "DeliveryPersonsCountClick", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<RoutedEventArgs> DeliveryPersonsCountClick
    {
      add { AddHandler(DeliveryPersonsCountClickKey, value); }
      remove { RemoveHandler(DeliveryPersonsCountClickKey, value); }
    }
    internal static event EventHandler<RoutedEventArgs> PreviewDeliveryPersonsCountClick
    {
      add { AddPreviewHandler(DeliveryPersonsCountClickKey, value); }
      remove { RemovePreviewHandler(DeliveryPersonsCountClickKey, value); }
    }

    /// <summary>
    /// Customer calls and courier calls use separate keys, so a listener for one never registers
    /// for the other through these accessors.
    /// </summary>
    static public void OnDeliveryCallToCustomer(object sender, RoutedEventArgs e) { RaiseEvent(DeliveryCallToCustomerKey, "DeliveryCallToCustomer", sender, e); }
    static public void OnDeliveryCallToCustomer(object sender) { RaiseEvent(DeliveryCallToCustomerKey, "DeliveryCallToCustomer", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<RoutedEventArgs> DeliveryCallToCustomer
    {
      add { AddHandler(DeliveryCallToCustomerKey, value); }
      remove { RemoveHandler(DeliveryCallToCustomerKey, value); }
    }
    internal static event EventHandler<RoutedEventArgs> PreviewDeliveryCallToCustomer
    {
      add { AddPreviewHandler(DeliveryCallToCustomerKey, value); }
      remove { RemovePreviewHandler(DeliveryCallToCustomerKey, value); }
    }

    /// <summary>
    /// Courier-call raisers follow the same two-overload pattern as the customer-call raisers
    /// above.
    /// </summary>
    static public void OnDeliveryCallToCourier(object sender, RoutedEventArgs e) { RaiseEvent(DeliveryCallToCourierKey, "DeliveryCallToCourier", sender, e); }
    static public void OnDeliveryCallToCourier(object sender) { RaiseEvent(DeliveryCallToCourierKey, "DeliveryCallToCourier", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<RoutedEventArgs> DeliveryCallToCourier
    {
      add { AddHandler(DeliveryCallToCourierKey, value); }
      remove { RemoveHandler(DeliveryCallToCourierKey, value); }
    }
    internal static event EventHandler<RoutedEventArgs> PreviewDeliveryCallToCourier
    {
      add { AddPreviewHandler(DeliveryCallToCourierKey, value); }
      remove { RemovePreviewHandler(DeliveryCallToCourierKey, value); }
    }

    /// <summary>
    /// Generic call acceptance without a model. Compare with TapiCallAccept further down, which has
    /// its own key and carries call data.
    /// </summary>
    static public void OnCallAccept(object sender, RoutedEventArgs e) { RaiseEvent(CallAcceptKey, "CallAccept", sender, e); }
    static public void OnCallAccept(object sender) { RaiseEvent(CallAcceptKey, "CallAccept", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<RoutedEventArgs> CallAccept
    {
      add { AddHandler(CallAcceptKey, value); }
      remove { RemoveHandler(CallAcceptKey, value); }
    }
    internal static event EventHandler<RoutedEventArgs> PreviewCallAccept
    {
      add { AddPreviewHandler(CallAcceptKey, value); }
      remove { RemovePreviewHandler(CallAcceptKey, value); }
    }

    /// <summary>
    /// Hang-up raisers. The key and name string must match each other as in the other pairs.
    /// </summary>
    static public void OnCallHangUp(object sender, RoutedEventArgs e) { RaiseEvent(CallHangUpKey, "CallHangUp", sender, e); }
    static public void OnCallHangUp(object sender) { RaiseEvent(CallHangUpKey, "CallHangUp", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<RoutedEventArgs> CallHangUp
    {
      add { AddHandler(CallHangUpKey, value); }
      remove { RemoveHandler(CallHangUpKey, value); }
    }
    internal static event EventHandler<RoutedEventArgs> PreviewCallHangUp
    {
      add { AddPreviewHandler(CallHangUpKey, value); }
      remove { RemovePreviewHandler(CallHangUpKey, value); }
    }
    
    /// <summary>
    /// Only one raiser exists here, and it requires CancelEventArgs, so the caller creates the
    /// arguments and still holds them after the call. If handlers receive that same instance, any
    /// Cancel value they set is readable by the caller once RaiseEvent returns.
    /// </summary>
    static public void OnBeforeCallAccept(object sender, System.ComponentModel.CancelEventArgs e) { RaiseEvent(BeforeCallAcceptKey, "BeforeCallAccept", sender, e); }
    /// <summary>
    /// Subscribers get System.ComponentModel.CancelEventArgs rather than RoutedEventArgs, so they
    /// can set Cancel but have no routing data.
    /// </summary>
    static public event EventHandler<System.ComponentModel.CancelEventArgs> BeforeCallAccept
    {
      add { AddHandler(BeforeCallAcceptKey, value); }
      remove { RemoveHandler(BeforeCallAcceptKey, value); }
    }
    /// <summary>
    /// Preview subscribers see the same CancelEventArgs type under BeforeCallAcceptKey.
    /// </summary>
    internal static event EventHandler<System.ComponentModel.CancelEventArgs> PreviewBeforeCallAccept
    {
      add { AddPreviewHandler(BeforeCallAcceptKey, value); }
      remove { RemovePreviewHandler(BeforeCallAcceptKey, value); }
    }

    /// <summary>
    /// Mute and unmute are two events with two keys rather than one toggled event, so a listener
    /// that tracks microphone state must subscribe to both.
    /// </summary>
    static public void OnPbxMicrophoneMute(object sender, RoutedEventArgs e) { RaiseEvent(PbxMicrophoneMuteKey, "PbxMicrophoneMute", sender, e); }
    static public void OnPbxMicrophoneMute(object sender) { RaiseEvent(PbxMicrophoneMuteKey, "PbxMicrophoneMute", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<RoutedEventArgs> PbxMicrophoneMute
    {
      add { AddHandler(PbxMicrophoneMuteKey, value); }
      remove { RemoveHandler(PbxMicrophoneMuteKey, value); }
    }
    internal static event EventHandler<RoutedEventArgs> PreviewPbxMicrophoneMute
    {
      add { AddPreviewHandler(PbxMicrophoneMuteKey, value); }
      remove { RemovePreviewHandler(PbxMicrophoneMuteKey, value); }
    }

    /// <summary>
    /// Unmute counterpart of PbxMicrophoneMute under its own key.
    /// </summary>
    static public void OnPbxMicrophoneUnmute(object sender, RoutedEventArgs e) { RaiseEvent(PbxMicrophoneUnmuteKey, "PbxMicrophoneUnmute", sender, e); }
    static public void OnPbxMicrophoneUnmute(object sender) { RaiseEvent(PbxMicrophoneUnmuteKey, "PbxMicrophoneUnmute", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<RoutedEventArgs> PbxMicrophoneUnmute
    {
      add { AddHandler(PbxMicrophoneUnmuteKey, value); }
      remove { RemoveHandler(PbxMicrophoneUnmuteKey, value); }
    }
    internal static event EventHandler<RoutedEventArgs> PreviewPbxMicrophoneUnmute
    {
      add { AddPreviewHandler(PbxMicrophoneUnmuteKey, value); }
      remove { RemovePreviewHandler(PbxMicrophoneUnmuteKey, value); }
    }

    /// <summary>
    /// Fast close carries IDeliveryInfoModel, a different model type from the IDeliveryModel used
    /// by the confirm, send and delivery events below. Subscribers must not assume one type for all
    /// delivery events.
    /// </summary>
    static public void OnDeliveryFastClose(object sender, IDeliveryInfoModel e) { RaiseEvent(DeliveryFastCloseKey, "DeliveryFastClose", sender, new ModelEventArgs<IDeliveryInfoModel>(e)); }
    /// <summary>
    /// Routed form for fast close. It forwards to RaiseRoutedEvent with IDeliveryInfoModel so the
    /// model type stays consistent with the typed subscribers.
    /// </summary>
    static public void OnDeliveryFastClose(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IDeliveryInfoModel>(DeliveryFastCloseKey, "DeliveryFastClose", sender, e); }
    static public void OnDeliveryFastClose(object sender) { RaiseEvent(DeliveryFastCloseKey, "DeliveryFastClose", sender, RoutedEventArgsEmpty); }
    /// <summary>
    /// Subscribers receive ModelEventArgs&lt;IDeliveryInfoModel&gt;, matching what the model
    /// overload builds.
    /// </summary>
    static public event EventHandler<ModelEventArgs<IDeliveryInfoModel>> DeliveryFastClose
    {
      add { AddHandler(DeliveryFastCloseKey, value); }
      remove { RemoveHandler(DeliveryFastCloseKey, value); }
    }
    internal static event EventHandler<ModelEventArgs<IDeliveryInfoModel>> PreviewDeliveryFastClose
    {
      add { AddPreviewHandler(DeliveryFastCloseKey, value); }
      remove { RemovePreviewHandler(DeliveryFastCloseKey, value); }
    }

    /// <summary>
    /// Raised with RoutedEventArgs only, so handlers get no customer model and must look up any
    /// state they need elsewhere.
    /// </summary>
    static public void OnPerhapsCustomerEditingFinished(object sender, RoutedEventArgs e) { RaiseEvent(PerhapsCustomerEditingFinishedKey, "PerhapsCustomerEditingFinished", sender, e); }
    static public void OnPerhapsCustomerEditingFinished(object sender) { RaiseEvent(PerhapsCustomerEditingFinishedKey, "PerhapsCustomerEditingFinished", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<RoutedEventArgs> PerhapsCustomerEditingFinished
    {
      add { AddHandler(PerhapsCustomerEditingFinishedKey, value); }
      remove { RemoveHandler(PerhapsCustomerEditingFinishedKey, value); }
    }
    internal static event EventHandler<RoutedEventArgs> PreviewPerhapsCustomerEditingFinished
    {
      add { AddPreviewHandler(PerhapsCustomerEditingFinishedKey, value); }
      remove { RemovePreviewHandler(PerhapsCustomerEditingFinishedKey, value); }
    }

    /// <summary>
    /// Sender-only and routed-args raisers under ExpandTapiPhonesKey. No model is involved.
    /// </summary>
    static public void OnExpandTapiPhones(object sender, RoutedEventArgs e) { RaiseEvent(ExpandTapiPhonesKey, "ExpandTapiPhones", sender, e); }
    static public void OnExpandTapiPhones(object sender) { RaiseEvent(ExpandTapiPhonesKey, "ExpandTapiPhones", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<RoutedEventArgs> ExpandTapiPhones
    {
      add { AddHandler(ExpandTapiPhonesKey, value); }
      remove { RemoveHandler(ExpandTapiPhonesKey, value); }
    }
    internal static event EventHandler<RoutedEventArgs> PreviewExpandTapiPhones
    {
      add { AddPreviewHandler(ExpandTapiPhonesKey, value); }
      remove { RemovePreviewHandler(ExpandTapiPhonesKey, value); }
    }
    
    /// <summary>
    /// Call acceptance that carries ITapiCallInfoModel, kept under TapiCallAcceptKey and not
    /// CallAcceptKey. Subscribers of CallAccept therefore do not register for it through these
    /// accessors.
    /// </summary>
    static public void OnTapiCallAccept(object sender, ITapiCallInfoModel e) { RaiseEvent(TapiCallAcceptKey, "TapiCallAccept", sender, new ModelEventArgs<ITapiCallInfoModel>(e)); }
    /// <summary>
    /// Routed form for TAPI acceptance. It passes ITapiCallInfoModel as the type argument so
    /// RaiseRoutedEvent works with the same model type the subscribers expect.
    /// </summary>
    static public void OnTapiCallAccept(object sender, RoutedEventArgs e) { RaiseRoutedEvent<ITapiCallInfoModel>(TapiCallAcceptKey, "TapiCallAccept", sender, e); }
    static public void OnTapiCallAccept(object sender) { RaiseEvent(TapiCallAcceptKey, "TapiCallAccept", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<ModelEventArgs<ITapiCallInfoModel>> TapiCallAccept
    {
      add { AddHandler(TapiCallAcceptKey, value); }
      remove { RemoveHandler(TapiCallAcceptKey, value); }
    }
    internal static event EventHandler<ModelEventArgs<ITapiCallInfoModel>> PreviewTapiCallAccept
    {
      add { AddPreviewHandler(TapiCallAcceptKey, value); }
      remove { RemovePreviewHandler(TapiCallAcceptKey, value); }
    }

    /// <summary>
    /// Bill printing carries the full IDeliveryModel. For example, OnPrintDeliveryBill(sender,
    /// delivery) raises PrintDeliveryBillKey with new
    /// ModelEventArgs&lt;IDeliveryModel&gt;(delivery).
    /// </summary>
    static public void OnPrintDeliveryBill(object sender, IDeliveryModel e) { RaiseEvent(PrintDeliveryBillKey, "PrintDeliveryBill", sender, new ModelEventArgs<IDeliveryModel>(e)); }
    static public void OnPrintDeliveryBill(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IDeliveryModel>(PrintDeliveryBillKey, "PrintDeliveryBill", sender, e); }
    /// <summary>
    /// Without a model, subscribers of PrintDeliveryBill get RoutedEventArgsEmpty through
    /// RaiseEvent rather than a ModelEventArgs wrapper.
    /// </summary>
    static public void OnPrintDeliveryBill(object sender) { RaiseEvent(PrintDeliveryBillKey, "PrintDeliveryBill", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<ModelEventArgs<IDeliveryModel>> PrintDeliveryBill
    {
      add { AddHandler(PrintDeliveryBillKey, value); }
      remove { RemoveHandler(PrintDeliveryBillKey, value); }
    }
    internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewPrintDeliveryBill
    {
      add { AddPreviewHandler(PrintDeliveryBillKey, value); }
      remove { RemovePreviewHandler(PrintDeliveryBillKey, value); }
    }

    /// <summary>
    /// Confirmation, unconfirmation, sending, delivered and not-delivered all share IDeliveryModel
    /// and the same three-overload shape. Only the key and name string differ, and those two must
    /// be changed together.
    /// </summary>
    static public void OnDeliveryConfirm(object sender, IDeliveryModel e) { RaiseEvent(DeliveryConfirmKey, "DeliveryConfirm", sender, new ModelEventArgs<IDeliveryModel>(e)); }
    static public void OnDeliveryConfirm(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IDeliveryModel>(DeliveryConfirmKey, "DeliveryConfirm", sender, e); }
    static public void OnDeliveryConfirm(object sender) { RaiseEvent(DeliveryConfirmKey, "DeliveryConfirm", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<ModelEventArgs<IDeliveryModel>> DeliveryConfirm
    {
      add { AddHandler(DeliveryConfirmKey, value); }
      remove { RemoveHandler(DeliveryConfirmKey, value); }
    }
    internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliveryConfirm
    {
      add { AddPreviewHandler(DeliveryConfirmKey, value); }
      remove { RemovePreviewHandler(DeliveryConfirmKey, value); }
    }

    /// <summary>
    /// Unconfirm has its own key, so confirm and unconfirm subscribers are registered separately
    /// even though both receive ModelEventArgs&lt;IDeliveryModel&gt;.
    /// </summary>
    static public void OnDeliveryUnconfirm(object sender, IDeliveryModel e) { RaiseEvent(DeliveryUnconfirmKey, "DeliveryUnconfirm", sender, new ModelEventArgs<IDeliveryModel>(e)); }
    static public void OnDeliveryUnconfirm(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IDeliveryModel>(DeliveryUnconfirmKey, "DeliveryUnconfirm", sender, e); }
    static public void OnDeliveryUnconfirm(object sender) { RaiseEvent(DeliveryUnconfirmKey, "DeliveryUnconfirm", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<ModelEventArgs<IDeliveryModel>> DeliveryUnconfirm
    {
      add { AddHandler(DeliveryUnconfirmKey, value); }
      remove { RemoveHandler(DeliveryUnconfirmKey, value); }
    }
    internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliveryUnconfirm
    {
      add { AddPreviewHandler(DeliveryUnconfirmKey, value); }
      remove { RemovePreviewHandler(DeliveryUnconfirmKey, value); }
    }

    /// <summary>
    /// Send raisers. The model overload wraps the delivery in ModelEventArgs&lt;IDeliveryModel&gt;
    /// before handing it to RaiseEvent under DeliverySendKey.
    /// </summary>
    static public void OnDeliverySend(object sender, IDeliveryModel e) { RaiseEvent(DeliverySendKey, "DeliverySend", sender, new ModelEventArgs<IDeliveryModel>(e)); }
    static public void OnDeliverySend(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IDeliveryModel>(DeliverySendKey, "DeliverySend", sender, e); }
    static public void OnDeliverySend(object sender) { RaiseEvent(DeliverySendKey, "DeliverySend", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<ModelEventArgs<IDeliveryModel>> DeliverySend
    {
      add { AddHandler(DeliverySendKey, value); }
      remove { RemoveHandler(DeliverySendKey, value); }
    }
    internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliverySend
    {
      add { AddPreviewHandler(DeliverySendKey, value); }
      remove { RemovePreviewHandler(DeliverySendKey, value); }
    }

    /// <summary>
    /// Delivered raisers under DeliveryDeliveredKey, the positive outcome paired with
    /// DeliveryNotDelivered below.
    /// </summary>
    static public void OnDeliveryDelivered(object sender, IDeliveryModel e) { RaiseEvent(DeliveryDeliveredKey, "DeliveryDelivered", sender, new ModelEventArgs<IDeliveryModel>(e)); }
    static public void OnDeliveryDelivered(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IDeliveryModel>(DeliveryDeliveredKey, "DeliveryDelivered", sender, e); }
    static public void OnDeliveryDelivered(object sender) { RaiseEvent(DeliveryDeliveredKey, "DeliveryDelivered", sender, RoutedEventArgsEmpty); }
    static public event EventHandler<ModelEventArgs<IDeliveryModel>> DeliveryDelivered
    {
      add { AddHandler(DeliveryDeliveredKey, value); }
      remove { RemoveHandler(DeliveryDeliveredKey, value); }
    }
    internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliveryDelivered
    {
      add { AddPreviewHandler(DeliveryDeliveredKey, value); }
      remove { RemovePreviewHandler(DeliveryDeliveredKey, value); }
    }

    /// <summary>
    /// Not-delivered raisers follow the same pattern with DeliveryNotDeliveredKey. The model
    /// overload allocates a new ModelEventArgs for each raise.
    /// </summary>
    static public void OnDeliveryNotDelivered(object sender, IDeliveryModel e) { RaiseEvent(DeliveryNotDeliveredKey, "DeliveryNotDelivered", sender, new ModelEventArgs<IDeliveryModel>(e)); }
    static public void OnDeliveryNotDelivered(object sender, RoutedEventArgs e) { RaiseRoutedEvent<IDeliveryModel>(DeliveryNotDeliveredKey, "DeliveryNotDelivered", sender, e); }
    static public void OnDeliveryNotDelivered(object sender) { RaiseEvent(DeliveryNotDeliveredKey, "DeliveryNotDelivered", sender, RoutedEventArgsEmpty); }
    /// <summary>
    /// Public subscription for the not-delivered outcome. Its handlers receive
    /// ModelEventArgs&lt;IDeliveryModel&gt;, and add and remove pass the delegate under
    /// DeliveryNotDeliveredKey.
    /// </summary>
    static public event EventHandler<ModelEventArgs<IDeliveryModel>> DeliveryNotDelivered
    {
      add { AddHandler(DeliveryNotDeliveredKey, value); }
      remove { RemoveHandler(DeliveryNotDeliveredKey, value); }
    }
  }
}
