using System;
using System.Windows;
using Brarovo.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {
        #region ResetKitchenDisplayScrollPosition event

        public static event EventHandler<RoutedEventArgs> ResetKitchenDisplayScrollPosition
        {
            // Subscribing and preview subscribing both go through
            // ResetKitchenDisplayScrollPositionKey. The key ties the two handler lists to one
            // event, so the normal and preview pairs must always name the same key.
            add { AddHandler(ResetKitchenDisplayScrollPositionKey, value); }
            remove { RemoveHandler(ResetKitchenDisplayScrollPositionKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewResetKitchenDisplayScrollPosition
        {
            // Preview subscription is internal, so only code in this assembly can attach handlers
            // that see this event before the public ones.
            add { AddPreviewHandler(ResetKitchenDisplayScrollPositionKey, value); }
            remove { RemovePreviewHandler(ResetKitchenDisplayScrollPositionKey, value); }
        }

        #endregion


        #region ScrollDownOnProductsByProductsScreen Event

        /// <summary>
        /// Вызывает событие <see cref="ScrollDownOnProductsByProductsScreen"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnScrollDownOnProductsByProductsScreen(object sender, RoutedEventArgs e)
        {
            // The string passed with the key matches the event name. If the event is renamed, keep
            // the string in step with the new name.
            RaiseEvent(ScrollDownOnProductsByProductsScreenKey, "ScrollDownOnProductsByProductsScreen", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="ScrollDownOnProductsByProductsScreen"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnScrollDownOnProductsByProductsScreen(object sender)
        {
            // When no arguments are given, the shared RoutedEventArgsEmpty instance is passed
            // instead of a new object. Every raise without arguments therefore hands handlers the
            // same instance.
            RaiseEvent(ScrollDownOnProductsByProductsScreenKey, "ScrollDownOnProductsByProductsScreen", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошла прокрутка вниз списка продуктов на товарном экране КДС
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ScrollDownOnProductsByProductsScreen
        {
            add { AddHandler(ScrollDownOnProductsByProductsScreenKey, value); }
            remove { RemoveHandler(ScrollDownOnProductsByProductsScreenKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="ScrollDownOnProductsByProductsScreen"/>
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewScrollDownOnProductsByProductsScreen
        {
            add { AddPreviewHandler(ScrollDownOnProductsByProductsScreenKey, value); }
            remove { RemovePreviewHandler(ScrollDownOnProductsByProductsScreenKey, value); }
        }

        #endregion

        #region ScrollUpOnProductsByProductsScreen Event

        /// <summary>
        /// Вызывает событие <see cref="ScrollUpOnProductsByProductsScreen"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnScrollUpOnProductsByProductsScreen(object sender, RoutedEventArgs e)
        {
            // Same key and name pattern as the scroll-down event. Only the key tells the two
            // directions apart, so the keys must stay distinct.
            RaiseEvent(ScrollUpOnProductsByProductsScreenKey, "ScrollUpOnProductsByProductsScreen", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="ScrollUpOnProductsByProductsScreen"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnScrollUpOnProductsByProductsScreen(object sender)
        {
            // This passes the shared RoutedEventArgsEmpty, the same as the scroll-down overload
            // without arguments.
            RaiseEvent(ScrollUpOnProductsByProductsScreenKey, "ScrollUpOnProductsByProductsScreen", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошла прокрутка вверх списка продуктов на товарном экране КДС
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ScrollUpOnProductsByProductsScreen
        {
            add { AddHandler(ScrollUpOnProductsByProductsScreenKey, value); }
            remove { RemoveHandler(ScrollUpOnProductsByProductsScreenKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="ScrollUpOnProductsByProductsScreen"/>
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewScrollUpOnProductsByProductsScreen
        {
            add { AddPreviewHandler(ScrollUpOnProductsByProductsScreenKey, value); }
            remove { RemovePreviewHandler(ScrollUpOnProductsByProductsScreenKey, value); }
        }

        #endregion

        #region ShowKitchenProductsByOrderScreen Event

        /// <summary>
        /// Вызывает событие <see cref="ShowKitchenProductsByOrderScreen"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShowKitchenProductsByOrderScreen(object sender, RoutedEventArgs e)
        {
            // ShowKitchenProductsByOrderScreen, ShowKitchenProductsByServeScreen and
            // ShowKitchenProductsByProductsScreen each use their own key. A screen that subscribes
            // to one view switch does not receive the others.
            RaiseEvent(ShowKitchenProductsByOrderScreenKey, "ShowKitchenProductsByOrderScreen", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="ShowKitchenProductsByOrderScreen"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnShowKitchenProductsByOrderScreen(object sender)
        {
            RaiseEvent(ShowKitchenProductsByOrderScreenKey, "ShowKitchenProductsByOrderScreen", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Необходимо переключиться на просмотр блюд в порядке заказа в КДС
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowKitchenProductsByOrderScreen
        {
            add { AddHandler(ShowKitchenProductsByOrderScreenKey, value); }
            remove { RemoveHandler(ShowKitchenProductsByOrderScreenKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="ShowKitchenProductsByOrderScreen"/>
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowKitchenProductsByOrderScreen
        {
            add { AddPreviewHandler(ShowKitchenProductsByOrderScreenKey, value); }
            remove { RemovePreviewHandler(ShowKitchenProductsByOrderScreenKey, value); }
        }

        #endregion

        #region ShowKitchenProductsByServeScreen Event

        /// <summary>
        /// Вызывает событие <see cref="ShowKitchenProductsByServeScreen"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShowKitchenProductsByServeScreen(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowKitchenProductsByServeScreenKey, "ShowKitchenProductsByServeScreen", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="ShowKitchenProductsByServeScreen"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnShowKitchenProductsByServeScreen(object sender)
        {
            RaiseEvent(ShowKitchenProductsByServeScreenKey, "ShowKitchenProductsByServeScreen", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Необходимо переключиться на просмотр блюд в порядке подачи в КДС
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowKitchenProductsByServeScreen
        {
            add { AddHandler(ShowKitchenProductsByServeScreenKey, value); }
            remove { RemoveHandler(ShowKitchenProductsByServeScreenKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="ShowKitchenProductsByServeScreen"/>
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowKitchenProductsByServeScreen
        {
            add { AddPreviewHandler(ShowKitchenProductsByServeScreenKey, value); }
            remove { RemovePreviewHandler(ShowKitchenProductsByServeScreenKey, value); }
        }

        #endregion

        #region ShowKitchenProductsByProductsScreen Event

        /// <summary>
        /// Вызывает событие <see cref="ShowKitchenProductsByProductsScreen"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShowKitchenProductsByProductsScreen(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ShowKitchenProductsByProductsScreenKey, "ShowKitchenProductsByProductsScreen", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="ShowKitchenProductsByProductsScreen"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnShowKitchenProductsByProductsScreen(object sender)
        {
            RaiseEvent(ShowKitchenProductsByProductsScreenKey, "ShowKitchenProductsByProductsScreen", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Необходимо переключиться на просмотр блюд по продуктам в КДС
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowKitchenProductsByProductsScreen
        {
            add { AddHandler(ShowKitchenProductsByProductsScreenKey, value); }
            remove { RemoveHandler(ShowKitchenProductsByProductsScreenKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="ShowKitchenProductsByProductsScreen"/>
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowKitchenProductsByProductsScreen
        {
            add { AddPreviewHandler(ShowKitchenProductsByProductsScreenKey, value); }
            remove { RemovePreviewHandler(ShowKitchenProductsByProductsScreenKey, value); }
        }

        #endregion

        #region ShowKitchenItemsGroupActionsPopup Event

        /// <summary>
        /// Вызывает событие <see cref="ShowKitchenItemsGroupActionsPopup"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShowKitchenItemsGroupActionsPopup(object sender, IKitchenBlock e)
        {
            // The block is wrapped in ModelEventArgs<IKitchenBlock>, which matches the handler
            // type of this event. A null block is passed into the wrapper as is.
            RaiseEvent(ShowKitchenItemsGroupActionsPopupKey, "ShowKitchenItemsGroupActionsPopup", sender, new ModelEventArgs<IKitchenBlock>(e));
        }

        /// <summary>
        /// Вызывает событие <see cref="ShowKitchenItemsGroupActionsPopup"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShowKitchenItemsGroupActionsPopup(object sender, RoutedEventArgs e)
        {
            // This overload passes the caller's RoutedEventArgs through RaiseRoutedEvent with
            // IKitchenBlock as the model type. That type must stay the same as the event's
            // ModelEventArgs<IKitchenBlock>.
            RaiseRoutedEvent<IKitchenBlock>(ShowKitchenItemsGroupActionsPopupKey, "ShowKitchenItemsGroupActionsPopup", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="ShowKitchenItemsGroupActionsPopup"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnShowKitchenItemsGroupActionsPopup(object sender)
        {
            // Unlike the two overloads above, this one passes RoutedEventArgsEmpty and no
            // IKitchenBlock, so no block is supplied.
            RaiseEvent(ShowKitchenItemsGroupActionsPopupKey, "ShowKitchenItemsGroupActionsPopup", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Необходимо показать выпадающий список с действиями на экране КДС
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenBlock>> ShowKitchenItemsGroupActionsPopup
        {
            // The handler type here is ModelEventArgs<IKitchenBlock>, not RoutedEventArgs.
            // Subscribers receive the block that the first overload wrapped.
            add { AddHandler(ShowKitchenItemsGroupActionsPopupKey, value); }
            remove { RemoveHandler(ShowKitchenItemsGroupActionsPopupKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="ShowKitchenItemsGroupActionsPopup"/>
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenBlock>> PreviewShowKitchenItemsGroupActionsPopup
        {
            // The preview handlers use the same argument type as the public event and share its
            // key.
            add { AddPreviewHandler(ShowKitchenItemsGroupActionsPopupKey, value); }
            remove { RemovePreviewHandler(ShowKitchenItemsGroupActionsPopupKey, value); }
        }

        #endregion

        #region ShowKitchenDeliveryCommentMessageBoxPopup Event

        /// <summary>
        /// Вызывает событие <see cref="ShowKitchenDeliveryCommentMessageBoxPopup"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShowKitchenDeliveryCommentMessageBoxPopup(object sender, IKitchenBlock e)
        {
            // The delivery-comment popup receives the same IKitchenBlock wrapper as the actions
            // popup. It is kept apart only by its own key and name.
            RaiseEvent(ShowKitchenDeliveryCommentMessageBoxPopupKey, "ShowKitchenDeliveryCommentMessageBoxPopup", sender, new ModelEventArgs<IKitchenBlock>(e));
        }

        /// <summary>
        /// Вызывает событие <see cref="ShowKitchenDeliveryCommentMessageBoxPopup"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShowKitchenDeliveryCommentMessageBoxPopup(object sender, RoutedEventArgs e)
        {
            // The type argument IKitchenBlock must match the event's
            // ModelEventArgs<IKitchenBlock>.
            RaiseRoutedEvent<IKitchenBlock>(ShowKitchenDeliveryCommentMessageBoxPopupKey, "ShowKitchenDeliveryCommentMessageBoxPopup", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="ShowKitchenDeliveryCommentMessageBoxPopup"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnShowKitchenDeliveryCommentMessageBoxPopup(object sender)
        {
            // No block is supplied here; RoutedEventArgsEmpty is passed in its place.
            RaiseEvent(ShowKitchenDeliveryCommentMessageBoxPopupKey, "ShowKitchenDeliveryCommentMessageBoxPopup", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Необходимо показать окно с полной информацией о доставке в КДС
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenBlock>> ShowKitchenDeliveryCommentMessageBoxPopup
        {
            add { AddHandler(ShowKitchenDeliveryCommentMessageBoxPopupKey, value); }
            remove { RemoveHandler(ShowKitchenDeliveryCommentMessageBoxPopupKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="ShowKitchenDeliveryCommentMessageBoxPopup"/>
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenBlock>> PreviewShowKitchenDeliveryCommentMessageBoxPopup
        {
            add { AddPreviewHandler(ShowKitchenDeliveryCommentMessageBoxPopupKey, value); }
            remove { RemovePreviewHandler(ShowKitchenDeliveryCommentMessageBoxPopupKey, value); }
        }

        #endregion

        #region KitchenItemsGroupHeaderMouseUp Event

        /// <summary>
        /// Вызывает событие <see cref="KitchenItemsGroupHeaderMouseUp"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnKitchenItemsGroupHeaderMouseUp(object sender, IKitchenBlock e)
        {
            // The header release carries the IKitchenBlock whose header was released, wrapped in
            // ModelEventArgs.
            RaiseEvent(KitchenItemsGroupHeaderMouseUpKey, "KitchenItemsGroupHeaderMouseUp", sender, new ModelEventArgs<IKitchenBlock>(e));
        }

        /// <summary>
        /// Вызывает событие <see cref="KitchenItemsGroupHeaderMouseUp"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnKitchenItemsGroupHeaderMouseUp(object sender, RoutedEventArgs e)
        {
            // The type argument must match the model type of KitchenItemsGroupHeaderMouseUp.
            RaiseRoutedEvent<IKitchenBlock>(KitchenItemsGroupHeaderMouseUpKey, "KitchenItemsGroupHeaderMouseUp", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="KitchenItemsGroupHeaderMouseUp"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnKitchenItemsGroupHeaderMouseUp(object sender)
        {
            // RoutedEventArgsEmpty is passed here and no block is supplied.
            RaiseEvent(KitchenItemsGroupHeaderMouseUpKey, "KitchenItemsGroupHeaderMouseUp", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// На экране КДС необходимо перейти к подробному просмотру одного из блюд в заказе или блюду из готового заказа
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenBlock>> KitchenItemsGroupHeaderMouseUp
        {
            add { AddHandler(KitchenItemsGroupHeaderMouseUpKey, value); }
            remove { RemoveHandler(KitchenItemsGroupHeaderMouseUpKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="KitchenItemsGroupHeaderMouseUp"/>
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenBlock>> PreviewKitchenItemsGroupHeaderMouseUp
        {
            add { AddPreviewHandler(KitchenItemsGroupHeaderMouseUpKey, value); }
            remove { RemovePreviewHandler(KitchenItemsGroupHeaderMouseUpKey, value); }
        }

        #endregion

        #region SetDishForKitchenProductCounter Event

        /// <summary>
        /// Вызывает событие <see cref="SetDishForKitchenProductCounter"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnSetDishForKitchenProductCounter(object sender, IKitchenProductCounterModel e)
        {
            // The counter model is wrapped in ModelEventArgs<IKitchenProductCounterModel>, so
            // handlers read the counter being set from it.
            RaiseEvent(SetDishForKitchenProductCounterKey, "SetDishForKitchenProductCounter", sender, new ModelEventArgs<IKitchenProductCounterModel>(e));
        }

        /// <summary>
        /// Вызывает событие <see cref="SetDishForKitchenProductCounter"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnSetDishForKitchenProductCounter(object sender, RoutedEventArgs e)
        {
            // The type argument IKitchenProductCounterModel must match the event's argument type.
            RaiseRoutedEvent<IKitchenProductCounterModel>(SetDishForKitchenProductCounterKey, "SetDishForKitchenProductCounter", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="SetDishForKitchenProductCounter"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnSetDishForKitchenProductCounter(object sender)
        {
            // RoutedEventArgsEmpty is passed here and no counter model is supplied.
            RaiseEvent(SetDishForKitchenProductCounterKey, "SetDishForKitchenProductCounter", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Вызывается при попытке установки количества готовых цехом блюд для одного из элементов в шапке КДС
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductCounterModel>> SetDishForKitchenProductCounter
        {
            add { AddHandler(SetDishForKitchenProductCounterKey, value); }
            remove { RemoveHandler(SetDishForKitchenProductCounterKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="SetDishForKitchenProductCounter"/>
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductCounterModel>> PreviewSetDishForKitchenProductCounter
        {
            add { AddPreviewHandler(SetDishForKitchenProductCounterKey, value); }
            remove { RemovePreviewHandler(SetDishForKitchenProductCounterKey, value); }
        }

        #endregion

        #region FocusSelectedSection Event

        /// <summary>
        /// Вызывает событие <see cref="FocusSelectedSection"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnFocusSelectedSection(object sender, IKitchenSectionFilterModel e)
        {
            // The section filter model is wrapped in ModelEventArgs<IKitchenSectionFilterModel>.
            RaiseEvent(FocusSelectedSectionKey, "FocusSelectedSection", sender, new ModelEventArgs<IKitchenSectionFilterModel>(e));
        }

        /// <summary>
        /// Вызывает событие <see cref="FocusSelectedSection"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnFocusSelectedSection(object sender, RoutedEventArgs e)
        {
            // The type argument must match the event's ModelEventArgs<IKitchenSectionFilterModel>.
            RaiseRoutedEvent<IKitchenSectionFilterModel>(FocusSelectedSectionKey, "FocusSelectedSection", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="FocusSelectedSection"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnFocusSelectedSection(object sender)
        {
            // RoutedEventArgsEmpty is passed here and no section model is supplied.
            RaiseEvent(FocusSelectedSectionKey, "FocusSelectedSection", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Необходимо установить фокус ввода на выделенную секцию фильтра КДС
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenSectionFilterModel>> FocusSelectedSection
        {
            add { AddHandler(FocusSelectedSectionKey, value); }
            remove { RemoveHandler(FocusSelectedSectionKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="FocusSelectedSection"/>
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenSectionFilterModel>> PreviewFocusSelectedSection
        {
            add { AddPreviewHandler(FocusSelectedSectionKey, value); }
            remove { RemovePreviewHandler(FocusSelectedSectionKey, value); }
        }

        #endregion

        #region FocusSelectedRegularStatus Event

        /// <summary>
        /// Вызывает событие <see cref="FocusSelectedRegularStatus"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnFocusSelectedRegularStatus(object sender, IKitchenStatusFilterModel e)
        {
            // Regular and Recall status focus take the same IKitchenStatusFilterModel. Only their
            // keys decide which group's handlers run.
            RaiseEvent(FocusSelectedRegularStatusKey, "FocusSelectedRegularStatus", sender, new ModelEventArgs<IKitchenStatusFilterModel>(e));
        }

        /// <summary>
        /// Вызывает событие <see cref="FocusSelectedRegularStatus"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnFocusSelectedRegularStatus(object sender, RoutedEventArgs e)
        {
            // The type argument must match the event's ModelEventArgs<IKitchenStatusFilterModel>.
            RaiseRoutedEvent<IKitchenStatusFilterModel>(FocusSelectedRegularStatusKey, "FocusSelectedRegularStatus", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="FocusSelectedRegularStatus"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnFocusSelectedRegularStatus(object sender)
        {
            // RoutedEventArgsEmpty is passed here and no status model is supplied.
            RaiseEvent(FocusSelectedRegularStatusKey, "FocusSelectedRegularStatus", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Необходимо установить фокус ввода на выделенный статус фильтра в группе обычных статусов КДС
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenStatusFilterModel>> FocusSelectedRegularStatus
        {
            add { AddHandler(FocusSelectedRegularStatusKey, value); }
            remove { RemoveHandler(FocusSelectedRegularStatusKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="FocusSelectedRegularStatus"/>
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenStatusFilterModel>> PreviewFocusSelectedRegularStatus
        {
            add { AddPreviewHandler(FocusSelectedRegularStatusKey, value); }
            remove { RemovePreviewHandler(FocusSelectedRegularStatusKey, value); }
        }

        #endregion

        #region FocusSelectedRecallStatus Event

        /// <summary>
        /// Вызывает событие <see cref="FocusSelectedRecallStatus"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnFocusSelectedRecallStatus(object sender, IKitchenStatusFilterModel e)
        {
            // The key is separate from FocusSelectedRegularStatusKey, so Recall handlers never
            // receive regular-group focus requests.
            RaiseEvent(FocusSelectedRecallStatusKey, "FocusSelectedRecallStatus", sender, new ModelEventArgs<IKitchenStatusFilterModel>(e));
        }

        /// <summary>
        /// Вызывает событие <see cref="FocusSelectedRecallStatus"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnFocusSelectedRecallStatus(object sender, RoutedEventArgs e)
        {
            // The type argument must match the event's ModelEventArgs<IKitchenStatusFilterModel>.
            RaiseRoutedEvent<IKitchenStatusFilterModel>(FocusSelectedRecallStatusKey, "FocusSelectedRecallStatus", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="FocusSelectedRecallStatus"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnFocusSelectedRecallStatus(object sender)
        {
            // RoutedEventArgsEmpty is passed here and no status model is supplied.
            RaiseEvent(FocusSelectedRecallStatusKey, "FocusSelectedRecallStatus", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Необходимо установить фокус ввода на выделенный статус фильтра в группе статусов Recall в КДС
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenStatusFilterModel>> FocusSelectedRecallStatus
        {
            add { AddHandler(FocusSelectedRecallStatusKey, value); }
            remove { RemoveHandler(FocusSelectedRecallStatusKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="FocusSelectedRecallStatus"/>
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenStatusFilterModel>> PreviewFocusSelectedRecallStatus
        {
            add { AddPreviewHandler(FocusSelectedRecallStatusKey, value); }
            remove { RemovePreviewHandler(FocusSelectedRecallStatusKey, value); }
        }

        #endregion

        #region SelectAllSections Event

        /// <summary>
        /// Вызывает событие <see cref="SelectAllSections"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnSelectAllSections(object sender, RoutedEventArgs e)
        {
            // The select-all events carry no model; handlers get only the sender and the
            // RoutedEventArgs.
            RaiseEvent(SelectAllSectionsKey, "SelectAllSections", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="SelectAllSections"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnSelectAllSections(object sender)
        {
            RaiseEvent(SelectAllSectionsKey, "SelectAllSections", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Необходимо выбрать все секции для фильтра на экране КДС
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectAllSections
        {
            add { AddHandler(SelectAllSectionsKey, value); }
            remove { RemoveHandler(SelectAllSectionsKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="SelectAllSections"/>
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSelectAllSections
        {
            add { AddPreviewHandler(SelectAllSectionsKey, value); }
            remove { RemovePreviewHandler(SelectAllSectionsKey, value); }
        }

        #endregion

        #region SelectAllRegularStatuses Event

        /// <summary>
        /// Вызывает событие <see cref="SelectAllRegularStatuses"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnSelectAllRegularStatuses(object sender, RoutedEventArgs e)
        {
            // Regular and Recall select-all events use separate keys, so each status group is
            // selected on its own.
            RaiseEvent(SelectAllRegularStatusesKey, "SelectAllRegularStatuses", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="SelectAllRegularStatuses"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnSelectAllRegularStatuses(object sender)
        {
            RaiseEvent(SelectAllRegularStatusesKey, "SelectAllRegularStatuses", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Необходимо выбрать все статусы в группе обычных статусов на экране КДС
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectAllRegularStatuses
        {
            add { AddHandler(SelectAllRegularStatusesKey, value); }
            remove { RemoveHandler(SelectAllRegularStatusesKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="SelectAllRegularStatuses"/>
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSelectAllRegularStatuses
        {
            add { AddPreviewHandler(SelectAllRegularStatusesKey, value); }
            remove { RemovePreviewHandler(SelectAllRegularStatusesKey, value); }
        }

        #endregion

        #region SelectAllRecallStatuses Event

        /// <summary>
        /// Вызывает событие <see cref="SelectAllRecallStatuses"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnSelectAllRecallStatuses(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SelectAllRecallStatusesKey, "SelectAllRecallStatuses", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="SelectAllRecallStatuses"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnSelectAllRecallStatuses(object sender)
        {
            RaiseEvent(SelectAllRecallStatusesKey, "SelectAllRecallStatuses", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Необходимо выбрать все статусы в группе статусов Recall на экране КДС
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectAllRecallStatuses
        {
            add { AddHandler(SelectAllRecallStatusesKey, value); }
            remove { RemoveHandler(SelectAllRecallStatusesKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="SelectAllRecallStatuses"/>
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSelectAllRecallStatuses
        {
            add { AddPreviewHandler(SelectAllRecallStatusesKey, value); }
            remove { RemovePreviewHandler(SelectAllRecallStatusesKey, value); }
        }

        #endregion

        #region SaveKitchenProductsFilter Event

        /// <summary>
        /// Вызывает событие <see cref="SaveKitchenProductsFilter"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnSaveKitchenProductsFilter(object sender, RoutedEventArgs e)
        {
            // Saving the filter carries no model. Handlers must read the filter state from their
            // own source.
            RaiseEvent(SaveKitchenProductsFilterKey, "SaveKitchenProductsFilter", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="SaveKitchenProductsFilter"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnSaveKitchenProductsFilter(object sender)
        {
            RaiseEvent(SaveKitchenProductsFilterKey, "SaveKitchenProductsFilter", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Необходимо сохранить настройки фильтра КДС
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SaveKitchenProductsFilter
        {
            add { AddHandler(SaveKitchenProductsFilterKey, value); }
            remove { RemoveHandler(SaveKitchenProductsFilterKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="SaveKitchenProductsFilter"/>
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSaveKitchenProductsFilter
        {
            add { AddPreviewHandler(SaveKitchenProductsFilterKey, value); }
            remove { RemovePreviewHandler(SaveKitchenProductsFilterKey, value); }
        }

        #endregion

        #region ChangeNotificationDuration Event

        /// <summary>
        /// Вызывает событие <see cref="ChangeNotificationDuration"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnChangeNotificationDuration(object sender, IKitchenNotificationSettingModel e)
        {
            // ChangeNotificationDuration and IncrementNotificationDuration take the same
            // IKitchenNotificationSettingModel but use different keys. A handler of one is not
            // called when the other is raised.
            RaiseEvent(ChangeNotificationDurationKey, "ChangeNotificationDuration", sender, new ModelEventArgs<IKitchenNotificationSettingModel>(e));
        }

        /// <summary>
        /// Вызывает событие <see cref="ChangeNotificationDuration"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnChangeNotificationDuration(object sender, RoutedEventArgs e)
        {
            // The type argument must match the event's
            // ModelEventArgs<IKitchenNotificationSettingModel>.
            RaiseRoutedEvent<IKitchenNotificationSettingModel>(ChangeNotificationDurationKey, "ChangeNotificationDuration", sender, e);
        }

        /// <summary>
        /// Вызывает событие <see cref="ChangeNotificationDuration"/>
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnChangeNotificationDuration(object sender)
        {
            // RoutedEventArgsEmpty is passed here and no setting model is supplied.
            RaiseEvent(ChangeNotificationDurationKey, "ChangeNotificationDuration", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Необходимо изменить время важного уведомления
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenNotificationSettingModel>> ChangeNotificationDuration
        {
            // Public subscribers to ChangeNotificationDuration attach through the same key as its
            // preview handlers.
            add { AddHandler(ChangeNotificationDurationKey, value); }
            remove { RemoveHandler(ChangeNotificationDurationKey, value); }
        }

        /// <summary>
        /// Запускается до <see cref="ChangeNotificationDuration"/>
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenNotificationSettingModel>> PreviewChangeNotificationDuration
        {
            // The internal preview subscription shares ChangeNotificationDurationKey with the
            // public event.
            add { AddPreviewHandler(ChangeNotificationDurationKey, value); }
            remove { RemovePreviewHandler(ChangeNotificationDurationKey, value); }
        }

        #endregion

        #region IncrementNotificationDuration Event

        /// <summary>
        /// The key is a fresh object, so it matches by reference only and cannot collide with any
        /// other event key. Raising and subscribing must both use this same field.
        /// </summary>
        private static readonly object IncrementNotificationDurationKey = new object();

        /// <summary>
        /// Вызывает событие IncrementNotificationDuration
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnIncrementNotificationDuration(object sender, IKitchenNotificationSettingModel e)
        {
            // The model is wrapped in ModelEventArgs<IKitchenNotificationSettingModel>, the same
            // argument type that ChangeNotificationDuration handlers take. A null model is passed
            // into the wrapper unchanged.
            RaiseEvent(IncrementNotificationDurationKey, "IncrementNotificationDuration", sender, new ModelEventArgs<IKitchenNotificationSettingModel>(e));
        }

        /// <summary>
        /// Вызывает событие IncrementNotificationDuration
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnIncrementNotificationDuration(object sender, RoutedEventArgs e)
        {
            // The type argument names the model type that handlers of this event take. Keep it
            // equal to IKitchenNotificationSettingModel, the type used by the wrapping overload
            // above.
            RaiseRoutedEvent<IKitchenNotificationSettingModel>(IncrementNotificationDurationKey, "IncrementNotificationDuration", sender, e);
        }

        /// <summary>
        /// Вызывает событие IncrementNotificationDuration
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnIncrementNotificationDuration(object sender)
        {
            // This overload passes the shared RoutedEventArgsEmpty instead of a ModelEventArgs, so
            // no model is supplied.
            RaiseEvent(IncrementNotificationDurationKey, "IncrementNotificationDuration", sender, RoutedEventArgsEmpty);
        }

        #endregion
    }
}
