/*
 * Gives each application action here (group modifier edits, order discount, payment page sums and
 * guests, cash memo printing, organization editing, time-paid services, product search and menu
 * navigation) a set of static raise methods and a pair of static events. One key field per action
 * is the only link between raising and subscribing. The On methods pass that key to RaiseEvent or
 * RaiseRoutedEvent. The event accessors pass the same key to AddHandler/RemoveHandler for the
 * public event and to AddPreviewHandler/RemovePreviewHandler for the internal Preview event. Every
 * raise also passes the event name as a string literal next to the key.
 */
using System;
using System.Windows;

using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus;

// ReSharper disable once CheckNamespace
namespace IxteMex.Common.MVCFramework
{
    /// <summary>
    /// Обертки вызова событий
    /// </summary>
    public static partial class Events
    {
                #region OnGroupModifierPartMinus(object sender, ModelEventArgs e)
        /// <summary>
        /// The minus action offers only this overload and the sender-only one, so no overload here
        /// accepts the child modifier proxy directly, unlike the other model-carrying actions in
        /// this part.
        /// </summary>
        public static void OnGroupModifierPartMinus(object sender, RoutedEventArgs e)
        {
            // The caller's RoutedEventArgs go to RaiseRoutedEvent unwrapped. The type argument
            // IOrderItemChildModifierProxy matches the payload type declared by the public
            // GroupModifierPartMinus event.
            RaiseRoutedEvent<IOrderItemChildModifierProxy>(GroupModifierPartMinusKey, "GroupModifierPartMinus", sender, e);
        }

        /// <summary>
        /// Use this when only the sender is known: it goes through RaiseEvent rather than
        /// RaiseRoutedEvent, and no modifier proxy travels with the raise.
        /// </summary>
        public static void OnGroupModifierPartMinus(object sender)
        {
            // The shared RoutedEventArgsEmpty value is passed as the arguments. The literal
            // "GroupModifierPartMinus" must stay equal to the event's name if the event is
            // renamed, since nothing ties the two together at compile time.
            RaiseEvent(GroupModifierPartMinusKey, "GroupModifierPartMinus", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Групповой модификатор: Минус</summary>
        public static event System.EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> GroupModifierPartMinus
        {
            add
            {
                // Subscriptions are filed under GroupModifierPartMinusKey. The explicit type
                // argument keeps AddHandler's generic parameter equal to the event's argument
                // type, ModelEventArgs<IOrderItemChildModifierProxy>.
                AddHandler<ModelEventArgs<IOrderItemChildModifierProxy>>(GroupModifierPartMinusKey, value);
            }
            remove
            {
                // RemoveHandler takes no type argument but must receive the same key as the add
                // accessor so that unsubscribing targets the event the handler was added to.
                RemoveHandler(GroupModifierPartMinusKey, value);
            }
        }

        /// <summary>Групповой модификатор: Минус</summary>
        internal static event System.EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> PreviewGroupModifierPartMinus
        {
            // The internal Preview event reuses GroupModifierPartMinusKey. It differs from the
            // public event only in going through AddPreviewHandler, and being internal it can be
            // subscribed only from this assembly.
            add
            {
                AddPreviewHandler<ModelEventArgs<IOrderItemChildModifierProxy>>(GroupModifierPartMinusKey, value);
            }
            remove
            {
                // Preview removal mirrors the preview add: same key, RemovePreviewHandler rather
                // than RemoveHandler.
                RemovePreviewHandler(GroupModifierPartMinusKey, value);
            }
        }
        #endregion

                #region OnGroupModifierPartClean(object sender, ModelEventArgs e)
        /// <summary>
        /// The clean action carries IOrderItemGroupModifierProxy, the group proxy type, whereas
        /// minus, mouse hold and touch hold carry IOrderItemChildModifierProxy.
        /// </summary>
        public static void OnGroupModifierPartClean(object sender, IOrderItemGroupModifierProxy e)
        {
            // A new ModelEventArgs is built on every call, so each raise gets its own argument
            // object. Example: OnGroupModifierPartClean(view, proxy) becomes
            // RaiseEvent(GroupModifierPartCleanKey, "GroupModifierPartClean", view, new
            // ModelEventArgs<IOrderItemGroupModifierProxy>(proxy)).
            RaiseEvent(GroupModifierPartCleanKey, "GroupModifierPartClean", sender, new ModelEventArgs<IOrderItemGroupModifierProxy>(e));
        }

        public static void OnGroupModifierPartClean(object sender, RoutedEventArgs e)
        {
            // For callers that already hold RoutedEventArgs. RaiseRoutedEvent is told the payload
            // type is IOrderItemGroupModifierProxy, matching the public GroupModifierPartClean
            // event.
            RaiseRoutedEvent<IOrderItemGroupModifierProxy>(GroupModifierPartCleanKey, "GroupModifierPartClean", sender, e);
        }

        public static void OnGroupModifierPartClean(object sender)
        {
            // Sender-only raise: RoutedEventArgsEmpty is passed, so no group proxy accompanies it.
            RaiseEvent(GroupModifierPartCleanKey, "GroupModifierPartClean", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Групповой модификатор: Очистить</summary>
        public static event System.EventHandler<ModelEventArgs<IOrderItemGroupModifierProxy>> GroupModifierPartClean
        {
            add
            {
                // Public clean subscribers are registered under GroupModifierPartCleanKey with
                // ModelEventArgs<IOrderItemGroupModifierProxy> as the generic argument.
                AddHandler<ModelEventArgs<IOrderItemGroupModifierProxy>>(GroupModifierPartCleanKey, value);
            }
            remove
            {
                // Unsubscribing uses the same key as the add accessor above.
                RemoveHandler(GroupModifierPartCleanKey, value);
            }
        }

        /// <summary>Групповой модификатор: Очистить</summary>
        internal static event System.EventHandler<ModelEventArgs<IOrderItemGroupModifierProxy>> PreviewGroupModifierPartClean
        {
            add
            {
                // Preview subscribers for the clean action share GroupModifierPartCleanKey with
                // the public event; only the registration method differs.
                AddPreviewHandler<ModelEventArgs<IOrderItemGroupModifierProxy>>(GroupModifierPartCleanKey, value);
            }
            remove
            {
                RemovePreviewHandler(GroupModifierPartCleanKey, value);
            }
        }
        #endregion

                #region OnGroupModifierEditCancel(object sender, ModelEventArgs e)
        public static void OnGroupModifierEditCancel(object sender, IOrderItemGroupModifierProxy e)
        {
            // Cancelling a group modifier edit carries the group proxy, wrapped in a fresh
            // ModelEventArgs exactly as the clean action does, but under
            // GroupModifierEditCancelKey and its own name literal.
            RaiseEvent(GroupModifierEditCancelKey, "GroupModifierEditCancel", sender, new ModelEventArgs<IOrderItemGroupModifierProxy>(e));
        }

        public static void OnGroupModifierEditCancel(object sender, RoutedEventArgs e)
        {
            // Passes the caller's RoutedEventArgs through with IOrderItemGroupModifierProxy as the
            // declared payload type for the edit-cancel event.
            RaiseRoutedEvent<IOrderItemGroupModifierProxy>(GroupModifierEditCancelKey, "GroupModifierEditCancel", sender, e);
        }

        public static void OnGroupModifierEditCancel(object sender)
        {
            // No proxy is available on this path; RoutedEventArgsEmpty is sent instead of a
            // ModelEventArgs.
            RaiseEvent(GroupModifierEditCancelKey, "GroupModifierEditCancel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Групповой модификатор: Отмена редактирования</summary>
        public static event System.EventHandler<ModelEventArgs<IOrderItemGroupModifierProxy>> GroupModifierEditCancel
        {
            add
            {
                // Edit-cancel subscriptions use GroupModifierEditCancelKey and the group proxy
                // argument type.
                AddHandler<ModelEventArgs<IOrderItemGroupModifierProxy>>(GroupModifierEditCancelKey, value);
            }
            remove
            {
                RemoveHandler(GroupModifierEditCancelKey, value);
            }
        }

        /// <summary>Групповой модификатор: Отмена редактирования</summary>
        internal static event System.EventHandler<ModelEventArgs<IOrderItemGroupModifierProxy>> PreviewGroupModifierEditCancel
        {
            add
            {
                // The Preview edit-cancel event registers through AddPreviewHandler under the same
                // key as the public one.
                AddPreviewHandler<ModelEventArgs<IOrderItemGroupModifierProxy>>(GroupModifierEditCancelKey, value);
            }
            remove
            {
                RemovePreviewHandler(GroupModifierEditCancelKey, value);
            }
        }
        #endregion

                #region OnGroupModifierMouseHold(object sender, ModelEventArgs e)
        /// <summary>
        /// The mouse-hold action carries the child modifier proxy, so GroupModifierMouseHold
        /// handlers are typed on IOrderItemChildModifierProxy rather than the group proxy.
        /// </summary>
        public static void OnGroupModifierMouseHold(object sender, IOrderItemChildModifierProxy e)
        {
            // Wraps the child proxy in a new ModelEventArgs<IOrderItemChildModifierProxy> and
            // raises under GroupModifierMouseHoldKey.
            RaiseEvent(GroupModifierMouseHoldKey, "GroupModifierMouseHold", sender, new ModelEventArgs<IOrderItemChildModifierProxy>(e));
        }

        public static void OnGroupModifierMouseHold(object sender, RoutedEventArgs e)
        {
            // The RaiseRoutedEvent type argument names the same child proxy type that the public
            // mouse-hold event declares.
            RaiseRoutedEvent<IOrderItemChildModifierProxy>(GroupModifierMouseHoldKey, "GroupModifierMouseHold", sender, e);
        }

        public static void OnGroupModifierMouseHold(object sender)
        {
            // Sender-only mouse hold: RoutedEventArgsEmpty goes out and no proxy is attached.
            RaiseEvent(GroupModifierMouseHoldKey, "GroupModifierMouseHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Групповой модификатор: Курсор задержался</summary>
        public static event System.EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> GroupModifierMouseHold
        {
            add
            {
                // Mouse-hold subscribers register under GroupModifierMouseHoldKey with the child
                // proxy argument type.
                AddHandler<ModelEventArgs<IOrderItemChildModifierProxy>>(GroupModifierMouseHoldKey, value);
            }
            remove
            {
                RemoveHandler(GroupModifierMouseHoldKey, value);
            }
        }

        /// <summary>Групповой модификатор: Курсор задержался</summary>
        internal static event System.EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> PreviewGroupModifierMouseHold
        {
            add
            {
                // Preview mouse-hold handlers go through AddPreviewHandler with the same key.
                AddPreviewHandler<ModelEventArgs<IOrderItemChildModifierProxy>>(GroupModifierMouseHoldKey, value);
            }
            remove
            {
                RemovePreviewHandler(GroupModifierMouseHoldKey, value);
            }
        }
        #endregion

                #region OnGroupModifierTouchHold(object sender, ModelEventArgs e)
        /// <summary>
        /// Touch hold mirrors mouse hold, with the same child proxy payload and the same three
        /// raise shapes, but has its own key field, GroupModifierTouchHoldKey, and its own name
        /// literal.
        /// </summary>
        public static void OnGroupModifierTouchHold(object sender, IOrderItemChildModifierProxy e)
        {
            // Wraps the child proxy in a new ModelEventArgs before raising, as the mouse-hold
            // overload does.
            RaiseEvent(GroupModifierTouchHoldKey, "GroupModifierTouchHold", sender, new ModelEventArgs<IOrderItemChildModifierProxy>(e));
        }

        public static void OnGroupModifierTouchHold(object sender, RoutedEventArgs e)
        {
            // Forwards ready RoutedEventArgs with the child proxy type as the declared payload.
            RaiseRoutedEvent<IOrderItemChildModifierProxy>(GroupModifierTouchHoldKey, "GroupModifierTouchHold", sender, e);
        }

        public static void OnGroupModifierTouchHold(object sender)
        {
            // Without a proxy, RoutedEventArgsEmpty is passed.
            RaiseEvent(GroupModifierTouchHoldKey, "GroupModifierTouchHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Групповой модификатор: Действие на модификаторе</summary>
        public static event System.EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> GroupModifierTouchHold
        {
            add
            {
                // Touch-hold subscriptions use GroupModifierTouchHoldKey and
                // ModelEventArgs<IOrderItemChildModifierProxy>.
                AddHandler<ModelEventArgs<IOrderItemChildModifierProxy>>(GroupModifierTouchHoldKey, value);
            }
            remove
            {
                RemoveHandler(GroupModifierTouchHoldKey, value);
            }
        }

        /// <summary>Групповой модификатор: Действие на модификаторе</summary>
        internal static event System.EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> PreviewGroupModifierTouchHold
        {
            add
            {
                // Preview touch-hold handlers share that key through AddPreviewHandler.
                AddPreviewHandler<ModelEventArgs<IOrderItemChildModifierProxy>>(GroupModifierTouchHoldKey, value);
            }
            remove
            {
                RemovePreviewHandler(GroupModifierTouchHoldKey, value);
            }
        }
        #endregion

                #region OnSetOrderDiscount(object sender, RoutedEventArgs e)

        /// <summary>Вызывает событие SetOrderDiscount.</summary>
        public static void OnSetOrderDiscount(object sender, RoutedEventArgs e)
        {
            // Order discount carries no model object, so the caller's RoutedEventArgs go straight
            // to RaiseEvent. There is no RaiseRoutedEvent call and no payload type argument, and
            // each plain action below follows this two-overload shape.
            RaiseEvent(SetOrderDiscountKey, "SetOrderDiscount", sender, e);
        }

        /// <summary>Вызывает событие SetOrderDiscount.</summary>
        public static void OnSetOrderDiscount(object sender)
        {
            // With only a sender, RoutedEventArgsEmpty is raised under SetOrderDiscountKey.
            RaiseEvent(SetOrderDiscountKey, "SetOrderDiscount", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Установка скидки на заказ.</summary>
        public static event System.EventHandler<RoutedEventArgs> SetOrderDiscount
        {
            add
            {
                // AddHandler's type argument is plain RoutedEventArgs here, matching the
                // EventHandler<RoutedEventArgs> signature of SetOrderDiscount.
                AddHandler<RoutedEventArgs>(SetOrderDiscountKey, value);
            }
            remove
            {
                RemoveHandler(SetOrderDiscountKey, value);
            }
        }

                /// <summary>
        /// Возникает, когда требуется показать окно выбора скидки для заказа.
        /// </summary>
        internal static event System.EventHandler<RoutedEventArgs> PreviewSetOrderDiscount
        {
            add
            {
                // Preview discount handlers register under the same SetOrderDiscountKey.
                AddPreviewHandler<RoutedEventArgs>(SetOrderDiscountKey, value);
            }
            remove
            {
                RemovePreviewHandler(SetOrderDiscountKey, value);
            }
        }
        #endregion

                #region OnPaymentPageUpdateSumsOnView(object sender, RoutedEventArgs e)

        /// <summary>Вызывает событие PaymentPageUpdateSumsOnView.</summary>
        public static void OnPaymentPageUpdateSumsOnView(object sender, RoutedEventArgs e)
        {
            // Payment page sums use the plain shape: e is forwarded unchanged under
            // PaymentPageUpdateSumsOnViewKey, and the literal must stay equal to the event name.
            RaiseEvent(PaymentPageUpdateSumsOnViewKey, "PaymentPageUpdateSumsOnView", sender, e);
        }

        /// <summary>Вызывает событие PaymentPageUpdateSumsOnView.</summary>
        public static void OnPaymentPageUpdateSumsOnView(object sender)
        {
            // Sender-only variant sends RoutedEventArgsEmpty.
            RaiseEvent(PaymentPageUpdateSumsOnViewKey, "PaymentPageUpdateSumsOnView", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Обновление сумм на экране оплаты заказа.</summary>
        public static event System.EventHandler<RoutedEventArgs> PaymentPageUpdateSumsOnView
        {
            add
            {
                // Public sum-update subscribers register with RoutedEventArgs as the argument
                // type.
                AddHandler<RoutedEventArgs>(PaymentPageUpdateSumsOnViewKey, value);
            }
            remove
            {
                RemoveHandler(PaymentPageUpdateSumsOnViewKey, value);
            }
        }

                /// <summary>
        /// Возникает, когда необходимо обновить суммы к оплате на экранах печати и оплаты.
        /// </summary>
        internal static event System.EventHandler<RoutedEventArgs> PreviewPaymentPageUpdateSumsOnView
        {
            add
            {
                // Preview sum-update subscribers share PaymentPageUpdateSumsOnViewKey.
                AddPreviewHandler<RoutedEventArgs>(PaymentPageUpdateSumsOnViewKey, value);
            }
            remove
            {
                RemovePreviewHandler(PaymentPageUpdateSumsOnViewKey, value);
            }
        }
        #endregion

                #region OnPrintCashMemoClick(object sender, RoutedEventArgs e)

        /// <summary>Вызывает событие PrintCashMemoClick.</summary>
        public static void OnPrintCashMemoClick(object sender, RoutedEventArgs e)
        {
            // The cash memo print click forwards the caller's arguments untouched under
            // PrintCashMemoClickKey.
            RaiseEvent(PrintCashMemoClickKey, "PrintCashMemoClick", sender, e);
        }

        /// <summary>Вызывает событие PrintCashMemoClick.</summary>
        public static void OnPrintCashMemoClick(object sender)
        {
            // Sender-only print click passes RoutedEventArgsEmpty.
            RaiseEvent(PrintCashMemoClickKey, "PrintCashMemoClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Нажатие кнопки печати чека.</summary>
        public static event System.EventHandler<RoutedEventArgs> PrintCashMemoClick
        {
            add
            {
                // Public print-click handlers are keyed by PrintCashMemoClickKey.
                AddHandler<RoutedEventArgs>(PrintCashMemoClickKey, value);
            }
            remove
            {
                RemoveHandler(PrintCashMemoClickKey, value);
            }
        }

        /// <summary>
        /// Возникает, когда необходимо напечатать чек заказа.
        /// </summary>
        internal static event System.EventHandler<RoutedEventArgs> PreviewPrintCashMemoClick
        {
            add
            {
                // Preview print-click handlers use the same key through AddPreviewHandler.
                AddPreviewHandler<RoutedEventArgs>(PrintCashMemoClickKey, value);
            }
            remove
            {
                RemovePreviewHandler(PrintCashMemoClickKey, value);
            }
        }
        #endregion

                #region OnOrganizationDetailsEditClick(object sender, RoutedEventArgs e)
        /// <summary>Вызывает событие OrganizationDetailsEditClick.</summary>
        public static void OnOrganizationDetailsEditClick(object sender, RoutedEventArgs e)
        {
            // Organization edit click is a plain action: RaiseEvent receives e as given under
            // OrganizationDetailsEditClickKey.
            RaiseEvent(OrganizationDetailsEditClickKey, "OrganizationDetailsEditClick", sender, e);
        }

        /// <summary>Вызывает событие OrganizationDetailsEditClick.</summary>
        public static void OnOrganizationDetailsEditClick(object sender)
        {
            // RoutedEventArgsEmpty is used when the caller has no arguments of its own.
            RaiseEvent(OrganizationDetailsEditClickKey, "OrganizationDetailsEditClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Кликанули по Редактированию организации в списке</summary>
        public static event System.EventHandler<RoutedEventArgs> OrganizationDetailsEditClick
        {
            add
            {
                // Public organization-edit subscribers register under
                // OrganizationDetailsEditClickKey.
                AddHandler<RoutedEventArgs>(OrganizationDetailsEditClickKey, value);
            }
            remove
            {
                RemoveHandler(OrganizationDetailsEditClickKey, value);
            }
        }

        /// <summary>Кликанули по Редактированию организации в списке</summary>
        internal static event System.EventHandler<RoutedEventArgs> PreviewOrganizationDetailsEditClick
        {
            add
            {
                // The Preview counterpart shares the key and differs only in using
                // AddPreviewHandler.
                AddPreviewHandler<RoutedEventArgs>(OrganizationDetailsEditClickKey, value);
            }
            remove
            {
                RemovePreviewHandler(OrganizationDetailsEditClickKey, value);
            }
        }
        #endregion

                #region OnPaymentScreenAddGuestClick(object sender, RoutedEventArgs e)
        /// <summary>Вызывает событие PaymentScreenAddGuestClick.</summary>
        public static void OnPaymentScreenAddGuestClick(object sender, RoutedEventArgs e)
        {
            // Adding and removing a guest are separate actions with separate key fields. Neither
            // carries a guest object, only the sender and RoutedEventArgs.
            RaiseEvent(PaymentScreenAddGuestClickKey, "PaymentScreenAddGuestClick", sender, e);
        }

        /// <summary>Вызывает событие PaymentScreenAddGuestClick.</summary>
        public static void OnPaymentScreenAddGuestClick(object sender)
        {
            // Sender-only add-guest raise with RoutedEventArgsEmpty.
            RaiseEvent(PaymentScreenAddGuestClickKey, "PaymentScreenAddGuestClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Кликанули по "Добавить гостя" на странице оплаты</summary>
        public static event System.EventHandler<RoutedEventArgs> PaymentScreenAddGuestClick
        {
            add
            {
                // Add-guest subscribers are keyed by PaymentScreenAddGuestClickKey.
                AddHandler<RoutedEventArgs>(PaymentScreenAddGuestClickKey, value);
            }
            remove
            {
                RemoveHandler(PaymentScreenAddGuestClickKey, value);
            }
        }

        /// <summary>Кликанули по "Добавить гостя" на странице оплаты</summary>
        internal static event System.EventHandler<RoutedEventArgs> PreviewPaymentScreenAddGuestClick
        {
            add
            {
                // Preview add-guest handlers share that key.
                AddPreviewHandler<RoutedEventArgs>(PaymentScreenAddGuestClickKey, value);
            }
            remove
            {
                RemovePreviewHandler(PaymentScreenAddGuestClickKey, value);
            }
        }
        #endregion

                #region OnPaymentScreenRemoveGuestClick(object sender, RoutedEventArgs e)
        /// <summary>Вызывает событие PaymentScreenRemoveGuestClick.</summary>
        public static void OnPaymentScreenRemoveGuestClick(object sender, RoutedEventArgs e)
        {
            // Remove guest raises under PaymentScreenRemoveGuestClickKey with the caller's
            // arguments.
            RaiseEvent(PaymentScreenRemoveGuestClickKey, "PaymentScreenRemoveGuestClick", sender, e);
        }

        /// <summary>Вызывает событие PaymentScreenRemoveGuestClick.</summary>
        public static void OnPaymentScreenRemoveGuestClick(object sender)
        {
            // Sender-only remove-guest raise passes RoutedEventArgsEmpty.
            RaiseEvent(PaymentScreenRemoveGuestClickKey, "PaymentScreenRemoveGuestClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Кликанули по "Удалить гостя" на странице оплаты</summary>
        public static event System.EventHandler<RoutedEventArgs> PaymentScreenRemoveGuestClick
        {
            add
            {
                // Public remove-guest handlers register under PaymentScreenRemoveGuestClickKey.
                AddHandler<RoutedEventArgs>(PaymentScreenRemoveGuestClickKey, value);
            }
            remove
            {
                RemoveHandler(PaymentScreenRemoveGuestClickKey, value);
            }
        }

        /// <summary>Кликанули по "Удалить гостя" на странице оплаты</summary>
        internal static event System.EventHandler<RoutedEventArgs> PreviewPaymentScreenRemoveGuestClick
        {
            add
            {
                // Preview remove-guest handlers use the same key.
                AddPreviewHandler<RoutedEventArgs>(PaymentScreenRemoveGuestClickKey, value);
            }
            remove
            {
                RemovePreviewHandler(PaymentScreenRemoveGuestClickKey, value);
            }
        }
        #endregion

                #region OnStartTimePayService(object sender, RoutedEventArgs e)
        /// <summary>Вызывает событие StartTimePayService.</summary>
        public static void OnStartTimePayService(object sender, RoutedEventArgs e)
        {
            // Start, stop and time-limit change of the time-paid service are three separate
            // actions, each with its own key field. Their arguments are plain RoutedEventArgs
            // carrying no service object.
            RaiseEvent(StartTimePayServiceKey, "StartTimePayService", sender, e);
        }

        /// <summary>Вызывает событие StartTimePayService.</summary>
        public static void OnStartTimePayService(object sender)
        {
            // Sender-only start raise with RoutedEventArgsEmpty.
            RaiseEvent(StartTimePayServiceKey, "StartTimePayService", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Запуск повременной услуги</summary>
        public static event System.EventHandler<RoutedEventArgs> StartTimePayService
        {
            add
            {
                // Start subscribers register under StartTimePayServiceKey.
                AddHandler<RoutedEventArgs>(StartTimePayServiceKey, value);
            }
            remove
            {
                RemoveHandler(StartTimePayServiceKey, value);
            }
        }

        /// <summary>Запуск повременной услуги</summary>
        internal static event System.EventHandler<RoutedEventArgs> PreviewStartTimePayService
        {
            add
            {
                // Preview start handlers share StartTimePayServiceKey.
                AddPreviewHandler<RoutedEventArgs>(StartTimePayServiceKey, value);
            }
            remove
            {
                RemovePreviewHandler(StartTimePayServiceKey, value);
            }
        }
        #endregion

                #region OnStopTimePayService(object sender, RoutedEventArgs e)
        /// <summary>Вызывает событие StopTimePayService.</summary>
        public static void OnStopTimePayService(object sender, RoutedEventArgs e)
        {
            // Stop forwards e under StopTimePayServiceKey, paired with the "StopTimePayService"
            // literal.
            RaiseEvent(StopTimePayServiceKey, "StopTimePayService", sender, e);
        }

        /// <summary>Вызывает событие StopTimePayService.</summary>
        public static void OnStopTimePayService(object sender)
        {
            // Sender-only stop raise with RoutedEventArgsEmpty.
            RaiseEvent(StopTimePayServiceKey, "StopTimePayService", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Остановка повременной услуги</summary>
        public static event System.EventHandler<RoutedEventArgs> StopTimePayService
        {
            add
            {
                // Stop subscribers register under StopTimePayServiceKey.
                AddHandler<RoutedEventArgs>(StopTimePayServiceKey, value);
            }
            remove
            {
                RemoveHandler(StopTimePayServiceKey, value);
            }
        }

        /// <summary>Остановка повременной услуги</summary>
        internal static event System.EventHandler<RoutedEventArgs> PreviewStopTimePayService
        {
            add
            {
                AddPreviewHandler<RoutedEventArgs>(StopTimePayServiceKey, value);
            }
            remove
            {
                RemovePreviewHandler(StopTimePayServiceKey, value);
            }
        }
        #endregion

                #region OnTimePayServiceTimeLimitChange(object sender, RoutedEventArgs e)
        /// <summary>Вызывает событие TimePayServiceTimeLimitChange.</summary>
        public static void OnTimePayServiceTimeLimitChange(object sender, RoutedEventArgs e)
        {
            // Time-limit change forwards e under TimePayServiceTimeLimitChangeKey.
            RaiseEvent(TimePayServiceTimeLimitChangeKey, "TimePayServiceTimeLimitChange", sender, e);
        }

        /// <summary>Вызывает событие TimePayServiceTimeLimitChange.</summary>
        public static void OnTimePayServiceTimeLimitChange(object sender)
        {
            // Sender-only time-limit change passes RoutedEventArgsEmpty.
            RaiseEvent(TimePayServiceTimeLimitChangeKey, "TimePayServiceTimeLimitChange", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Изменение лимита времени повременной услуги</summary>
        public static event System.EventHandler<RoutedEventArgs> TimePayServiceTimeLimitChange
        {
            add
            {
                // Subscribers to the time-limit change use RoutedEventArgs as the argument type.
                AddHandler<RoutedEventArgs>(TimePayServiceTimeLimitChangeKey, value);
            }
            remove
            {
                RemoveHandler(TimePayServiceTimeLimitChangeKey, value);
            }
        }

        /// <summary>Изменение лимита времени повременной услуги</summary>
        internal static event System.EventHandler<RoutedEventArgs> PreviewTimePayServiceTimeLimitChange
        {
            add
            {
                AddPreviewHandler<RoutedEventArgs>(TimePayServiceTimeLimitChangeKey, value);
            }
            remove
            {
                RemovePreviewHandler(TimePayServiceTimeLimitChangeKey, value);
            }
        }
        #endregion

                #region OnFindProduct(object sender, ModelEventArgs e)
        /// <summary>
        /// Product search carries an IDynamicRegionModel. Example: OnFindProduct(panel, region)
        /// ends as RaiseEvent(FindProductKey, "FindProduct", panel, new
        /// ModelEventArgs&lt;IDynamicRegionModel&gt;(region)).
        /// </summary>
        public static void OnFindProduct(object sender, IDynamicRegionModel e)
        {
            RaiseEvent(FindProductKey, "FindProduct", sender, new ModelEventArgs<IDynamicRegionModel>(e));
        }

        public static void OnFindProduct(object sender, RoutedEventArgs e)
        {
            // Forwards ready RoutedEventArgs with IDynamicRegionModel as the declared payload
            // type, matching the public FindProduct event.
            RaiseRoutedEvent<IDynamicRegionModel>(FindProductKey, "FindProduct", sender, e);
        }

        public static void OnFindProduct(object sender)
        {
            // Sender-only search raise: no region model is attached.
            RaiseEvent(FindProductKey, "FindProduct", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Поиск товара.</summary>
        public static event System.EventHandler<ModelEventArgs<IDynamicRegionModel>> FindProduct
        {
            add
            {
                // Search subscribers register under FindProductKey with
                // ModelEventArgs<IDynamicRegionModel>.
                AddHandler<ModelEventArgs<IDynamicRegionModel>>(FindProductKey, value);
            }
            remove
            {
                RemoveHandler(FindProductKey, value);
            }
        }

        /// <summary>Поиск товара.</summary>
        internal static event System.EventHandler<ModelEventArgs<IDynamicRegionModel>> PreviewFindProduct
        {
            add
            {
                // Preview search handlers share FindProductKey.
                AddPreviewHandler<ModelEventArgs<IDynamicRegionModel>>(FindProductKey, value);
            }
            remove
            {
                RemovePreviewHandler(FindProductKey, value);
            }
        }
        #endregion

                #region OnFindProductPopup(object sender, ModelEventArgs e)
        public static void OnFindProductPopup(object sender, IDynamicRegionModel e)
        {
            // The popup search has the same payload type as FindProduct but is raised under its
            // own key field, FindProductPopupKey, and its own name literal.
            RaiseEvent(FindProductPopupKey, "FindProductPopup", sender, new ModelEventArgs<IDynamicRegionModel>(e));
        }

        public static void OnFindProductPopup(object sender, RoutedEventArgs e)
        {
            // RaiseRoutedEvent receives IDynamicRegionModel as the payload type for the popup
            // search.
            RaiseRoutedEvent<IDynamicRegionModel>(FindProductPopupKey, "FindProductPopup", sender, e);
        }

        public static void OnFindProductPopup(object sender)
        {
            // Sender-only popup search passes RoutedEventArgsEmpty.
            RaiseEvent(FindProductPopupKey, "FindProductPopup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Поиск товара.</summary>
        public static event System.EventHandler<ModelEventArgs<IDynamicRegionModel>> FindProductPopup
        {
            add
            {
                // Popup search subscribers are keyed by FindProductPopupKey.
                AddHandler<ModelEventArgs<IDynamicRegionModel>>(FindProductPopupKey, value);
            }
            remove
            {
                RemoveHandler(FindProductPopupKey, value);
            }
        }

        /// <summary>Поиск товара.</summary>
        internal static event System.EventHandler<ModelEventArgs<IDynamicRegionModel>> PreviewFindProductPopup
        {
            add
            {
                // Preview popup search handlers use the same key.
                AddPreviewHandler<ModelEventArgs<IDynamicRegionModel>>(FindProductPopupKey, value);
            }
            remove
            {
                RemovePreviewHandler(FindProductPopupKey, value);
            }
        }
        #endregion

                #region OnFastFindProduct(object sender, ModelEventArgs e)
        /// <summary>
        /// Fast search carries IMenuModel rather than a dynamic region model.
        /// </summary>
        public static void OnFastFindProduct(object sender, IMenuModel e)
        {
            // The new ModelEventArgs<IMenuModel> wrapping makes the menu model the payload that
            // FastFindProduct handlers are typed on.
            RaiseEvent(FastFindProductKey, "FastFindProduct", sender, new ModelEventArgs<IMenuModel>(e));
        }

        public static void OnFastFindProduct(object sender, RoutedEventArgs e)
        {
            // The type argument IMenuModel keeps this routed raise in line with the
            // FastFindProduct event's payload.
            RaiseRoutedEvent<IMenuModel>(FastFindProductKey, "FastFindProduct", sender, e);
        }

        public static void OnFastFindProduct(object sender)
        {
            // Sender-only fast search sends RoutedEventArgsEmpty without a menu model.
            RaiseEvent(FastFindProductKey, "FastFindProduct", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Быстрый поиск товара.</summary>
        public static event System.EventHandler<ModelEventArgs<IMenuModel>> FastFindProduct
        {
            add
            {
                // Fast search subscribers register under FastFindProductKey with
                // ModelEventArgs<IMenuModel>.
                AddHandler<ModelEventArgs<IMenuModel>>(FastFindProductKey, value);
            }
            remove
            {
                RemoveHandler(FastFindProductKey, value);
            }
        }

        /// <summary>Быстрый поиск товара.</summary>
        internal static event System.EventHandler<ModelEventArgs<IMenuModel>> PreviewFastFindProduct
        {
            add
            {
                // Preview fast search handlers share FastFindProductKey.
                AddPreviewHandler<ModelEventArgs<IMenuModel>>(FastFindProductKey, value);
            }
            remove
            {
                RemovePreviewHandler(FastFindProductKey, value);
            }
        }
        #endregion

                #region OnOpenAdvancedProductFind(object sender, ModelEventArgs e)
        /// <summary>
        /// Opening the advanced search window carries a dynamic region model, as FindProduct does,
        /// but under OpenAdvancedProductFindKey.
        /// </summary>
        public static void OnOpenAdvancedProductFind(object sender, IDynamicRegionModel e)
        {
            RaiseEvent(OpenAdvancedProductFindKey, "OpenAdvancedProductFind", sender, new ModelEventArgs<IDynamicRegionModel>(e));
        }

        public static void OnOpenAdvancedProductFind(object sender, RoutedEventArgs e)
        {
            // Forwards ready arguments with IDynamicRegionModel declared as the payload type.
            RaiseRoutedEvent<IDynamicRegionModel>(OpenAdvancedProductFindKey, "OpenAdvancedProductFind", sender, e);
        }

        public static void OnOpenAdvancedProductFind(object sender)
        {
            // Sender-only variant sends RoutedEventArgsEmpty.
            RaiseEvent(OpenAdvancedProductFindKey, "OpenAdvancedProductFind", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Вызвать окно поиска товара.</summary>
        public static event System.EventHandler<ModelEventArgs<IDynamicRegionModel>> OpenAdvancedProductFind
        {
            add
            {
                // Advanced search subscribers register under OpenAdvancedProductFindKey.
                AddHandler<ModelEventArgs<IDynamicRegionModel>>(OpenAdvancedProductFindKey, value);
            }
            remove
            {
                RemoveHandler(OpenAdvancedProductFindKey, value);
            }
        }

        /// <summary>Вызвать окно поиска товара.</summary>
        internal static event System.EventHandler<ModelEventArgs<IDynamicRegionModel>> PreviewOpenAdvancedProductFind
        {
            add
            {
                // Preview advanced search handlers use the same key.
                AddPreviewHandler<ModelEventArgs<IDynamicRegionModel>>(OpenAdvancedProductFindKey, value);
            }
            remove
            {
                RemovePreviewHandler(OpenAdvancedProductFindKey, value);
            }
        }
        #endregion

                #region OnMenuHome(object sender, RoutedEventArgs e)

        /// <summary>Вызывает событие MenuHome.</summary>
        public static void OnMenuHome(object sender, RoutedEventArgs e)
        {
            // Menu home is a plain action: the caller's arguments are forwarded under MenuHomeKey.
            RaiseEvent(MenuHomeKey, "MenuHome", sender, e);
        }

        /// <summary>Вызывает событие MenuHome.</summary>
        public static void OnMenuHome(object sender)
        {
            // Sender-only menu home passes RoutedEventArgsEmpty.
            RaiseEvent(MenuHomeKey, "MenuHome", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Перейти на первый экран меню (меню "Все клавиши").</summary>
        public static event System.EventHandler<RoutedEventArgs> MenuHome
        {
            add
            {
                // Menu home subscribers register with RoutedEventArgs under MenuHomeKey.
                AddHandler<RoutedEventArgs>(MenuHomeKey, value);
            }
            remove
            {
                RemoveHandler(MenuHomeKey, value);
            }
        }

                /// <summary>
        /// Возникает, когда необходимо перейти на первый экран меню (меню "Все клавиши").
        /// </summary>
        internal static event System.EventHandler<RoutedEventArgs> PreviewMenuHome
        {
            add
            {
                // Preview menu home handlers share MenuHomeKey.
                AddPreviewHandler<RoutedEventArgs>(MenuHomeKey, value);
            }
            remove
            {
                RemovePreviewHandler(MenuHomeKey, value);
            }
        }
        #endregion

                #region OnDrillUp(object sender, RoutedEventArgs e)

        /// <summary>Вызывает событие DrillUp.</summary>
        public static void OnDrillUp(object sender, RoutedEventArgs e)
        {
            // DrillUp forwards e unchanged under DrillUpKey.
            RaiseEvent(DrillUpKey, "DrillUp", sender, e);
        }

        /// <summary>Вызывает событие DrillUp.</summary>
        public static void OnDrillUp(object sender)
        {
            // Sender-only DrillUp sends RoutedEventArgsEmpty.
            RaiseEvent(DrillUpKey, "DrillUp", sender, RoutedEventArgsEmpty);
        }

        /// <summary>На уровень выше.</summary>
        public static event System.EventHandler<RoutedEventArgs> DrillUp
        {
            add
            {
                // DrillUp subscribers are keyed by DrillUpKey.
                AddHandler<RoutedEventArgs>(DrillUpKey, value);
            }
            remove
            {
                RemoveHandler(DrillUpKey, value);
            }
        }

                /// <summary>
        /// Возникает, когда необходимо перейти на уровень выше.
        /// </summary>
        internal static event System.EventHandler<RoutedEventArgs> PreviewDrillUp
        {
            add
            {
                // Preview DrillUp handlers use the same key.
                AddPreviewHandler<RoutedEventArgs>(DrillUpKey, value);
            }
            remove
            {
                RemovePreviewHandler(DrillUpKey, value);
            }
        }
        #endregion

                #region OnShowCombos(object sender, RoutedEventArgs e)
        /// <summary>Вызывает событие ShowCombos.</summary>
        public static void OnShowCombos(object sender, RoutedEventArgs e)
        {
            // ShowCombos forwards the caller's arguments under ShowCombosKey.
            RaiseEvent(ShowCombosKey, "ShowCombos", sender, e);
        }

        /// <summary>Вызывает событие ShowCombos.</summary>
        public static void OnShowCombos(object sender)
        {
            // Sender-only ShowCombos raise passes RoutedEventArgsEmpty.
            RaiseEvent(ShowCombosKey, "ShowCombos", sender, RoutedEventArgsEmpty);
        }

        /// <summary>Отобразить на кассе бизнес-ланч.</summary>
        public static event System.EventHandler<RoutedEventArgs> ShowCombos
        {
            add
            {
                // ShowCombos subscribers register with plain RoutedEventArgs.
                AddHandler<RoutedEventArgs>(ShowCombosKey, value);
            }
            remove
            {
                RemoveHandler(ShowCombosKey, value);
            }
        }

        /// <summary>Отобразить на кассе бизнес-ланч.</summary>
        internal static event System.EventHandler<RoutedEventArgs> PreviewShowCombos
        {
            add
            {
                // Preview ShowCombos handlers share ShowCombosKey.
                AddPreviewHandler<RoutedEventArgs>(ShowCombosKey, value);
            }
            remove
            {
                RemovePreviewHandler(ShowCombosKey, value);
            }
        }
        #endregion

                #region OnShowLoyaltyActionsMenu(object sender, RoutedEventArgs e)
        /// <summary>Вызывает событие ShowLoyaltyActionsMenu.</summary>
        public static void OnShowLoyaltyActionsMenu(object sender, RoutedEventArgs e)
        {
            // The loyalty actions menu has only raise methods in this part, and no event
            // accessors. Both methods use ShowLoyaltyActionsMenuKey with the plain RoutedEventArgs
            // shape.
            RaiseEvent(ShowLoyaltyActionsMenuKey, "ShowLoyaltyActionsMenu", sender, e);
        }

        /// <summary>Вызывает событие ShowLoyaltyActionsMenu.</summary>
        public static void OnShowLoyaltyActionsMenu(object sender)
        {
            // Sender-only loyalty menu raise passes RoutedEventArgsEmpty under the same key and
            // name literal.
            RaiseEvent(ShowLoyaltyActionsMenuKey, "ShowLoyaltyActionsMenu", sender, RoutedEventArgsEmpty);
        }

        #endregion
        }
}
