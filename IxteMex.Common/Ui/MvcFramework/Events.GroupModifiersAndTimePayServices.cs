/*
 * Declares a set of application events on the static Events class, covering order-item packing,
 * group-modifier editing, discounts, payment-screen actions, printing, time-paid services and
 * product search. Every event is built the same way: a key identifies it, On… methods raise it
 * through the RaiseEvent or RaiseRoutedEvent helpers, a public event accessor attaches ordinary
 * handlers, and an internal Preview accessor attaches handlers with the preview helpers under that
 * same key. Events that carry a model use ModelEventArgs<T>. The discount, payment, printing,
 * guest and time-pay events pass System.Windows.RoutedEventArgs straight through. Adding an event
 * means adding a matching key and repeating this shape.
 */
namespace IxteMex.Common.Ui.MvcFramework {
    using Ui.MvcFramework.ModelInterfaces;
    using Ui.MvcFramework.ModelInterfaces.DynamicRegion;
    using Ui.MvcFramework.ModelInterfaces.Products.Menus;
    using System;
    using System.Windows;

    public static partial class Events {
        /// <summary>
        /// Bridges a WPF routed event into OrderItemPacked by handing the raw RoutedEventArgs to
        /// RaiseRoutedEvent. The type argument IOrderItemModel matches the T in the event's
        /// ModelEventArgs&lt;T&gt;, so keep the two in step if the payload type changes. Packing
        /// has no overload that takes the item model directly, unlike OrderItemUnPacked below.
        /// </summary>
        public static void OnOrderItemPacked(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IOrderItemModel>(OrderItemPackedKey, "OrderItemPacked", sender, e);
        }

        /// <summary>
        /// Raises the event with only a sender. RoutedEventArgsEmpty is passed in place of a
        /// ModelEventArgs, so no model is wrapped for this call.
        /// </summary>
        public static void OnOrderItemPacked(object sender) {
            RaiseEvent(OrderItemPackedKey, "OrderItemPacked", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription point. Add and remove both use OrderItemPackedKey, which is what
        /// lets a handler attached here be detached here again. Changing one key without the other
        /// would strand handlers.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemModel>> OrderItemPacked {
            add {
                AddHandler(OrderItemPackedKey, value);
            }
            remove {
                RemoveHandler(OrderItemPackedKey, value);
            }
        }

        /// <summary>
        /// Internal preview subscription for the same event. It shares OrderItemPackedKey with the
        /// public accessor but goes through AddPreviewHandler and RemovePreviewHandler. When these
        /// handlers run relative to public ones is decided by those helpers, not here.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemModel>> PreviewOrderItemPacked {
            add {
                AddPreviewHandler(OrderItemPackedKey, value);
            }
            remove {
                RemovePreviewHandler(OrderItemPackedKey, value);
            }
        }

        /// <summary>
        /// Wraps the unpacked item in a new ModelEventArgs&lt;IOrderItemModel&gt; on each call, so
        /// each raise gets its own args object. No null check is made here, so a null item goes
        /// straight into the wrapper.
        /// </summary>
        public static void OnOrderItemUnPacked(object sender, IOrderItemModel e) {
            RaiseEvent(OrderItemUnPackedKey, "OrderItemUnPacked", sender, new ModelEventArgs<IOrderItemModel>(e));
        }

        /// <summary>
        /// Routed overload for unpacking, on the same path as packing. The string name passed to
        /// every helper in this class equals the event's member name, so renaming an event means
        /// updating its literal as well.
        /// </summary>
        public static void OnOrderItemUnPacked(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IOrderItemModel>(OrderItemUnPackedKey, "OrderItemUnPacked", sender, e);
        }

        /// <summary>
        /// Sender-only overload. Like the other parameterless raisers, it passes
        /// RoutedEventArgsEmpty under OrderItemUnPackedKey.
        /// </summary>
        public static void OnOrderItemUnPacked(object sender) {
            RaiseEvent(OrderItemUnPackedKey, "OrderItemUnPacked", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The handler signature is ModelEventArgs&lt;IOrderItemModel&gt;, the same type the model
        /// overload builds.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemModel>> OrderItemUnPacked {
            add {
                AddHandler(OrderItemUnPackedKey, value);
            }
            remove {
                RemoveHandler(OrderItemUnPackedKey, value);
            }
        }

        /// <summary>
        /// Preview registration for unpacking, keyed by OrderItemUnPackedKey like the public
        /// accessor.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemModel>> PreviewOrderItemUnPacked {
            add {
                AddPreviewHandler(OrderItemUnPackedKey, value);
            }
            remove {
                RemovePreviewHandler(OrderItemUnPackedKey, value);
            }
        }

        /// <summary>
        /// Raises GroupModifierPartPlus for a single child modifier. The payload is
        /// IOrderItemChildModifierProxy, not the group proxy that PartClean and EditCancel carry.
        /// </summary>
        public static void OnGroupModifierPartPlus(object sender, IOrderItemChildModifierProxy e) {
            RaiseEvent(GroupModifierPartPlusKey, "GroupModifierPartPlus", sender, new ModelEventArgs<IOrderItemChildModifierProxy>(e));
        }

        /// <summary>
        /// Routed overload. The type argument IOrderItemChildModifierProxy must match the event's
        /// ModelEventArgs&lt;T&gt; below.
        /// </summary>
        public static void OnGroupModifierPartPlus(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IOrderItemChildModifierProxy>(GroupModifierPartPlusKey, "GroupModifierPartPlus", sender, e);
        }

        /// <summary>
        /// Raises GroupModifierPartPlus with RoutedEventArgsEmpty and no child proxy.
        /// </summary>
        public static void OnGroupModifierPartPlus(object sender) {
            RaiseEvent(GroupModifierPartPlusKey, "GroupModifierPartPlus", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive ModelEventArgs&lt;IOrderItemChildModifierProxy&gt;, matching what the
        /// model overload above constructs.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> GroupModifierPartPlus {
            add {
                AddHandler(GroupModifierPartPlusKey, value);
            }
            remove {
                RemoveHandler(GroupModifierPartPlusKey, value);
            }
        }

        /// <summary>
        /// Internal preview counterpart, registered under GroupModifierPartPlusKey through the
        /// preview helpers.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> PreviewGroupModifierPartPlus {
            add {
                AddPreviewHandler(GroupModifierPartPlusKey, value);
            }
            remove {
                RemovePreviewHandler(GroupModifierPartPlusKey, value);
            }
        }

        /// <summary>
        /// Mirrors PartPlus with the same child-proxy payload and the same three overloads,
        /// differing only in key and name. One handler method with this signature can therefore
        /// serve both events.
        /// </summary>
        public static void OnGroupModifierPartMinus(object sender, IOrderItemChildModifierProxy e) {
            RaiseEvent(GroupModifierPartMinusKey, "GroupModifierPartMinus", sender, new ModelEventArgs<IOrderItemChildModifierProxy>(e));
        }

        /// <summary>
        /// Routed entry for PartMinus. It uses GroupModifierPartMinusKey, so it never reaches
        /// PartPlus subscribers.
        /// </summary>
        public static void OnGroupModifierPartMinus(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IOrderItemChildModifierProxy>(GroupModifierPartMinusKey, "GroupModifierPartMinus", sender, e);
        }

        /// <summary>
        /// Sender-only raise for PartMinus, with RoutedEventArgsEmpty as the args.
        /// </summary>
        public static void OnGroupModifierPartMinus(object sender) {
            RaiseEvent(GroupModifierPartMinusKey, "GroupModifierPartMinus", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public PartMinus subscription. Add and remove share one key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> GroupModifierPartMinus {
            add {
                AddHandler(GroupModifierPartMinusKey, value);
            }
            remove {
                RemoveHandler(GroupModifierPartMinusKey, value);
            }
        }

        /// <summary>
        /// Preview registration for PartMinus.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> PreviewGroupModifierPartMinus {
            add {
                AddPreviewHandler(GroupModifierPartMinusKey, value);
            }
            remove {
                RemovePreviewHandler(GroupModifierPartMinusKey, value);
            }
        }

        /// <summary>
        /// Clean acts on the whole group. The payload switches to IOrderItemGroupModifierProxy, so
        /// handlers of this event expect a different args type than PartPlus and PartMinus.
        /// </summary>
        public static void OnGroupModifierPartClean(object sender, IOrderItemGroupModifierProxy e) {
            RaiseEvent(GroupModifierPartCleanKey, "GroupModifierPartClean", sender, new ModelEventArgs<IOrderItemGroupModifierProxy>(e));
        }

        /// <summary>
        /// The type argument IOrderItemGroupModifierProxy keeps this routed path aligned with the
        /// group-proxy handler type below.
        /// </summary>
        public static void OnGroupModifierPartClean(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IOrderItemGroupModifierProxy>(GroupModifierPartCleanKey, "GroupModifierPartClean", sender, e);
        }

        /// <summary>
        /// Raises PartClean without a group proxy.
        /// </summary>
        public static void OnGroupModifierPartClean(object sender) {
            RaiseEvent(GroupModifierPartCleanKey, "GroupModifierPartClean", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers get ModelEventArgs&lt;IOrderItemGroupModifierProxy&gt;.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemGroupModifierProxy>> GroupModifierPartClean {
            add {
                AddHandler(GroupModifierPartCleanKey, value);
            }
            remove {
                RemoveHandler(GroupModifierPartCleanKey, value);
            }
        }

        /// <summary>
        /// Preview registration for PartClean, sharing GroupModifierPartCleanKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemGroupModifierProxy>> PreviewGroupModifierPartClean {
            add {
                AddPreviewHandler(GroupModifierPartCleanKey, value);
            }
            remove {
                RemovePreviewHandler(GroupModifierPartCleanKey, value);
            }
        }

        /// <summary>
        /// Edit cancel also carries the group proxy rather than a child. It is raised under its own
        /// key, separate from PartClean.
        /// </summary>
        public static void OnGroupModifierEditCancel(object sender, IOrderItemGroupModifierProxy e) {
            RaiseEvent(GroupModifierEditCancelKey, "GroupModifierEditCancel", sender, new ModelEventArgs<IOrderItemGroupModifierProxy>(e));
        }

        /// <summary>
        /// Routed overload for EditCancel, typed to the group proxy.
        /// </summary>
        public static void OnGroupModifierEditCancel(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IOrderItemGroupModifierProxy>(GroupModifierEditCancelKey, "GroupModifierEditCancel", sender, e);
        }

        /// <summary>
        /// Sender-only EditCancel raise.
        /// </summary>
        public static void OnGroupModifierEditCancel(object sender) {
            RaiseEvent(GroupModifierEditCancelKey, "GroupModifierEditCancel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public EditCancel subscription, keyed by GroupModifierEditCancelKey for both add and
        /// remove.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemGroupModifierProxy>> GroupModifierEditCancel {
            add {
                AddHandler(GroupModifierEditCancelKey, value);
            }
            remove {
                RemoveHandler(GroupModifierEditCancelKey, value);
            }
        }

        /// <summary>
        /// Preview registration for EditCancel.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemGroupModifierProxy>> PreviewGroupModifierEditCancel {
            add {
                AddPreviewHandler(GroupModifierEditCancelKey, value);
            }
            remove {
                RemovePreviewHandler(GroupModifierEditCancelKey, value);
            }
        }

        /// <summary>
        /// A mouse hold on a child modifier is raised with the child proxy. Touch holds use a
        /// separate key, so a subscriber that wants both inputs must attach to both events.
        /// </summary>
        public static void OnGroupModifierMouseHold(object sender, IOrderItemChildModifierProxy e) {
            RaiseEvent(GroupModifierMouseHoldKey, "GroupModifierMouseHold", sender, new ModelEventArgs<IOrderItemChildModifierProxy>(e));
        }

        /// <summary>
        /// Routed overload for the mouse hold, typed to the child proxy.
        /// </summary>
        public static void OnGroupModifierMouseHold(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IOrderItemChildModifierProxy>(GroupModifierMouseHoldKey, "GroupModifierMouseHold", sender, e);
        }

        /// <summary>
        /// Sender-only mouse-hold raise.
        /// </summary>
        public static void OnGroupModifierMouseHold(object sender) {
            RaiseEvent(GroupModifierMouseHoldKey, "GroupModifierMouseHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public MouseHold subscription.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> GroupModifierMouseHold {
            add {
                AddHandler(GroupModifierMouseHoldKey, value);
            }
            remove {
                RemoveHandler(GroupModifierMouseHoldKey, value);
            }
        }

        /// <summary>
        /// Preview registration for MouseHold.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> PreviewGroupModifierMouseHold {
            add {
                AddPreviewHandler(GroupModifierMouseHoldKey, value);
            }
            remove {
                RemovePreviewHandler(GroupModifierMouseHoldKey, value);
            }
        }

        /// <summary>
        /// The touch counterpart of MouseHold. It has the same payload type and shape under
        /// GroupModifierTouchHoldKey.
        /// </summary>
        public static void OnGroupModifierTouchHold(object sender, IOrderItemChildModifierProxy e) {
            RaiseEvent(GroupModifierTouchHoldKey, "GroupModifierTouchHold", sender, new ModelEventArgs<IOrderItemChildModifierProxy>(e));
        }

        /// <summary>
        /// Routed overload for TouchHold.
        /// </summary>
        public static void OnGroupModifierTouchHold(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IOrderItemChildModifierProxy>(GroupModifierTouchHoldKey, "GroupModifierTouchHold", sender, e);
        }

        /// <summary>
        /// Sender-only TouchHold raise.
        /// </summary>
        public static void OnGroupModifierTouchHold(object sender) {
            RaiseEvent(GroupModifierTouchHoldKey, "GroupModifierTouchHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public TouchHold subscription.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> GroupModifierTouchHold {
            add {
                AddHandler(GroupModifierTouchHoldKey, value);
            }
            remove {
                RemoveHandler(GroupModifierTouchHoldKey, value);
            }
        }

        /// <summary>
        /// Preview registration for TouchHold.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> PreviewGroupModifierTouchHold {
            add {
                AddPreviewHandler(GroupModifierTouchHoldKey, value);
            }
            remove {
                RemovePreviewHandler(GroupModifierTouchHoldKey, value);
            }
        }

        /// <summary>
        /// The discount event carries no model. The RoutedEventArgs is already the handler's args
        /// type, so it goes straight to RaiseEvent instead of RaiseRoutedEvent, and there is no
        /// model overload.
        /// </summary>
        public static void OnSetOrderDiscount(object sender, System.Windows.RoutedEventArgs e) {
            RaiseEvent(SetOrderDiscountKey, "SetOrderDiscount", sender, e);
        }

        /// <summary>
        /// Sender-only discount raise. RoutedEventArgsEmpty suits the RoutedEventArgs handler type
        /// directly.
        /// </summary>
        public static void OnSetOrderDiscount(object sender) {
            RaiseEvent(SetOrderDiscountKey, "SetOrderDiscount", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers here are EventHandler&lt;RoutedEventArgs&gt;. Any data they need must come from
        /// the args or the sender, not from a model wrapper.
        /// </summary>
        public static event EventHandler<System.Windows.RoutedEventArgs> SetOrderDiscount {
            add {
                AddHandler(SetOrderDiscountKey, value);
            }
            remove {
                RemoveHandler(SetOrderDiscountKey, value);
            }
        }

        /// <summary>
        /// Preview registration for SetOrderDiscount, under the same key.
        /// </summary>
        internal static event EventHandler<System.Windows.RoutedEventArgs> PreviewSetOrderDiscount {
            add {
                AddPreviewHandler(SetOrderDiscountKey, value);
            }
            remove {
                RemovePreviewHandler(SetOrderDiscountKey, value);
            }
        }

        /// <summary>
        /// Asks the payment page to refresh its displayed sums. It follows the same
        /// RoutedEventArgs-only pattern as SetOrderDiscount.
        /// </summary>
        public static void OnPaymentPageUpdateSumsOnView(object sender, System.Windows.RoutedEventArgs e) {
            RaiseEvent(PaymentPageUpdateSumsOnViewKey, "PaymentPageUpdateSumsOnView", sender, e);
        }

        /// <summary>
        /// Sender-only raise for the sums refresh.
        /// </summary>
        public static void OnPaymentPageUpdateSumsOnView(object sender) {
            RaiseEvent(PaymentPageUpdateSumsOnViewKey, "PaymentPageUpdateSumsOnView", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for the sums refresh.
        /// </summary>
        public static event EventHandler<System.Windows.RoutedEventArgs> PaymentPageUpdateSumsOnView {
            add {
                AddHandler(PaymentPageUpdateSumsOnViewKey, value);
            }
            remove {
                RemoveHandler(PaymentPageUpdateSumsOnViewKey, value);
            }
        }

        /// <summary>
        /// Preview registration for the sums refresh.
        /// </summary>
        internal static event EventHandler<System.Windows.RoutedEventArgs> PreviewPaymentPageUpdateSumsOnView {
            add {
                AddPreviewHandler(PaymentPageUpdateSumsOnViewKey, value);
            }
            remove {
                RemovePreviewHandler(PaymentPageUpdateSumsOnViewKey, value);
            }
        }

        /// <summary>
        /// The print click is forwarded with its original RoutedEventArgs, so handlers can see the
        /// args of the originating click.
        /// </summary>
        public static void OnPrintCashMemoClick(object sender, System.Windows.RoutedEventArgs e) {
            RaiseEvent(PrintCashMemoClickKey, "PrintCashMemoClick", sender, e);
        }

        /// <summary>
        /// Print raise with RoutedEventArgsEmpty when there is no source event.
        /// </summary>
        public static void OnPrintCashMemoClick(object sender) {
            RaiseEvent(PrintCashMemoClickKey, "PrintCashMemoClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public PrintCashMemoClick subscription.
        /// </summary>
        public static event EventHandler<System.Windows.RoutedEventArgs> PrintCashMemoClick {
            add {
                AddHandler(PrintCashMemoClickKey, value);
            }
            remove {
                RemoveHandler(PrintCashMemoClickKey, value);
            }
        }

        /// <summary>
        /// Preview registration for PrintCashMemoClick.
        /// </summary>
        internal static event EventHandler<System.Windows.RoutedEventArgs> PreviewPrintCashMemoClick {
            add {
                AddPreviewHandler(PrintCashMemoClickKey, value);
            }
            remove {
                RemovePreviewHandler(PrintCashMemoClickKey, value);
            }
        }

        /// <summary>
        /// Forwards an edit click for organization details, with RoutedEventArgs as the only
        /// payload.
        /// </summary>
        public static void OnOrganizationDetailsEditClick(object sender, System.Windows.RoutedEventArgs e) {
            RaiseEvent(OrganizationDetailsEditClickKey, "OrganizationDetailsEditClick", sender, e);
        }

        /// <summary>
        /// Sender-only raise for the organization-details edit.
        /// </summary>
        public static void OnOrganizationDetailsEditClick(object sender) {
            RaiseEvent(OrganizationDetailsEditClickKey, "OrganizationDetailsEditClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for the organization-details edit.
        /// </summary>
        public static event EventHandler<System.Windows.RoutedEventArgs> OrganizationDetailsEditClick {
            add {
                AddHandler(OrganizationDetailsEditClickKey, value);
            }
            remove {
                RemoveHandler(OrganizationDetailsEditClickKey, value);
            }
        }

        /// <summary>
        /// Preview registration for the organization-details edit.
        /// </summary>
        internal static event EventHandler<System.Windows.RoutedEventArgs> PreviewOrganizationDetailsEditClick {
            add {
                AddPreviewHandler(OrganizationDetailsEditClickKey, value);
            }
            remove {
                RemovePreviewHandler(OrganizationDetailsEditClickKey, value);
            }
        }

        /// <summary>
        /// The add-guest click on the payment screen. It is paired with the remove-guest event
        /// below, and each has its own key.
        /// </summary>
        public static void OnPaymentScreenAddGuestClick(object sender, System.Windows.RoutedEventArgs e) {
            RaiseEvent(PaymentScreenAddGuestClickKey, "PaymentScreenAddGuestClick", sender, e);
        }

        /// <summary>
        /// Sender-only add-guest raise.
        /// </summary>
        public static void OnPaymentScreenAddGuestClick(object sender) {
            RaiseEvent(PaymentScreenAddGuestClickKey, "PaymentScreenAddGuestClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public add-guest subscription.
        /// </summary>
        public static event EventHandler<System.Windows.RoutedEventArgs> PaymentScreenAddGuestClick {
            add {
                AddHandler(PaymentScreenAddGuestClickKey, value);
            }
            remove {
                RemoveHandler(PaymentScreenAddGuestClickKey, value);
            }
        }

        /// <summary>
        /// Preview registration for add-guest.
        /// </summary>
        internal static event EventHandler<System.Windows.RoutedEventArgs> PreviewPaymentScreenAddGuestClick {
            add {
                AddPreviewHandler(PaymentScreenAddGuestClickKey, value);
            }
            remove {
                RemovePreviewHandler(PaymentScreenAddGuestClickKey, value);
            }
        }

        /// <summary>
        /// The remove-guest click, raised under PaymentScreenRemoveGuestClickKey and kept apart
        /// from add-guest subscribers.
        /// </summary>
        public static void OnPaymentScreenRemoveGuestClick(object sender, System.Windows.RoutedEventArgs e) {
            RaiseEvent(PaymentScreenRemoveGuestClickKey, "PaymentScreenRemoveGuestClick", sender, e);
        }

        /// <summary>
        /// Sender-only remove-guest raise.
        /// </summary>
        public static void OnPaymentScreenRemoveGuestClick(object sender) {
            RaiseEvent(PaymentScreenRemoveGuestClickKey, "PaymentScreenRemoveGuestClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public remove-guest subscription.
        /// </summary>
        public static event EventHandler<System.Windows.RoutedEventArgs> PaymentScreenRemoveGuestClick {
            add {
                AddHandler(PaymentScreenRemoveGuestClickKey, value);
            }
            remove {
                RemoveHandler(PaymentScreenRemoveGuestClickKey, value);
            }
        }

        /// <summary>
        /// Preview registration for remove-guest.
        /// </summary>
        internal static event EventHandler<System.Windows.RoutedEventArgs> PreviewPaymentScreenRemoveGuestClick {
            add {
                AddPreviewHandler(PaymentScreenRemoveGuestClickKey, value);
            }
            remove {
                RemovePreviewHandler(PaymentScreenRemoveGuestClickKey, value);
            }
        }

        /// <summary>
        /// Starts a time-paid service. Start, stop and limit change are three separate events with
        /// no shared payload type beyond RoutedEventArgs.
        /// </summary>
        public static void OnStartTimePayService(object sender, System.Windows.RoutedEventArgs e) {
            RaiseEvent(StartTimePayServiceKey, "StartTimePayService", sender, e);
        }

        /// <summary>
        /// Sender-only start raise.
        /// </summary>
        public static void OnStartTimePayService(object sender) {
            RaiseEvent(StartTimePayServiceKey, "StartTimePayService", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public StartTimePayService subscription.
        /// </summary>
        public static event EventHandler<System.Windows.RoutedEventArgs> StartTimePayService {
            add {
                AddHandler(StartTimePayServiceKey, value);
            }
            remove {
                RemoveHandler(StartTimePayServiceKey, value);
            }
        }

        /// <summary>
        /// Preview registration for the start event.
        /// </summary>
        internal static event EventHandler<System.Windows.RoutedEventArgs> PreviewStartTimePayService {
            add {
                AddPreviewHandler(StartTimePayServiceKey, value);
            }
            remove {
                RemovePreviewHandler(StartTimePayServiceKey, value);
            }
        }

        /// <summary>
        /// Stop is raised under StopTimePayServiceKey, so start subscribers are not notified of it.
        /// </summary>
        public static void OnStopTimePayService(object sender, System.Windows.RoutedEventArgs e) {
            RaiseEvent(StopTimePayServiceKey, "StopTimePayService", sender, e);
        }

        /// <summary>
        /// Sender-only stop raise.
        /// </summary>
        public static void OnStopTimePayService(object sender) {
            RaiseEvent(StopTimePayServiceKey, "StopTimePayService", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public StopTimePayService subscription.
        /// </summary>
        public static event EventHandler<System.Windows.RoutedEventArgs> StopTimePayService {
            add {
                AddHandler(StopTimePayServiceKey, value);
            }
            remove {
                RemoveHandler(StopTimePayServiceKey, value);
            }
        }

        /// <summary>
        /// Preview registration for the stop event.
        /// </summary>
        internal static event EventHandler<System.Windows.RoutedEventArgs> PreviewStopTimePayService {
            add {
                AddPreviewHandler(StopTimePayServiceKey, value);
            }
            remove {
                RemovePreviewHandler(StopTimePayServiceKey, value);
            }
        }

        /// <summary>
        /// Signals a change to the time limit. The new limit is not carried in the args, so
        /// handlers must read it from elsewhere, such as the sender.
        /// </summary>
        public static void OnTimePayServiceTimeLimitChange(object sender, System.Windows.RoutedEventArgs e) {
            RaiseEvent(TimePayServiceTimeLimitChangeKey, "TimePayServiceTimeLimitChange", sender, e);
        }

        /// <summary>
        /// Sender-only raise for the limit change.
        /// </summary>
        public static void OnTimePayServiceTimeLimitChange(object sender) {
            RaiseEvent(TimePayServiceTimeLimitChangeKey, "TimePayServiceTimeLimitChange", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for the limit change.
        /// </summary>
        public static event EventHandler<System.Windows.RoutedEventArgs> TimePayServiceTimeLimitChange {
            add {
                AddHandler(TimePayServiceTimeLimitChangeKey, value);
            }
            remove {
                RemoveHandler(TimePayServiceTimeLimitChangeKey, value);
            }
        }

        /// <summary>
        /// Preview registration for the limit change.
        /// </summary>
        internal static event EventHandler<System.Windows.RoutedEventArgs> PreviewTimePayServiceTimeLimitChange {
            add {
                AddPreviewHandler(TimePayServiceTimeLimitChangeKey, value);
            }
            remove {
                RemovePreviewHandler(TimePayServiceTimeLimitChangeKey, value);
            }
        }

        /// <summary>
        /// Product search returns to the model pattern. The dynamic-region model is wrapped in a
        /// new ModelEventArgs&lt;IDynamicRegionModel&gt;.
        /// </summary>
        public static void OnFindProduct(object sender, IDynamicRegionModel e) {
            RaiseEvent(FindProductKey, "FindProduct", sender, new ModelEventArgs<IDynamicRegionModel>(e));
        }

        /// <summary>
        /// Routed overload for search, typed to IDynamicRegionModel to match the handler type
        /// below.
        /// </summary>
        public static void OnFindProduct(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IDynamicRegionModel>(FindProductKey, "FindProduct", sender, e);
        }

        /// <summary>
        /// Sender-only search raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnFindProduct(object sender) {
            RaiseEvent(FindProductKey, "FindProduct", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public FindProduct subscription.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDynamicRegionModel>> FindProduct {
            add {
                AddHandler(FindProductKey, value);
            }
            remove {
                RemoveHandler(FindProductKey, value);
            }
        }

        /// <summary>
        /// Preview registration for FindProduct.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDynamicRegionModel>> PreviewFindProduct {
            add {
                AddPreviewHandler(FindProductKey, value);
            }
            remove {
                RemovePreviewHandler(FindProductKey, value);
            }
        }

        /// <summary>
        /// The popup variant carries the same IDynamicRegionModel payload as FindProduct but uses
        /// FindProductPopupKey. Handlers of one never receive the other.
        /// </summary>
        public static void OnFindProductPopup(object sender, IDynamicRegionModel e) {
            RaiseEvent(FindProductPopupKey, "FindProductPopup", sender, new ModelEventArgs<IDynamicRegionModel>(e));
        }

        /// <summary>
        /// Routed overload for the popup search.
        /// </summary>
        public static void OnFindProductPopup(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IDynamicRegionModel>(FindProductPopupKey, "FindProductPopup", sender, e);
        }

        /// <summary>
        /// Sender-only popup-search raise.
        /// </summary>
        public static void OnFindProductPopup(object sender) {
            RaiseEvent(FindProductPopupKey, "FindProductPopup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public FindProductPopup subscription.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDynamicRegionModel>> FindProductPopup {
            add {
                AddHandler(FindProductPopupKey, value);
            }
            remove {
                RemoveHandler(FindProductPopupKey, value);
            }
        }

        /// <summary>
        /// Preview registration for FindProductPopup.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDynamicRegionModel>> PreviewFindProductPopup {
            add {
                AddPreviewHandler(FindProductPopupKey, value);
            }
            remove {
                RemovePreviewHandler(FindProductPopupKey, value);
            }
        }

        /// <summary>
        /// Fast search carries a menu model, IMenuModel, rather than the dynamic-region model used
        /// by the other two searches.
        /// </summary>
        public static void OnFastFindProduct(object sender, IMenuModel e) {
            RaiseEvent(FastFindProductKey, "FastFindProduct", sender, new ModelEventArgs<IMenuModel>(e));
        }

        /// <summary>
        /// Routed overload for fast search. The IMenuModel type argument must stay aligned with the
        /// model overload above.
        /// </summary>
        public static void OnFastFindProduct(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IMenuModel>(FastFindProductKey, "FastFindProduct", sender, e);
        }

        /// <summary>
        /// Sender-only fast-search raise, passing RoutedEventArgsEmpty under FastFindProductKey.
        /// </summary>
        public static void OnFastFindProduct(object sender) {
            RaiseEvent(FastFindProductKey, "FastFindProduct", sender, RoutedEventArgsEmpty);
        }
    }
}
