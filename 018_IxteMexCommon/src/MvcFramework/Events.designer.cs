#pragma warning disable 1591

namespace IxteMex.Common.MVCFramework {
    
    
    /// <summary>
    ///  Набор событий.
    /// </summary>
    public static partial class Events {

        /// <summary>
        /// Событие - WaitingToCourierDeliveriesClearFilterSearchString.
        /// </summary>
        public static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries.IWaitingForCourierDeliveriesListModel>> WaitingToCourierDeliveriesClearFilterSearchString
        {
            add
            {
                AddHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries.IWaitingForCourierDeliveriesListModel>>(WaitingToCourierDeliveriesClearFilterSearchStringKey, value);
            }
            remove
            {
                RemoveHandler(WaitingToCourierDeliveriesClearFilterSearchStringKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - WaitingToCourierDeliveriesClearFilterSearchString.
        /// </summary>
        internal static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries.IWaitingForCourierDeliveriesListModel>> PreviewWaitingToCourierDeliveriesClearFilterSearchString
        {
            add
            {
                AddPreviewHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries.IWaitingForCourierDeliveriesListModel>>(WaitingToCourierDeliveriesClearFilterSearchStringKey, value);
            }
            remove
            {
                RemovePreviewHandler(WaitingToCourierDeliveriesClearFilterSearchStringKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - LockUIFromWaitingToCourierDeliveriesScreen.
        /// </summary>
        public static void OnLockUIFromWaitingToCourierDeliveriesScreen(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(LockUIFromWaitingToCourierDeliveriesScreenKey, "LockUIFromWaitingToCourierDeliveriesScreen", sender, e);
        }
        
        /// <summary>
        /// Запуск события - LockUIFromWaitingToCourierDeliveriesScreen.
        /// </summary>
        public static void OnLockUIFromWaitingToCourierDeliveriesScreen(object sender)
        {
            RaiseEvent(LockUIFromWaitingToCourierDeliveriesScreenKey, "LockUIFromWaitingToCourierDeliveriesScreen", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - LockUIFromWaitingToCourierDeliveriesScreen.
        /// </summary>
        public static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> LockUIFromWaitingToCourierDeliveriesScreen
        {
            add
            {
                AddHandler<global::System.Windows.RoutedEventArgs>(LockUIFromWaitingToCourierDeliveriesScreenKey, value);
            }
            remove
            {
                RemoveHandler(LockUIFromWaitingToCourierDeliveriesScreenKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - LockUIFromWaitingToCourierDeliveriesScreen.
        /// </summary>
        internal static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewLockUIFromWaitingToCourierDeliveriesScreen
        {
            add
            {
                AddPreviewHandler<global::System.Windows.RoutedEventArgs>(LockUIFromWaitingToCourierDeliveriesScreenKey, value);
            }
            remove
            {
                RemovePreviewHandler(LockUIFromWaitingToCourierDeliveriesScreenKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - PastOrderCashMemoChequePrint.
        /// </summary>
        public static void OnPastOrderCashMemoChequePrint(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(PastOrderCashMemoChequePrintKey, "PastOrderCashMemoChequePrint", sender, e);
        }
        
        /// <summary>
        /// Запуск события - PastOrderCashMemoChequePrint.
        /// </summary>
        public static void OnPastOrderCashMemoChequePrint(object sender)
        {
            RaiseEvent(PastOrderCashMemoChequePrintKey, "PastOrderCashMemoChequePrint", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - PastOrderCashMemoChequePrint.
        /// </summary>
        public static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PastOrderCashMemoChequePrint
        {
            add
            {
                AddHandler<global::System.Windows.RoutedEventArgs>(PastOrderCashMemoChequePrintKey, value);
            }
            remove
            {
                RemoveHandler(PastOrderCashMemoChequePrintKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - PastOrderCashMemoChequePrint.
        /// </summary>
        internal static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewPastOrderCashMemoChequePrint
        {
            add
            {
                AddPreviewHandler<global::System.Windows.RoutedEventArgs>(PastOrderCashMemoChequePrintKey, value);
            }
            remove
            {
                RemovePreviewHandler(PastOrderCashMemoChequePrintKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - SearchAnotherPastOrder.
        /// </summary>
        public static void OnSearchAnotherPastOrder(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(SearchAnotherPastOrderKey, "SearchAnotherPastOrder", sender, e);
        }
        
        /// <summary>
        /// Запуск события - SearchAnotherPastOrder.
        /// </summary>
        public static void OnSearchAnotherPastOrder(object sender)
        {
            RaiseEvent(SearchAnotherPastOrderKey, "SearchAnotherPastOrder", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - SearchAnotherPastOrder.
        /// </summary>
        public static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> SearchAnotherPastOrder
        {
            add
            {
                AddHandler<global::System.Windows.RoutedEventArgs>(SearchAnotherPastOrderKey, value);
            }
            remove
            {
                RemoveHandler(SearchAnotherPastOrderKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - SearchAnotherPastOrder.
        /// </summary>
        internal static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewSearchAnotherPastOrder
        {
            add
            {
                AddPreviewHandler<global::System.Windows.RoutedEventArgs>(SearchAnotherPastOrderKey, value);
            }
            remove
            {
                RemovePreviewHandler(SearchAnotherPastOrderKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - PastOrderReturn.
        /// </summary>
        public static void OnPastOrderReturn(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(PastOrderReturnKey, "PastOrderReturn", sender, e);
        }
        
        /// <summary>
        /// Запуск события - PastOrderReturn.
        /// </summary>
        public static void OnPastOrderReturn(object sender)
        {
            RaiseEvent(PastOrderReturnKey, "PastOrderReturn", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - PastOrderReturn.
        /// </summary>
        public static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PastOrderReturn
        {
            add
            {
                AddHandler<global::System.Windows.RoutedEventArgs>(PastOrderReturnKey, value);
            }
            remove
            {
                RemoveHandler(PastOrderReturnKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - PastOrderReturn.
        /// </summary>
        internal static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewPastOrderReturn
        {
            add
            {
                AddPreviewHandler<global::System.Windows.RoutedEventArgs>(PastOrderReturnKey, value);
            }
            remove
            {
                RemovePreviewHandler(PastOrderReturnKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - PastOrderSelected.
        /// </summary>
        public static void OnPastOrderSelected(object sender, global::IxteMex.Common.MVCFramework.ModelInterfaces.IClosedOrderBaseModel e)
        {
            RaiseEvent(PastOrderSelectedKey, "PastOrderSelected", sender, new ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IClosedOrderBaseModel>(e));
        }
        
        /// <summary>
        /// Запуск события - PastOrderSelected.
        /// </summary>
        public static void OnPastOrderSelected(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<global::IxteMex.Common.MVCFramework.ModelInterfaces.IClosedOrderBaseModel>(PastOrderSelectedKey, "PastOrderSelected", sender, e);
        }
        
        /// <summary>
        /// Запуск события - PastOrderSelected.
        /// </summary>
        public static void OnPastOrderSelected(object sender)
        {
            RaiseEvent(PastOrderSelectedKey, "PastOrderSelected", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - PastOrderSelected.
        /// </summary>
        public static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IClosedOrderBaseModel>> PastOrderSelected
        {
            add
            {
                AddHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IClosedOrderBaseModel>>(PastOrderSelectedKey, value);
            }
            remove
            {
                RemoveHandler(PastOrderSelectedKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - PastOrderSelected.
        /// </summary>
        internal static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IClosedOrderBaseModel>> PreviewPastOrderSelected
        {
            add
            {
                AddPreviewHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IClosedOrderBaseModel>>(PastOrderSelectedKey, value);
            }
            remove
            {
                RemovePreviewHandler(PastOrderSelectedKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - StopListProductAmountEditPopupAddToStopList.
        /// </summary>
        public static void OnStopListProductAmountEditPopupAddToStopList(object sender, global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel e)
        {
            RaiseEvent(StopListProductAmountEditPopupAddToStopListKey, "StopListProductAmountEditPopupAddToStopList", sender, new ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>(e));
        }
        
        /// <summary>
        /// Запуск события - StopListProductAmountEditPopupAddToStopList.
        /// </summary>
        public static void OnStopListProductAmountEditPopupAddToStopList(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>(StopListProductAmountEditPopupAddToStopListKey, "StopListProductAmountEditPopupAddToStopList", sender, e);
        }
        
        /// <summary>
        /// Запуск события - StopListProductAmountEditPopupAddToStopList.
        /// </summary>
        public static void OnStopListProductAmountEditPopupAddToStopList(object sender)
        {
            RaiseEvent(StopListProductAmountEditPopupAddToStopListKey, "StopListProductAmountEditPopupAddToStopList", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - StopListProductAmountEditPopupAddToStopList.
        /// </summary>
        public static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>> StopListProductAmountEditPopupAddToStopList
        {
            add
            {
                AddHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>>(StopListProductAmountEditPopupAddToStopListKey, value);
            }
            remove
            {
                RemoveHandler(StopListProductAmountEditPopupAddToStopListKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - StopListProductAmountEditPopupAddToStopList.
        /// </summary>
        internal static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>> PreviewStopListProductAmountEditPopupAddToStopList
        {
            add
            {
                AddPreviewHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>>(StopListProductAmountEditPopupAddToStopListKey, value);
            }
            remove
            {
                RemovePreviewHandler(StopListProductAmountEditPopupAddToStopListKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - StopListProductAmountEditPopupRemoveFromStopList.
        /// </summary>
        public static void OnStopListProductAmountEditPopupRemoveFromStopList(object sender, global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel e)
        {
            RaiseEvent(StopListProductAmountEditPopupRemoveFromStopListKey, "StopListProductAmountEditPopupRemoveFromStopList", sender, new ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>(e));
        }
        
        /// <summary>
        /// Запуск события - StopListProductAmountEditPopupRemoveFromStopList.
        /// </summary>
        public static void OnStopListProductAmountEditPopupRemoveFromStopList(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>(StopListProductAmountEditPopupRemoveFromStopListKey, "StopListProductAmountEditPopupRemoveFromStopList", sender, e);
        }
        
        /// <summary>
        /// Запуск события - StopListProductAmountEditPopupRemoveFromStopList.
        /// </summary>
        public static void OnStopListProductAmountEditPopupRemoveFromStopList(object sender)
        {
            RaiseEvent(StopListProductAmountEditPopupRemoveFromStopListKey, "StopListProductAmountEditPopupRemoveFromStopList", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - StopListProductAmountEditPopupRemoveFromStopList.
        /// </summary>
        public static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>> StopListProductAmountEditPopupRemoveFromStopList
        {
            add
            {
                AddHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>>(StopListProductAmountEditPopupRemoveFromStopListKey, value);
            }
            remove
            {
                RemoveHandler(StopListProductAmountEditPopupRemoveFromStopListKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - StopListProductAmountEditPopupRemoveFromStopList.
        /// </summary>
        internal static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>> PreviewStopListProductAmountEditPopupRemoveFromStopList
        {
            add
            {
                AddPreviewHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>>(StopListProductAmountEditPopupRemoveFromStopListKey, value);
            }
            remove
            {
                RemovePreviewHandler(StopListProductAmountEditPopupRemoveFromStopListKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - StopListProductAmountEditPopupAmountSelected.
        /// </summary>
        public static void OnStopListProductAmountEditPopupAmountSelected(object sender, global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel e)
        {
            RaiseEvent(StopListProductAmountEditPopupAmountSelectedKey, "StopListProductAmountEditPopupAmountSelected", sender, new ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>(e));
        }
        
        /// <summary>
        /// Запуск события - StopListProductAmountEditPopupAmountSelected.
        /// </summary>
        public static void OnStopListProductAmountEditPopupAmountSelected(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>(StopListProductAmountEditPopupAmountSelectedKey, "StopListProductAmountEditPopupAmountSelected", sender, e);
        }
        
        /// <summary>
        /// Запуск события - StopListProductAmountEditPopupAmountSelected.
        /// </summary>
        public static void OnStopListProductAmountEditPopupAmountSelected(object sender)
        {
            RaiseEvent(StopListProductAmountEditPopupAmountSelectedKey, "StopListProductAmountEditPopupAmountSelected", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - StopListProductAmountEditPopupAmountSelected.
        /// </summary>
        public static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>> StopListProductAmountEditPopupAmountSelected
        {
            add
            {
                AddHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>>(StopListProductAmountEditPopupAmountSelectedKey, value);
            }
            remove
            {
                RemoveHandler(StopListProductAmountEditPopupAmountSelectedKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - StopListProductAmountEditPopupAmountSelected.
        /// </summary>
        internal static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>> PreviewStopListProductAmountEditPopupAmountSelected
        {
            add
            {
                AddPreviewHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.IStopListProductAmountEditModel>>(StopListProductAmountEditPopupAmountSelectedKey, value);
            }
            remove
            {
                RemovePreviewHandler(StopListProductAmountEditPopupAmountSelectedKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - ClearStopList.
        /// </summary>
        public static void OnClearStopList(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(ClearStopListKey, "ClearStopList", sender, e);
        }
        
        /// <summary>
        /// Запуск события - ClearStopList.
        /// </summary>
        public static void OnClearStopList(object sender)
        {
            RaiseEvent(ClearStopListKey, "ClearStopList", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - ClearStopList.
        /// </summary>
        public static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> ClearStopList
        {
            add
            {
                AddHandler<global::System.Windows.RoutedEventArgs>(ClearStopListKey, value);
            }
            remove
            {
                RemoveHandler(ClearStopListKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - ClearStopList.
        /// </summary>
        internal static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewClearStopList
        {
            add
            {
                AddPreviewHandler<global::System.Windows.RoutedEventArgs>(ClearStopListKey, value);
            }
            remove
            {
                RemovePreviewHandler(ClearStopListKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - SearchItemEditButtonClick.
        /// </summary>
        public static void OnSearchItemEditButtonClick(object sender, global::IxteMex.Common.MVCFramework.ModelInterfaces.Search.IStringSearchItemModel e)
        {
            RaiseEvent(SearchItemEditButtonClickKey, "SearchItemEditButtonClick", sender, new ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.Search.IStringSearchItemModel>(e));
        }
        
        /// <summary>
        /// Запуск события - SearchItemEditButtonClick.
        /// </summary>
        public static void OnSearchItemEditButtonClick(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<global::IxteMex.Common.MVCFramework.ModelInterfaces.Search.IStringSearchItemModel>(SearchItemEditButtonClickKey, "SearchItemEditButtonClick", sender, e);
        }
        
        /// <summary>
        /// Запуск события - SearchItemEditButtonClick.
        /// </summary>
        public static void OnSearchItemEditButtonClick(object sender)
        {
            RaiseEvent(SearchItemEditButtonClickKey, "SearchItemEditButtonClick", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - SearchItemEditButtonClick.
        /// </summary>
        public static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.Search.IStringSearchItemModel>> SearchItemEditButtonClick
        {
            add
            {
                AddHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.Search.IStringSearchItemModel>>(SearchItemEditButtonClickKey, value);
            }
            remove
            {
                RemoveHandler(SearchItemEditButtonClickKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - SearchItemEditButtonClick.
        /// </summary>
        internal static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.Search.IStringSearchItemModel>> PreviewSearchItemEditButtonClick
        {
            add
            {
                AddPreviewHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.Search.IStringSearchItemModel>>(SearchItemEditButtonClickKey, value);
            }
            remove
            {
                RemovePreviewHandler(SearchItemEditButtonClickKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - AddDeliveryDefaultGuest.
        /// </summary>
        public static void OnAddDeliveryDefaultGuest(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(AddDeliveryDefaultGuestKey, "AddDeliveryDefaultGuest", sender, e);
        }
        
        /// <summary>
        /// Запуск события - AddDeliveryDefaultGuest.
        /// </summary>
        public static void OnAddDeliveryDefaultGuest(object sender)
        {
            RaiseEvent(AddDeliveryDefaultGuestKey, "AddDeliveryDefaultGuest", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - AddDeliveryDefaultGuest.
        /// </summary>
        public static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> AddDeliveryDefaultGuest
        {
            add
            {
                AddHandler<global::System.Windows.RoutedEventArgs>(AddDeliveryDefaultGuestKey, value);
            }
            remove
            {
                RemoveHandler(AddDeliveryDefaultGuestKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - AddDeliveryDefaultGuest.
        /// </summary>
        internal static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewAddDeliveryDefaultGuest
        {
            add
            {
                AddPreviewHandler<global::System.Windows.RoutedEventArgs>(AddDeliveryDefaultGuestKey, value);
            }
            remove
            {
                RemovePreviewHandler(AddDeliveryDefaultGuestKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - CloseInputDiscountCardNumber.
        /// </summary>
        public static void OnCloseInputDiscountCardNumber(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(CloseInputDiscountCardNumberKey, "CloseInputDiscountCardNumber", sender, e);
        }
        
        /// <summary>
        /// Запуск события - CloseInputDiscountCardNumber.
        /// </summary>
        public static void OnCloseInputDiscountCardNumber(object sender)
        {
            RaiseEvent(CloseInputDiscountCardNumberKey, "CloseInputDiscountCardNumber", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - CloseInputDiscountCardNumber.
        /// </summary>
        public static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> CloseInputDiscountCardNumber
        {
            add
            {
                AddHandler<global::System.Windows.RoutedEventArgs>(CloseInputDiscountCardNumberKey, value);
            }
            remove
            {
                RemoveHandler(CloseInputDiscountCardNumberKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - CloseInputDiscountCardNumber.
        /// </summary>
        internal static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewCloseInputDiscountCardNumber
        {
            add
            {
                AddPreviewHandler<global::System.Windows.RoutedEventArgs>(CloseInputDiscountCardNumberKey, value);
            }
            remove
            {
                RemovePreviewHandler(CloseInputDiscountCardNumberKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - SearchCustomerDiscountCard.
        /// </summary>
        public static void OnSearchCustomerDiscountCard(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(SearchCustomerDiscountCardKey, "SearchCustomerDiscountCard", sender, e);
        }
        
        /// <summary>
        /// Запуск события - SearchCustomerDiscountCard.
        /// </summary>
        public static void OnSearchCustomerDiscountCard(object sender)
        {
            RaiseEvent(SearchCustomerDiscountCardKey, "SearchCustomerDiscountCard", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - SearchCustomerDiscountCard.
        /// </summary>
        public static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> SearchCustomerDiscountCard
        {
            add
            {
                AddHandler<global::System.Windows.RoutedEventArgs>(SearchCustomerDiscountCardKey, value);
            }
            remove
            {
                RemoveHandler(SearchCustomerDiscountCardKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - SearchCustomerDiscountCard.
        /// </summary>
        internal static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewSearchCustomerDiscountCard
        {
            add
            {
                AddPreviewHandler<global::System.Windows.RoutedEventArgs>(SearchCustomerDiscountCardKey, value);
            }
            remove
            {
                RemovePreviewHandler(SearchCustomerDiscountCardKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - NewCustomerDiscountCard.
        /// </summary>
        public static void OnNewCustomerDiscountCard(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(NewCustomerDiscountCardKey, "NewCustomerDiscountCard", sender, e);
        }
        
        /// <summary>
        /// Запуск события - NewCustomerDiscountCard.
        /// </summary>
        public static void OnNewCustomerDiscountCard(object sender)
        {
            RaiseEvent(NewCustomerDiscountCardKey, "NewCustomerDiscountCard", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - NewCustomerDiscountCard.
        /// </summary>
        public static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> NewCustomerDiscountCard
        {
            add
            {
                AddHandler<global::System.Windows.RoutedEventArgs>(NewCustomerDiscountCardKey, value);
            }
            remove
            {
                RemoveHandler(NewCustomerDiscountCardKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - NewCustomerDiscountCard.
        /// </summary>
        internal static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewNewCustomerDiscountCard
        {
            add
            {
                AddPreviewHandler<global::System.Windows.RoutedEventArgs>(NewCustomerDiscountCardKey, value);
            }
            remove
            {
                RemovePreviewHandler(NewCustomerDiscountCardKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - ShowCustomerInfo.
        /// </summary>
        public static void OnShowCustomerInfo(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(ShowCustomerInfoKey, "ShowCustomerInfo", sender, e);
        }
        
        /// <summary>
        /// Запуск события - ShowCustomerInfo.
        /// </summary>
        public static void OnShowCustomerInfo(object sender)
        {
            RaiseEvent(ShowCustomerInfoKey, "ShowCustomerInfo", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - ShowCustomerInfo.
        /// </summary>
        public static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> ShowCustomerInfo
        {
            add
            {
                AddHandler<global::System.Windows.RoutedEventArgs>(ShowCustomerInfoKey, value);
            }
            remove
            {
                RemoveHandler(ShowCustomerInfoKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - ShowCustomerInfo.
        /// </summary>
        internal static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewShowCustomerInfo
        {
            add
            {
                AddPreviewHandler<global::System.Windows.RoutedEventArgs>(ShowCustomerInfoKey, value);
            }
            remove
            {
                RemovePreviewHandler(ShowCustomerInfoKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - SplitProductEqualParts.
        /// </summary>
        public static void OnSplitProductEqualParts(object sender, global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel e)
        {
            RaiseEvent(SplitProductEqualPartsKey, "SplitProductEqualParts", sender, new ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel>(e));
        }
        
        /// <summary>
        /// Запуск события - SplitProductEqualParts.
        /// </summary>
        public static void OnSplitProductEqualParts(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel>(SplitProductEqualPartsKey, "SplitProductEqualParts", sender, e);
        }
        
        /// <summary>
        /// Запуск события - SplitProductEqualParts.
        /// </summary>
        public static void OnSplitProductEqualParts(object sender)
        {
            RaiseEvent(SplitProductEqualPartsKey, "SplitProductEqualParts", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - SplitProductEqualParts.
        /// </summary>
        public static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel>> SplitProductEqualParts
        {
            add
            {
                AddHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel>>(SplitProductEqualPartsKey, value);
            }
            remove
            {
                RemoveHandler(SplitProductEqualPartsKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - SplitProductEqualParts.
        /// </summary>
        internal static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel>> PreviewSplitProductEqualParts
        {
            add
            {
                AddPreviewHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel>>(SplitProductEqualPartsKey, value);
            }
            remove
            {
                RemovePreviewHandler(SplitProductEqualPartsKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - SplitProductUnequalParts.
        /// </summary>
        public static void OnSplitProductUnequalParts(object sender, global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel e)
        {
            RaiseEvent(SplitProductUnequalPartsKey, "SplitProductUnequalParts", sender, new ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel>(e));
        }
        
        /// <summary>
        /// Запуск события - SplitProductUnequalParts.
        /// </summary>
        public static void OnSplitProductUnequalParts(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel>(SplitProductUnequalPartsKey, "SplitProductUnequalParts", sender, e);
        }
        
        /// <summary>
        /// Запуск события - SplitProductUnequalParts.
        /// </summary>
        public static void OnSplitProductUnequalParts(object sender)
        {
            RaiseEvent(SplitProductUnequalPartsKey, "SplitProductUnequalParts", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - SplitProductUnequalParts.
        /// </summary>
        public static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel>> SplitProductUnequalParts
        {
            add
            {
                AddHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel>>(SplitProductUnequalPartsKey, value);
            }
            remove
            {
                RemoveHandler(SplitProductUnequalPartsKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - SplitProductUnequalParts.
        /// </summary>
        internal static event global::System.EventHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel>> PreviewSplitProductUnequalParts
        {
            add
            {
                AddPreviewHandler<ModelEventArgs<global::IxteMex.Common.MVCFramework.ModelInterfaces.ISplitProductModel>>(SplitProductUnequalPartsKey, value);
            }
            remove
            {
                RemovePreviewHandler(SplitProductUnequalPartsKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - UnbindCustomer.
        /// </summary>
        public static void OnUnbindCustomer(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(UnbindCustomerKey, "UnbindCustomer", sender, e);
        }
        
        /// <summary>
        /// Запуск события - UnbindCustomer.
        /// </summary>
        public static void OnUnbindCustomer(object sender)
        {
            RaiseEvent(UnbindCustomerKey, "UnbindCustomer", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - UnbindCustomer.
        /// </summary>
        public static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> UnbindCustomer
        {
            add
            {
                AddHandler<global::System.Windows.RoutedEventArgs>(UnbindCustomerKey, value);
            }
            remove
            {
                RemoveHandler(UnbindCustomerKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - UnbindCustomer.
        /// </summary>
        internal static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewUnbindCustomer
        {
            add
            {
                AddPreviewHandler<global::System.Windows.RoutedEventArgs>(UnbindCustomerKey, value);
            }
            remove
            {
                RemovePreviewHandler(UnbindCustomerKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - RegisterPhoneAndCardPair.
        /// </summary>
        public static void OnRegisterPhoneAndCardPair(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(RegisterPhoneAndCardPairKey, "RegisterPhoneAndCardPair", sender, e);
        }
        
        /// <summary>
        /// Запуск события - RegisterPhoneAndCardPair.
        /// </summary>
        public static void OnRegisterPhoneAndCardPair(object sender)
        {
            RaiseEvent(RegisterPhoneAndCardPairKey, "RegisterPhoneAndCardPair", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - RegisterPhoneAndCardPair.
        /// </summary>
        public static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> RegisterPhoneAndCardPair
        {
            add
            {
                AddHandler<global::System.Windows.RoutedEventArgs>(RegisterPhoneAndCardPairKey, value);
            }
            remove
            {
                RemoveHandler(RegisterPhoneAndCardPairKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - RegisterPhoneAndCardPair.
        /// </summary>
        internal static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewRegisterPhoneAndCardPair
        {
            add
            {
                AddPreviewHandler<global::System.Windows.RoutedEventArgs>(RegisterPhoneAndCardPairKey, value);
            }
            remove
            {
                RemovePreviewHandler(RegisterPhoneAndCardPairKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - ActivatePhoneAndCardByCode.
        /// </summary>
        public static void OnActivatePhoneAndCardByCode(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(ActivatePhoneAndCardByCodeKey, "ActivatePhoneAndCardByCode", sender, e);
        }
        
        /// <summary>
        /// Запуск события - ActivatePhoneAndCardByCode.
        /// </summary>
        public static void OnActivatePhoneAndCardByCode(object sender)
        {
            RaiseEvent(ActivatePhoneAndCardByCodeKey, "ActivatePhoneAndCardByCode", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Событие - ActivatePhoneAndCardByCode.
        /// </summary>
        public static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> ActivatePhoneAndCardByCode
        {
            add
            {
                AddHandler<global::System.Windows.RoutedEventArgs>(ActivatePhoneAndCardByCodeKey, value);
            }
            remove
            {
                RemoveHandler(ActivatePhoneAndCardByCodeKey, value);
            }
        }
        
        /// <summary>
        /// Событие в фазе предварительного обзора - ActivatePhoneAndCardByCode.
        /// </summary>
        internal static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewActivatePhoneAndCardByCode
        {
            add
            {
                AddPreviewHandler<global::System.Windows.RoutedEventArgs>(ActivatePhoneAndCardByCodeKey, value);
            }
            remove
            {
                RemovePreviewHandler(ActivatePhoneAndCardByCodeKey, value);
            }
        }
        
        /// <summary>
        /// Запуск события - ReplenishBraratroNetCard.
        /// </summary>
        public static void OnReplenishBraratroNetCard(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RaiseEvent(ReplenishBraratroNetCardKey, "ReplenishBraratroNetCard", sender, e);
        }
    }
}
#pragma warning restore 1591
