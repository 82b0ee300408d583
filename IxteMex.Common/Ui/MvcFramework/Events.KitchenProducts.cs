/*
 * Declares the kitchen-product part of the static Events hub. For each UI action, such as saving a
 * product status, clicking a product, amount, status group or course item, or opening a popup, it
 * pairs a public event and an internal Preview event with On... methods that raise it. Both events
 * of a pair register through AddHandler or AddPreviewHandler, and remove through the matching
 * Remove call, under one shared key, so subscribers and raisers are tied together by that key
 * alone. Raisers come in up to three overloads: one wraps a model in ModelEventArgs, one forwards
 * WPF RoutedEventArgs to RaiseRoutedEvent with the model type, and one takes only a sender and
 * passes RoutedEventArgsEmpty. The string passed next to each key spells out the action's name.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {
        #region Events

        /// <summary>
        ///     Действие - сохранить статус "В процессе 2"
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> SaveKitchenProductProcessing2Status
        {
            // Stores the handler under SaveKitchenProductProcessing2StatusKey, the same key the
            // internal preview event below uses, so both subscription paths are grouped by this
            // one value.
            add { AddHandler(SaveKitchenProductProcessing2StatusKey, value); }
            // Unsubscribes through the same key as add; the two accessors must keep naming the
            // same key, or a handler added under one key would be looked for under another and
            // stay registered.
            remove { RemoveHandler(SaveKitchenProductProcessing2StatusKey, value); }
        }

        /// <summary>
        /// Assembly-internal twin of the public event, so only code in this assembly can subscribe;
        /// it goes through the preview registration calls but keeps the status key of the public
        /// event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewSaveKitchenProductProcessing2Status
        {
            // Uses AddPreviewHandler rather than AddHandler, which keeps preview subscribers apart
            // from ordinary ones even though the key is shared.
            add { AddPreviewHandler(SaveKitchenProductProcessing2StatusKey, value); }
            remove { RemovePreviewHandler(SaveKitchenProductProcessing2StatusKey, value); }
        }

        /// <summary>
        ///     Действие - сохранить статус "В процессе 3"
        /// </summary>
        public static void OnSaveKitchenProductProcessing3Status(object sender, IKitchenProductActionModel e)
        {
            // Wraps the model in a new ModelEventArgs so the argument matches the
            // EventHandler<ModelEventArgs<IKitchenProductActionModel>> type of the event below;
            // the name string equals the event's identifier, so rename both together.
            RaiseEvent(SaveKitchenProductProcessing3StatusKey, "SaveKitchenProductProcessing3Status", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        ///     Действие - сохранить статус "В процессе 3"
        /// </summary>
        public static void OnSaveKitchenProductProcessing3Status(object sender, RoutedEventArgs e)
        {
            // Lets a WPF routed handler be wired in directly: the RoutedEventArgs is passed on
            // unchanged, and IKitchenProductActionModel is given as the generic argument for the
            // same key.
            RaiseRoutedEvent<IKitchenProductActionModel>(SaveKitchenProductProcessing3StatusKey, "SaveKitchenProductProcessing3Status", sender, e);
        }

        /// <summary>
        ///     Действие - сохранить статус "В процессе 3"
        /// </summary>
        public static void OnSaveKitchenProductProcessing3Status(object sender)
        {
            // For callers with nothing but a sender, this passes the shared RoutedEventArgsEmpty
            // instance instead of building arguments, so no ModelEventArgs and no model is created
            // on this path.
            RaiseEvent(SaveKitchenProductProcessing3StatusKey, "SaveKitchenProductProcessing3Status", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription point for the "in progress 3" save action; the three raisers above
        /// use the same SaveKitchenProductProcessing3StatusKey, which is the only link between them
        /// and this event.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> SaveKitchenProductProcessing3Status
        {
            add { AddHandler(SaveKitchenProductProcessing3StatusKey, value); }
            remove { RemoveHandler(SaveKitchenProductProcessing3StatusKey, value); }
        }

        /// <summary>
        /// Preview counterpart for "in progress 3", internal to the assembly and keyed identically
        /// to the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewSaveKitchenProductProcessing3Status
        {
            add { AddPreviewHandler(SaveKitchenProductProcessing3StatusKey, value); }
            remove { RemovePreviewHandler(SaveKitchenProductProcessing3StatusKey, value); }
        }

        /// <summary>
        ///     Действие - сохранить статус "В процессе 4"
        /// </summary>
        public static void OnSaveKitchenProductProcessing4Status(object sender, IKitchenProductActionModel e)
        {
            // Same pattern as the "in progress 3" raiser with a different key and name: a call
            // with a model m builds new ModelEventArgs<IKitchenProductActionModel>(m) and hands it
            // with the sender to RaiseEvent.
            RaiseEvent(SaveKitchenProductProcessing4StatusKey, "SaveKitchenProductProcessing4Status", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        ///     Действие - сохранить статус "В процессе 4"
        /// </summary>
        public static void OnSaveKitchenProductProcessing4Status(object sender, RoutedEventArgs e)
        {
            // Routed variant for "in progress 4"; e travels unchanged and the model type is
            // supplied only as the generic argument.
            RaiseRoutedEvent<IKitchenProductActionModel>(SaveKitchenProductProcessing4StatusKey, "SaveKitchenProductProcessing4Status", sender, e);
        }

        /// <summary>
        ///     Действие - сохранить статус "В процессе 4"
        /// </summary>
        public static void OnSaveKitchenProductProcessing4Status(object sender)
        {
            // Sender-only variant: OnSaveKitchenProductProcessing4Status(button) becomes
            // RaiseEvent(SaveKitchenProductProcessing4StatusKey,
            // "SaveKitchenProductProcessing4Status", button, RoutedEventArgsEmpty).
            RaiseEvent(SaveKitchenProductProcessing4StatusKey, "SaveKitchenProductProcessing4Status", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers here receive ModelEventArgs&lt;IKitchenProductActionModel&gt;; the key must
        /// stay the one used by the three raisers above.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> SaveKitchenProductProcessing4Status
        {
            add { AddHandler(SaveKitchenProductProcessing4StatusKey, value); }
            remove { RemoveHandler(SaveKitchenProductProcessing4StatusKey, value); }
        }

        /// <summary>
        /// Internal preview path for "in progress 4", sharing the key with the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewSaveKitchenProductProcessing4Status
        {
            add { AddPreviewHandler(SaveKitchenProductProcessing4StatusKey, value); }
            remove { RemovePreviewHandler(SaveKitchenProductProcessing4StatusKey, value); }
        }

        /// <summary>
        ///     Действие - сохранить статус "Готово"
        /// </summary>
        public static void OnSaveKitchenProductProcessedStatus(object sender, IKitchenProductActionModel e)
        {
            // Raiser for the "ready" status; the model is wrapped in a fresh ModelEventArgs on
            // every call, so separate calls never share one argument object.
            RaiseEvent(SaveKitchenProductProcessedStatusKey, "SaveKitchenProductProcessedStatus", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        ///     Действие - сохранить статус "Готово"
        /// </summary>
        public static void OnSaveKitchenProductProcessedStatus(object sender, RoutedEventArgs e)
        {
            // Routed overload for the "ready" status, suited to binding straight to a control's
            // routed event handler.
            RaiseRoutedEvent<IKitchenProductActionModel>(SaveKitchenProductProcessedStatusKey, "SaveKitchenProductProcessedStatus", sender, e);
        }

        /// <summary>
        ///     Действие - сохранить статус "Готово"
        /// </summary>
        public static void OnSaveKitchenProductProcessedStatus(object sender)
        {
            // Sender-only overload for the "ready" status, carrying the shared
            // RoutedEventArgsEmpty instead of a model.
            RaiseEvent(SaveKitchenProductProcessedStatusKey, "SaveKitchenProductProcessedStatus", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscription point for the "ready" status action, keyed by
        /// SaveKitchenProductProcessedStatusKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> SaveKitchenProductProcessedStatus
        {
            add { AddHandler(SaveKitchenProductProcessedStatusKey, value); }
            remove { RemoveHandler(SaveKitchenProductProcessedStatusKey, value); }
        }

        /// <summary>
        /// Internal preview path for the "ready" status on the same key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewSaveKitchenProductProcessedStatus
        {
            add { AddPreviewHandler(SaveKitchenProductProcessedStatusKey, value); }
            remove { RemovePreviewHandler(SaveKitchenProductProcessedStatusKey, value); }
        }

        /// <summary>
        ///     Действие - сохранить статус "Выдано"
        /// </summary>
        public static void OnSaveKitchenProductServedStatus(object sender, IKitchenProductActionModel e)
        {
            // Raiser for the "served" status: OnSaveKitchenProductServedStatus(sender, m) calls
            // RaiseEvent with SaveKitchenProductServedStatusKey, the text
            // "SaveKitchenProductServedStatus", sender and new
            // ModelEventArgs<IKitchenProductActionModel>(m).
            RaiseEvent(SaveKitchenProductServedStatusKey, "SaveKitchenProductServedStatus", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        ///     Действие - сохранить статус "Выдано"
        /// </summary>
        public static void OnSaveKitchenProductServedStatus(object sender, RoutedEventArgs e)
        {
            // Routed overload for the "served" status; nothing is wrapped here, e is forwarded as
            // it is.
            RaiseRoutedEvent<IKitchenProductActionModel>(SaveKitchenProductServedStatusKey, "SaveKitchenProductServedStatus", sender, e);
        }

        /// <summary>
        ///     Действие - сохранить статус "Выдано"
        /// </summary>
        public static void OnSaveKitchenProductServedStatus(object sender)
        {
            // Sender-only overload for the "served" status, using RoutedEventArgsEmpty.
            RaiseEvent(SaveKitchenProductServedStatusKey, "SaveKitchenProductServedStatus", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Last of the status-save events in this block; like the others, its handler type is keyed
        /// to IKitchenProductActionModel.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> SaveKitchenProductServedStatus
        {
            add { AddHandler(SaveKitchenProductServedStatusKey, value); }
            remove { RemoveHandler(SaveKitchenProductServedStatusKey, value); }
        }

        /// <summary>
        /// Internal preview path for the "served" status.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewSaveKitchenProductServedStatus
        {
            add { AddPreviewHandler(SaveKitchenProductServedStatusKey, value); }
            remove { RemovePreviewHandler(SaveKitchenProductServedStatusKey, value); }
        }

        /// <summary>
        ///     Действие - показать диаграмму сборки продукта
        /// </summary>
        public static void OnShowProductAssemblyChart(object sender, RoutedEventArgs e)
        {
            // Unlike the model-carrying actions, this one has no model type: e goes straight to
            // RaiseEvent, which matches the EventHandler<RoutedEventArgs> type of the event below.
            RaiseEvent(ShowProductAssemblyChartKey, "ShowProductAssemblyChart", sender, e);
        }

        /// <summary>
        ///     Действие - показать диаграмму сборки продукта
        /// </summary>
        public static void OnShowProductAssemblyChart(object sender)
        {
            // Sender-only form of the assembly chart action; RoutedEventArgsEmpty already fits
            // this event's argument type, so no conversion is involved.
            RaiseEvent(ShowProductAssemblyChartKey, "ShowProductAssemblyChart", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers get plain RoutedEventArgs; any data they need must come from the sender or from
        /// elsewhere, since no model is attached.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowProductAssemblyChart
        {
            add { AddHandler(ShowProductAssemblyChartKey, value); }
            remove { RemoveHandler(ShowProductAssemblyChartKey, value); }
        }

        /// <summary>
        /// Internal preview path for the assembly chart action, on ShowProductAssemblyChartKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowProductAssemblyChart
        {
            add { AddPreviewHandler(ShowProductAssemblyChartKey, value); }
            remove { RemovePreviewHandler(ShowProductAssemblyChartKey, value); }
        }

        /// <summary>
        ///     Действие - провернуть список будущих заказов
        /// </summary>
        public static void OnShowKitchenFutureOrdersItemsPopup(object sender, RoutedEventArgs e)
        {
            // Opens the future-orders popup by forwarding the caller's RoutedEventArgs unchanged
            // to RaiseEvent.
            RaiseEvent(ShowKitchenFutureOrdersItemsPopupKey, "ShowKitchenFutureOrdersItemsPopup", sender, e);
        }

        /// <summary>
        ///     Действие - провернуть список будущих заказов
        /// </summary>
        public static void OnShowKitchenFutureOrdersItemsPopup(object sender)
        {
            // Sender-only form of the future-orders popup action, passing RoutedEventArgsEmpty.
            RaiseEvent(ShowKitchenFutureOrdersItemsPopupKey, "ShowKitchenFutureOrdersItemsPopup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event for the future-orders popup; argument type is RoutedEventArgs with no
        /// model.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowKitchenFutureOrdersItemsPopup
        {
            add { AddHandler(ShowKitchenFutureOrdersItemsPopupKey, value); }
            remove { RemoveHandler(ShowKitchenFutureOrdersItemsPopupKey, value); }
        }

        /// <summary>
        /// Internal preview path for the future-orders popup, same key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowKitchenFutureOrdersItemsPopup
        {
            add { AddPreviewHandler(ShowKitchenFutureOrdersItemsPopupKey, value); }
            remove { RemovePreviewHandler(ShowKitchenFutureOrdersItemsPopupKey, value); }
        }

        /// <summary>
        /// Requests the product filter edit popup; like the other popup actions without a model, e
        /// is passed through directly.
        /// </summary>
        public static void OnShowKitchenProductsFilterEditPopup(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowKitchenProductsFilterEditPopupKey, "ShowKitchenProductsFilterEditPopup", sender, e);
        }

        /// <summary>
        /// Sender-only form of the filter popup request, with RoutedEventArgsEmpty as arguments.
        /// </summary>
        public static void OnShowKitchenProductsFilterEditPopup(object sender)
        {
            RaiseEvent(ShowKitchenProductsFilterEditPopupKey, "ShowKitchenProductsFilterEditPopup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event for the filter edit popup, keyed by ShowKitchenProductsFilterEditPopupKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowKitchenProductsFilterEditPopup
        {
            add { AddHandler(ShowKitchenProductsFilterEditPopupKey, value); }
            remove { RemoveHandler(ShowKitchenProductsFilterEditPopupKey, value); }
        }

        /// <summary>
        /// Internal preview path for the filter edit popup.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowKitchenProductsFilterEditPopup
        {
            add { AddPreviewHandler(ShowKitchenProductsFilterEditPopupKey, value); }
            remove { RemovePreviewHandler(ShowKitchenProductsFilterEditPopupKey, value); }
        }

        /// <summary>
        ///     Действие - провернуть список действий с продуктом
        /// </summary>
        public static void OnShowKitchenProductActionsPopup(object sender, IKitchenBlockOrderItemModel e)
        {
            // The product actions popup carries an IKitchenBlockOrderItemModel, not the
            // IKitchenProductActionModel used by the status saves, so handlers here get the order
            // item itself.
            RaiseEvent(ShowKitchenProductActionsPopupKey, "ShowKitchenProductActionsPopup", sender, new ModelEventArgs<IKitchenBlockOrderItemModel>(e));
        }

        /// <summary>
        ///     Действие - провернуть список действий с продуктом
        /// </summary>
        public static void OnShowKitchenProductActionsPopup(object sender, RoutedEventArgs e)
        {
            // Routed overload; the generic argument is IKitchenBlockOrderItemModel to match this
            // event's handler type.
            RaiseRoutedEvent<IKitchenBlockOrderItemModel>(ShowKitchenProductActionsPopupKey, "ShowKitchenProductActionsPopup", sender, e);
        }

        /// <summary>
        ///     Действие - провернуть список действий с продуктом
        /// </summary>
        public static void OnShowKitchenProductActionsPopup(object sender)
        {
            // Sender-only overload of the actions popup, passing RoutedEventArgsEmpty rather than
            // a wrapped order item.
            RaiseEvent(ShowKitchenProductActionsPopupKey, "ShowKitchenProductActionsPopup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handler type uses ModelEventArgs&lt;IKitchenBlockOrderItemModel&gt;; changing the model
        /// type here means changing it in the raisers above as well.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenBlockOrderItemModel>> ShowKitchenProductActionsPopup
        {
            add { AddHandler(ShowKitchenProductActionsPopupKey, value); }
            remove { RemoveHandler(ShowKitchenProductActionsPopupKey, value); }
        }

        /// <summary>
        /// Internal preview path for the actions popup, same key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenBlockOrderItemModel>> PreviewShowKitchenProductActionsPopup
        {
            add { AddPreviewHandler(ShowKitchenProductActionsPopupKey, value); }
            remove { RemovePreviewHandler(ShowKitchenProductActionsPopupKey, value); }
        }

        /// <summary>
        ///     Действие - сделать клик по элементу продукта
        /// </summary>
        public static void OnKitchenProductItemClick(object sender, IKitchenBlockOrderItemModel e)
        {
            // Click on a product element; the order item model is wrapped in a new ModelEventArgs
            // before raising.
            RaiseEvent(KitchenProductItemClickKey, "KitchenProductItemClick", sender, new ModelEventArgs<IKitchenBlockOrderItemModel>(e));
        }

        /// <summary>
        ///     Действие - сделать клик по элементу продукта
        /// </summary>
        public static void OnKitchenProductItemClick(object sender, RoutedEventArgs e)
        {
            // Routed overload for the product click, forwarding e with IKitchenBlockOrderItemModel
            // as the generic argument.
            RaiseRoutedEvent<IKitchenBlockOrderItemModel>(KitchenProductItemClickKey, "KitchenProductItemClick", sender, e);
        }

        /// <summary>
        ///     Действие - сделать клик по элементу продукта
        /// </summary>
        public static void OnKitchenProductItemClick(object sender)
        {
            // Sender-only overload for the product click, using RoutedEventArgsEmpty.
            RaiseEvent(KitchenProductItemClickKey, "KitchenProductItemClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event for the product click, keyed by KitchenProductItemClickKey; the mouse-up
        /// action below uses its own key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenBlockOrderItemModel>> KitchenProductItemClick
        {
            add { AddHandler(KitchenProductItemClickKey, value); }
            remove { RemoveHandler(KitchenProductItemClickKey, value); }
        }

        /// <summary>
        /// Internal preview path for the product click.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenBlockOrderItemModel>> PreviewKitchenProductItemClick
        {
            add { AddPreviewHandler(KitchenProductItemClickKey, value); }
            remove { RemovePreviewHandler(KitchenProductItemClickKey, value); }
        }

        /// <summary>
        ///     Действие - сделать клик по элементу вида в виде группы с продуктами одного статуса
        /// </summary>
        public static void OnKitchenProductsByStatusItemClick(object sender, IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel e)
        {
            // Click on a status group; the argument is the group model with its additional info,
            // not a single order item.
            RaiseEvent(KitchenProductsByStatusItemClickKey, "KitchenProductsByStatusItemClick", sender, new ModelEventArgs<IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel>(e));
        }

        /// <summary>
        ///     Действие - сделать клик по элементу вида в виде группы с продуктами одного статуса
        /// </summary>
        public static void OnKitchenProductsByStatusItemClick(object sender, RoutedEventArgs e)
        {
            // Routed overload for the group click; the generic argument names the group model
            // type.
            RaiseRoutedEvent<IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel>(KitchenProductsByStatusItemClickKey, "KitchenProductsByStatusItemClick", sender, e);
        }

        /// <summary>
        ///     Действие - сделать клик по элементу вида в виде группы с продуктами одного статуса
        /// </summary>
        public static void OnKitchenProductsByStatusItemClick(object sender)
        {
            // Sender-only overload for the group click.
            RaiseEvent(KitchenProductsByStatusItemClickKey, "KitchenProductsByStatusItemClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive ModelEventArgs of the group model type, keyed by
        /// KitchenProductsByStatusItemClickKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel>> KitchenProductsByStatusItemClick
        {
            add { AddHandler(KitchenProductsByStatusItemClickKey, value); }
            remove { RemoveHandler(KitchenProductsByStatusItemClickKey, value); }
        }

        /// <summary>
        /// Internal preview path for the group click.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel>> PreviewKitchenProductsByStatusItemClick
        {
            add { AddPreviewHandler(KitchenProductsByStatusItemClickKey, value); }
            remove { RemovePreviewHandler(KitchenProductsByStatusItemClickKey, value); }
        }

        /// <summary>
        ///     Действие - зафиксирован MouseUp над областью элемента продукта
        /// </summary>
        public static void OnKitchenProductItemMouseUp(object sender, IKitchenBlockOrderItemModel e)
        {
            // Mouse-up over a product element, raised under a key separate from the click, so
            // subscribers to the click are not registered for this action and the reverse.
            RaiseEvent(KitchenProductItemMouseUpKey, "KitchenProductItemMouseUp", sender, new ModelEventArgs<IKitchenBlockOrderItemModel>(e));
        }

        /// <summary>
        ///     Действие - зафиксирован MouseUp над областью элемента продукта
        /// </summary>
        public static void OnKitchenProductItemMouseUp(object sender, RoutedEventArgs e)
        {
            // Routed overload for the product mouse-up.
            RaiseRoutedEvent<IKitchenBlockOrderItemModel>(KitchenProductItemMouseUpKey, "KitchenProductItemMouseUp", sender, e);
        }

        /// <summary>
        ///     Действие - зафиксирован MouseUp над областью элемента продукта
        /// </summary>
        public static void OnKitchenProductItemMouseUp(object sender)
        {
            // Sender-only overload for the product mouse-up.
            RaiseEvent(KitchenProductItemMouseUpKey, "KitchenProductItemMouseUp", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event for the product mouse-up, carrying the order item model.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenBlockOrderItemModel>> KitchenProductItemMouseUp
        {
            add { AddHandler(KitchenProductItemMouseUpKey, value); }
            remove { RemoveHandler(KitchenProductItemMouseUpKey, value); }
        }

        /// <summary>
        /// Internal preview path for the product mouse-up.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenBlockOrderItemModel>> PreviewKitchenProductItemMouseUp
        {
            add { AddPreviewHandler(KitchenProductItemMouseUpKey, value); }
            remove { RemovePreviewHandler(KitchenProductItemMouseUpKey, value); }
        }

        /// <summary>
        ///     Действие - сделать клик по элементу кол-ва продукта
        /// </summary>
        public static void OnKitchenProductItemAmountClick(object sender, IKitchenBlockOrderItemModel e)
        {
            // Click on the amount area of a product; it shares the order item model type with the
            // product click but has its own key and name.
            RaiseEvent(KitchenProductItemAmountClickKey, "KitchenProductItemAmountClick", sender, new ModelEventArgs<IKitchenBlockOrderItemModel>(e));
        }

        /// <summary>
        ///     Действие - сделать клик по элементу кол-ва продукта
        /// </summary>
        public static void OnKitchenProductItemAmountClick(object sender, RoutedEventArgs e)
        {
            // Routed overload for the amount click.
            RaiseRoutedEvent<IKitchenBlockOrderItemModel>(KitchenProductItemAmountClickKey, "KitchenProductItemAmountClick", sender, e);
        }

        /// <summary>
        ///     Действие - сделать клик по элементу кол-ва продукта
        /// </summary>
        public static void OnKitchenProductItemAmountClick(object sender)
        {
            // Sender-only overload for the amount click.
            RaiseEvent(KitchenProductItemAmountClickKey, "KitchenProductItemAmountClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event for the amount click, keyed by KitchenProductItemAmountClickKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenBlockOrderItemModel>> KitchenProductItemAmountClick
        {
            add { AddHandler(KitchenProductItemAmountClickKey, value); }
            remove { RemoveHandler(KitchenProductItemAmountClickKey, value); }
        }

        /// <summary>
        /// Internal preview path for the amount click.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenBlockOrderItemModel>> PreviewKitchenProductItemAmountClick
        {
            add { AddPreviewHandler(KitchenProductItemAmountClickKey, value); }
            remove { RemovePreviewHandler(KitchenProductItemAmountClickKey, value); }
        }

        /// <summary>
        ///     Действие - зафиксирован MouseUp над областью элемента кол-ва продукта
        /// </summary>
        public static void OnKitchenProductItemAmountMouseUp(object sender, IKitchenBlockOrderItemModel e)
        {
            // Mouse-up over the amount area, kept apart from the amount click by its own key.
            RaiseEvent(KitchenProductItemAmountMouseUpKey, "KitchenProductItemAmountMouseUp", sender, new ModelEventArgs<IKitchenBlockOrderItemModel>(e));
        }

        /// <summary>
        ///     Действие - зафиксирован MouseUp над областью элемента кол-ва продукта
        /// </summary>
        public static void OnKitchenProductItemAmountMouseUp(object sender, RoutedEventArgs e)
        {
            // Routed overload for the amount mouse-up.
            RaiseRoutedEvent<IKitchenBlockOrderItemModel>(KitchenProductItemAmountMouseUpKey, "KitchenProductItemAmountMouseUp", sender, e);
        }

        /// <summary>
        ///     Действие - зафиксирован MouseUp над областью элемента кол-ва продукта
        /// </summary>
        public static void OnKitchenProductItemAmountMouseUp(object sender)
        {
            // Sender-only overload for the amount mouse-up.
            RaiseEvent(KitchenProductItemAmountMouseUpKey, "KitchenProductItemAmountMouseUp", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event for the amount mouse-up.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenBlockOrderItemModel>> KitchenProductItemAmountMouseUp
        {
            add { AddHandler(KitchenProductItemAmountMouseUpKey, value); }
            remove { RemoveHandler(KitchenProductItemAmountMouseUpKey, value); }
        }

        /// <summary>
        /// Internal preview path for the amount mouse-up.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenBlockOrderItemModel>> PreviewKitchenProductItemAmountMouseUp
        {
            add { AddPreviewHandler(KitchenProductItemAmountMouseUpKey, value); }
            remove { RemovePreviewHandler(KitchenProductItemAmountMouseUpKey, value); }
        }

        /// <summary>
        ///     Действие - сделать клик по элементу блока продуктов с курсом
        /// </summary>
        public static void OnKitchenCourseItemClick(object sender, IKitchenBlockCourseItemModel e)
        {
            // Click on a course block; the model type is IKitchenBlockCourseItemModel, distinct
            // from the order item used by the product actions.
            RaiseEvent(KitchenCourseItemClickKey, "KitchenCourseItemClick", sender, new ModelEventArgs<IKitchenBlockCourseItemModel>(e));
        }

        /// <summary>
        ///     Действие - сделать клик по элементу блока продуктов с курсом
        /// </summary>
        public static void OnKitchenCourseItemClick(object sender, RoutedEventArgs e)
        {
            // Routed overload for the course click, with the course model as the generic argument.
            RaiseRoutedEvent<IKitchenBlockCourseItemModel>(KitchenCourseItemClickKey, "KitchenCourseItemClick", sender, e);
        }

        /// <summary>
        ///     Действие - сделать клик по элементу блока продуктов с курсом
        /// </summary>
        public static void OnKitchenCourseItemClick(object sender)
        {
            // Sender-only overload for the course click.
            RaiseEvent(KitchenCourseItemClickKey, "KitchenCourseItemClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public event for the course click, keyed by KitchenCourseItemClickKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenBlockCourseItemModel>> KitchenCourseItemClick
        {
            add { AddHandler(KitchenCourseItemClickKey, value); }
            remove { RemoveHandler(KitchenCourseItemClickKey, value); }
        }

        /// <summary>
        /// Internal preview path for the course click.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenBlockCourseItemModel>> PreviewKitchenCourseItemClick
        {
            add { AddPreviewHandler(KitchenCourseItemClickKey, value); }
            remove { RemovePreviewHandler(KitchenCourseItemClickKey, value); }
        }

        /// <summary>
        ///     Действие - сделать очистку позиции скролла в виде кухонного дисплея
        /// </summary>
        public static void OnResetKitchenDisplayScrollPosition(object sender, RoutedEventArgs e)
        {
            // Requests a scroll reset on the kitchen display; the caller's RoutedEventArgs go
            // straight to RaiseEvent under ResetKitchenDisplayScrollPositionKey.
            RaiseEvent(ResetKitchenDisplayScrollPositionKey, "ResetKitchenDisplayScrollPosition", sender, e);
        }

        /// <summary>
        ///     Действие - сделать очистку позиции скролла в виде кухонного дисплея
        /// </summary>
        public static void OnResetKitchenDisplayScrollPosition(object sender)
        {
            // Sender-only form of the scroll reset, passing RoutedEventArgsEmpty; subscribers
            // listen under ResetKitchenDisplayScrollPositionKey.
            RaiseEvent(ResetKitchenDisplayScrollPositionKey, "ResetKitchenDisplayScrollPosition", sender, RoutedEventArgsEmpty);
        }

        #endregion
    }
}
