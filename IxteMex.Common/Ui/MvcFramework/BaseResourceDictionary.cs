namespace IxteMex.Common.Ui.MvcFramework
{
	using System;
	using System.Diagnostics;
	using System.Windows;

	/// <summary> Базовый класс словарей ресурсов MVVM-приложения. </summary>
	[DebuggerStepThrough]
	public class BaseResourceDictionary : ResourceDictionary
	{
		/// <summary> Загружает события. </summary>
		protected void OnGoBack(object sender, RoutedEventArgs e) { Events.OnGoBack(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOpenPersonalSession(object sender, RoutedEventArgs e) { Events.OnOpenPersonalSession(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnClosePersonalSession(object sender, RoutedEventArgs e) { Events.OnClosePersonalSession(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeRole(object sender, RoutedEventArgs e) { Events.OnChangeRole(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnNavigateToOrdersView(object sender, RoutedEventArgs e) { Events.OnNavigateToOrdersView(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnRefreshPersonalPage(object sender, RoutedEventArgs e) { Events.OnRefreshPersonalPage(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowIncentiveProgramDetails(object sender, RoutedEventArgs e) { Events.OnShowIncentiveProgramDetails(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowTooltip(object sender, RoutedEventArgs e) { Events.OnShowTooltip(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnLayoutClick(object sender, RoutedEventArgs e) { Events.OnLayoutClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnKeyboardOpened(object sender, EventArgs e) { Events.OnKeyboardOpened(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnKeyboardClosed(object sender, EventArgs e) { Events.OnKeyboardClosed(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOpenInternalKeyboard(object sender, RoutedEventArgs e) { Events.OnOpenInternalKeyboard(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDateTimeDialogOk(object sender, RoutedEventArgs e) { Events.OnDateTimeDialogOk(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDateTimeDialogAdditionalButtonClick(object sender, RoutedEventArgs e) { Events.OnDateTimeDialogAdditionalButtonClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnTimeSpanDialogOk(object sender, RoutedEventArgs e) { Events.OnTimeSpanDialogOk(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnTimeSpanDialogByDefault(object sender, RoutedEventArgs e) { Events.OnTimeSpanDialogByDefault(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnPayInOutOk(object sender, RoutedEventArgs e) { Events.OnPayInOutOk(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPayInOutExactSum(object sender, RoutedEventArgs e) { Events.OnPayInOutExactSum(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEdelweissGuestSelected(object sender, RoutedEventArgs e) { Events.OnEdelweissGuestSelected(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnSelectPayInOutContragent(object sender, RoutedEventArgs e) { Events.OnSelectPayInOutContragent(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnRestartApplication(object sender, RoutedEventArgs e) { Events.OnRestartApplication(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnIgnoreError(object sender, RoutedEventArgs e) { Events.OnIgnoreError(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnSwitchToSectionSchemaClick(object sender, RoutedEventArgs e) { Events.OnSwitchToSectionSchemaClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSwitchToByWaiterClick(object sender, RoutedEventArgs e) { Events.OnSwitchToByWaiterClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSwitchToTabsByWaiterClick(object sender, RoutedEventArgs e) { Events.OnSwitchToTabsByWaiterClick(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnSwitchToAllTablesClick(object sender, RoutedEventArgs e) { Events.OnSwitchToAllTablesClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSwitchToAdditionalOperations(object sender, RoutedEventArgs e) { Events.OnSwitchToAdditionalOperations(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBeforeSwitchToAdditionalOperationsFromReserveEdit(object sender, RoutedEventArgs e) { Events.OnBeforeSwitchToAdditionalOperationsFromReserveEdit(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnLockUI(object sender, RoutedEventArgs e) { Events.OnLockUI(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnLockUIWithCheckAuthType(object sender, RoutedEventArgs e) { Events.OnLockUIWithCheckAuthType(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnUnlockUI(object sender, RoutedEventArgs e) { Events.OnUnlockUI(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOpenTechSupportInfo(object sender, RoutedEventArgs e) { Events.OnOpenTechSupportInfo(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBeforeLockUIByTimer(object sender, RoutedEventArgs e) { Events.OnBeforeLockUIByTimer(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBeforeLockUIByKey(object sender, RoutedEventArgs e) { Events.OnBeforeLockUIByKey(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReserveBlockUI(object sender, RoutedEventArgs e) { Events.OnReserveBlockUI(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnShowReservesClick(object sender, RoutedEventArgs e) { Events.OnShowReservesClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCarryOverOrderClick(object sender, RoutedEventArgs e) { Events.OnCarryOverOrderClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCarryOverOrderOperation(object sender, RoutedEventArgs e) { Events.OnCarryOverOrderOperation(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnDeleteOrderClick(object sender, RoutedEventArgs e) { Events.OnDeleteOrderClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBillOrderClick(object sender, RoutedEventArgs e) { Events.OnBillOrderClick(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnPayOrderOnWaiterClick(object sender, RoutedEventArgs e) { Events.OnPayOrderOnWaiterClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFastChequeClick(object sender, RoutedEventArgs e) { Events.OnFastChequeClick(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnTableClick(object sender, RoutedEventArgs e) { Events.OnTableClick(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnOrderClick(object sender, RoutedEventArgs e) { Events.OnOrderClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnWaiterClick(object sender, RoutedEventArgs e) { Events.OnWaiterClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnWaiterSwitchToByTablesClick(object sender, RoutedEventArgs e) { Events.OnWaiterSwitchToByTablesClick(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnWaiterSlotGroupClick(object sender, RoutedEventArgs e) { Events.OnWaiterSlotGroupClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnWaiterSlotGroupFlushClick(object sender, RoutedEventArgs e) { Events.OnWaiterSlotGroupFlushClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowAllWaiterOrdersClick(object sender, RoutedEventArgs e) { Events.OnShowAllWaiterOrdersClick(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnAllWaiterOrdersOrderClick(object sender, RoutedEventArgs e) { Events.OnAllWaiterOrdersOrderClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAllWaiterOrdersAddOrder(object sender, RoutedEventArgs e) { Events.OnAllWaiterOrdersAddOrder(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAllWaiterOrdersDeleteOrder(object sender, RoutedEventArgs e) { Events.OnAllWaiterOrdersDeleteOrder(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnSelectAllTables(object sender, RoutedEventArgs e) { Events.OnSelectAllTables(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnColorTableClick(object sender, RoutedEventArgs e) { Events.OnColorTableClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompleteTablesSelection(object sender, RoutedEventArgs e) { Events.OnCompleteTablesSelection(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnTableMouseHold(object sender, RoutedEventArgs e) { Events.OnTableMouseHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnTableTouchHold(object sender, RoutedEventArgs e) { Events.OnTableTouchHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChooseAnotherAlertedOrder(object sender, RoutedEventArgs e) { Events.OnChooseAnotherAlertedOrder(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnResetLastChangeTimeByWaiter(object sender, RoutedEventArgs e) { Events.OnResetLastChangeTimeByWaiter(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSplitItem(object sender, RoutedEventArgs e) { Events.OnSplitItem(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnOrderItemMinus(object sender, RoutedEventArgs e) { Events.OnOrderItemMinus(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemPlus(object sender, RoutedEventArgs e) { Events.OnOrderItemPlus(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemCopy(object sender, RoutedEventArgs e) { Events.OnOrderItemCopy(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemDelete(object sender, RoutedEventArgs e) { Events.OnOrderItemDelete(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnOrderItemDeleteByCode(object sender, RoutedEventArgs e) { Events.OnOrderItemDeleteByCode(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemQuantityChange(object sender, RoutedEventArgs e) { Events.OnOrderItemQuantityChange(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemSelectCourse(object sender, RoutedEventArgs e) { Events.OnOrderItemSelectCourse(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemServed(object sender, RoutedEventArgs e) { Events.OnOrderItemServed(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemUnServed(object sender, RoutedEventArgs e) { Events.OnOrderItemUnServed(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemPacked(object sender, RoutedEventArgs e) { Events.OnOrderItemPacked(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemUnPacked(object sender, RoutedEventArgs e) { Events.OnOrderItemUnPacked(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnGroupModifierPartPlus(object sender, RoutedEventArgs e) { Events.OnGroupModifierPartPlus(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGroupModifierPartMinus(object sender, RoutedEventArgs e) { Events.OnGroupModifierPartMinus(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGroupModifierPartClean(object sender, RoutedEventArgs e) { Events.OnGroupModifierPartClean(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGroupModifierEditCancel(object sender, RoutedEventArgs e) { Events.OnGroupModifierEditCancel(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGroupModifierMouseHold(object sender, RoutedEventArgs e) { Events.OnGroupModifierMouseHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGroupModifierTouchHold(object sender, RoutedEventArgs e) { Events.OnGroupModifierTouchHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSetOrderDiscount(object sender, RoutedEventArgs e) { Events.OnSetOrderDiscount(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnPaymentPageUpdateSumsOnView(object sender, RoutedEventArgs e) { Events.OnPaymentPageUpdateSumsOnView(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPrintCashMemoClick(object sender, RoutedEventArgs e) { Events.OnPrintCashMemoClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrganizationDetailsEditClick(object sender, RoutedEventArgs e) { Events.OnOrganizationDetailsEditClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPaymentScreenAddGuestClick(object sender, RoutedEventArgs e) { Events.OnPaymentScreenAddGuestClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPaymentScreenRemoveGuestClick(object sender, RoutedEventArgs e) { Events.OnPaymentScreenRemoveGuestClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnStartTimePayService(object sender, RoutedEventArgs e) { Events.OnStartTimePayService(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnStopTimePayService(object sender, RoutedEventArgs e) { Events.OnStopTimePayService(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnTimePayServiceTimeLimitChange(object sender, RoutedEventArgs e) { Events.OnTimePayServiceTimeLimitChange(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFindProduct(object sender, RoutedEventArgs e) { Events.OnFindProduct(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFindProductPopup(object sender, RoutedEventArgs e) { Events.OnFindProductPopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFastFindProduct(object sender, RoutedEventArgs e) { Events.OnFastFindProduct(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOpenAdvancedProductFind(object sender, RoutedEventArgs e) { Events.OnOpenAdvancedProductFind(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMenuHome(object sender, RoutedEventArgs e) { Events.OnMenuHome(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDrillUp(object sender, RoutedEventArgs e) { Events.OnDrillUp(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowCombos(object sender, RoutedEventArgs e) { Events.OnShowCombos(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowLoyaltyActionsMenu(object sender, RoutedEventArgs e) { Events.OnShowLoyaltyActionsMenu(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDrillDown(object sender, RoutedEventArgs e) { Events.OnDrillDown(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDrillDownInLoyaltyActionGroup(object sender, RoutedEventArgs e) { Events.OnDrillDownInLoyaltyActionGroup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDrillDownInLoyaltyActionComboGroup(object sender, RoutedEventArgs e) { Events.OnDrillDownInLoyaltyActionComboGroup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnProductSelected(object sender, RoutedEventArgs e) { Events.OnProductSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnProductMouseHold(object sender, RoutedEventArgs e) { Events.OnProductMouseHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnProductTouchHold(object sender, RoutedEventArgs e) { Events.OnProductTouchHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFastMenuPageSelected(object sender, RoutedEventArgs e) { Events.OnFastMenuPageSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFastMenuProductSelected(object sender, RoutedEventArgs e) { Events.OnFastMenuProductSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFastMenuProductMouseHold(object sender, RoutedEventArgs e) { Events.OnFastMenuProductMouseHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFastMenuProductTouchHold(object sender, RoutedEventArgs e) { Events.OnFastMenuProductTouchHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFreeProductSelected(object sender, RoutedEventArgs e) { Events.OnFreeProductSelected(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnFastMenuProductGroupSelected(object sender, RoutedEventArgs e) { Events.OnFastMenuProductGroupSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnLoyaltyActionWithProductItemSelected(object sender, RoutedEventArgs e) { Events.OnLoyaltyActionWithProductItemSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnLoyaltyActionWithProductItemMouseHold(object sender, RoutedEventArgs e) { Events.OnLoyaltyActionWithProductItemMouseHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnLoyaltyActionWithProductItemTouchHold(object sender, RoutedEventArgs e) { Events.OnLoyaltyActionWithProductItemTouchHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnLoyaltyActionComboSelected(object sender, RoutedEventArgs e) { Events.OnLoyaltyActionComboSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnLoyaltyActionAvailableComboSelected(object sender, RoutedEventArgs e) { Events.OnLoyaltyActionAvailableComboSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboSelected(object sender, RoutedEventArgs e) { Events.OnComboSelected(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnAvailableComboSelected(object sender, RoutedEventArgs e) { Events.OnAvailableComboSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowAllProductsInMenu(object sender, RoutedEventArgs e) { Events.OnShowAllProductsInMenu(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowOnlyOnOfferProductsInMenu(object sender, RoutedEventArgs e) { Events.OnShowOnlyOnOfferProductsInMenu(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnQuickPayment(object sender, RoutedEventArgs e) { Events.OnQuickPayment(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSetOrderAsTab(object sender, RoutedEventArgs e) { Events.OnSetOrderAsTab(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAddGuest(object sender, RoutedEventArgs e) { Events.OnAddGuest(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnScanMark(object sender, RoutedEventArgs e) { Events.OnScanMark(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnGuestSelected(object sender, RoutedEventArgs e) { Events.OnGuestSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnModifierSelected(object sender, RoutedEventArgs e) { Events.OnModifierSelected(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnModifierSelectedMouseHold(object sender, RoutedEventArgs e) { Events.OnModifierSelectedMouseHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnModifierSelectedTouchHold(object sender, RoutedEventArgs e) { Events.OnModifierSelectedTouchHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEditProductComment(object sender, RoutedEventArgs e) { Events.OnEditProductComment(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEditProductOpenPrice(object sender, RoutedEventArgs e) { Events.OnEditProductOpenPrice(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnEditCompoundItem(object sender, RoutedEventArgs e) { Events.OnEditCompoundItem(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeProductSize(object sender, RoutedEventArgs e) { Events.OnChangeProductSize(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMixClick(object sender, RoutedEventArgs e) { Events.OnMixClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAddOrder(object sender, RoutedEventArgs e) { Events.OnAddOrder(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnSelectAnotherOrderOnSameTable(object sender, RoutedEventArgs e) { Events.OnSelectAnotherOrderOnSameTable(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectNextOrder(object sender, RoutedEventArgs e) { Events.OnSelectNextOrder(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectPreviousOrder(object sender, RoutedEventArgs e) { Events.OnSelectPreviousOrder(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCreateNewOrder(object sender, RoutedEventArgs e) { Events.OnCreateNewOrder(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemMultipleSelectionAreaClick(object sender, RoutedEventArgs e) { Events.OnOrderItemMultipleSelectionAreaClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemClick(object sender, RoutedEventArgs e) { Events.OnOrderItemClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemMouseHold(object sender, RoutedEventArgs e) { Events.OnOrderItemMouseHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemTouchHold(object sender, RoutedEventArgs e) { Events.OnOrderItemTouchHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemPrintCourse(object sender, RoutedEventArgs e) { Events.OnOrderItemPrintCourse(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnResetMultipleSelection(object sender, RoutedEventArgs e) { Events.OnResetMultipleSelection(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSetMultipleSelection(object sender, RoutedEventArgs e) { Events.OnSetMultipleSelection(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowOrderMoveOperationSelector(object sender, RoutedEventArgs e) { Events.OnShowOrderMoveOperationSelector(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectOrderWaiter(object sender, RoutedEventArgs e) { Events.OnSelectOrderWaiter(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectOrderType(object sender, RoutedEventArgs e) { Events.OnSelectOrderType(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectOrderGuestCount(object sender, RoutedEventArgs e) { Events.OnSelectOrderGuestCount(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectOrderTable(object sender, RoutedEventArgs e) { Events.OnSelectOrderTable(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectAdditionalInactivePriceListDocument(object sender, RoutedEventArgs e) { Events.OnSelectAdditionalInactivePriceListDocument(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSetPriceListDocument(object sender, RoutedEventArgs e) { Events.OnSetPriceListDocument(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowPreliminaryOrderPopup(object sender, RoutedEventArgs e) { Events.OnShowPreliminaryOrderPopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEnterToStopListEditMode(object sender, RoutedEventArgs e) { Events.OnEnterToStopListEditMode(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnExitFromStopListEditMode(object sender, RoutedEventArgs e) { Events.OnExitFromStopListEditMode(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeOrderTable(object sender, RoutedEventArgs e) { Events.OnChangeOrderTable(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderTableChanged(object sender, RoutedEventArgs e) { Events.OnOrderTableChanged(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeOrderWaiter(object sender, RoutedEventArgs e) { Events.OnChangeOrderWaiter(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSplitDishesBetweenGuests(object sender, RoutedEventArgs e) { Events.OnSplitDishesBetweenGuests(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestItemSelected(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestItemSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestItemMove(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestItemMove(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestLeftGuestSelected(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestLeftGuestSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestRightGuestSelected(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestRightGuestSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestMoveByOne(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestMoveByOne(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestMoveMultiple(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestMoveMultiple(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestMoveAllToLeft(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestMoveAllToLeft(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestMoveAllToRight(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestMoveAllToRight(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestMoveSplitIntoEqualParts(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestMoveSplitIntoEqualParts(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestSplit(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestSplit(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestAddGuest(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestAddGuest(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestRemoveGuest(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestRemoveGuest(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestBill(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestBill(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestOrder(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestOrder(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToAnotherGuestOk(object sender, RoutedEventArgs e) { Events.OnMoveDishesToAnotherGuestOk(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMergeOrders(object sender, RoutedEventArgs e) { Events.OnMergeOrders(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnMoveDishesToNewOrExistingOrderOfSameWaiter(object sender, RoutedEventArgs e) { Events.OnMoveDishesToNewOrExistingOrderOfSameWaiter(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnMoveDishesToNewOrExistingTab(object sender, RoutedEventArgs e) { Events.OnMoveDishesToNewOrExistingTab(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnMoveDishesToNewOrderOfOtherWaiter(object sender, RoutedEventArgs e) { Events.OnMoveDishesToNewOrderOfOtherWaiter(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeOrderGuestCount(object sender, RoutedEventArgs e) { Events.OnChangeOrderGuestCount(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowDishPrices(object sender, RoutedEventArgs e) { Events.OnShowDishPrices(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnShowHideDishPricesAndStopListButton(object sender, RoutedEventArgs e) { Events.OnShowHideDishPricesAndStopListButton(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnHideDishPricesAndStopListButton(object sender, RoutedEventArgs e) { Events.OnHideDishPricesAndStopListButton(sender, e); }

		/// <summary> Отображает страницу стоп-листа в режиме просмотра. </summary>
		protected void OnStopList(object sender, RoutedEventArgs e) { Events.OnStopList(sender, e); }

		/// <summary> Обработчик события нажатия кнопки печати стикеров.</summary>
		protected void OnPrintStickers(object sender, RoutedEventArgs e) { Events.OnPrintStickers(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBindOrderToClientCard(object sender, RoutedEventArgs e) { Events.OnBindOrderToClientCard(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeCourseView(object sender, RoutedEventArgs e) { Events.OnChangeCourseView(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnUnbindOrderFromClientCard(object sender, RoutedEventArgs e) { Events.OnUnbindOrderFromClientCard(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnUnsealTare(object sender, RoutedEventArgs e) { Events.OnUnsealTare(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowEgaisIncomingInvoices(object sender, RoutedEventArgs e) { Events.OnShowEgaisIncomingInvoices(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderBill(object sender, RoutedEventArgs e) { Events.OnOrderBill(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnOrderCancelBill(object sender, RoutedEventArgs e) { Events.OnOrderCancelBill(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderPrint(object sender, RoutedEventArgs e) { Events.OnOrderPrint(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnOrderPayment(object sender, RoutedEventArgs e) { Events.OnOrderPayment(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderShowCustomerInfo(object sender, RoutedEventArgs e) { Events.OnOrderShowCustomerInfo(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderGoToBanquet(object sender, RoutedEventArgs e) { Events.OnOrderGoToBanquet(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderSwitchTopCookingPriority(object sender, RoutedEventArgs e) { Events.OnOrderSwitchTopCookingPriority(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnGoBackFromOrder(object sender, RoutedEventArgs e) { Events.OnGoBackFromOrder(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnLockUIFromOrder(object sender, RoutedEventArgs e) { Events.OnLockUIFromOrder(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSwitchToAdditionalOperationsFromOrder(object sender, RoutedEventArgs e) { Events.OnSwitchToAdditionalOperationsFromOrder(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnOpenDeliveryFromOrder(object sender, RoutedEventArgs e) { Events.OnOpenDeliveryFromOrder(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnGoToLastClosedOrder(object sender, RoutedEventArgs e) { Events.OnGoToLastClosedOrder(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnGoToCurrentOrders(object sender, RoutedEventArgs e) { Events.OnGoToCurrentOrders(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnOrderPrepay(object sender, RoutedEventArgs e) { Events.OnOrderPrepay(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnOrderEmergencyPrepay(object sender, RoutedEventArgs e) { Events.OnOrderEmergencyPrepay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEInvoiceOrganizationDetailsEdit(object sender, RoutedEventArgs e) { Events.OnEInvoiceOrganizationDetailsEdit(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderClosed(object sender, ModelEventArgs<Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken> e) { Events.OnOrderClosed(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnExitNoPrintClick(object sender, RoutedEventArgs e) { Events.OnExitNoPrintClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGoToNextSlotGroupClick(object sender, RoutedEventArgs e) { Events.OnGoToNextSlotGroupClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGoToPreviousSlotGroupClick(object sender, RoutedEventArgs e) { Events.OnGoToPreviousSlotGroupClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGenericNumpadAmountSelected(object sender, RoutedEventArgs e) { Events.OnGenericNumpadAmountSelected(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDateNumpadValueSelected(object sender, RoutedEventArgs e) { Events.OnDateNumpadValueSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowGenericNumpadClick(object sender, RoutedEventArgs e) { Events.OnShowGenericNumpadClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAdditionalOrderSelected(object sender, RoutedEventArgs e) { Events.OnAdditionalOrderSelected(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDateTimeChangeDate(object sender, RoutedEventArgs e) { Events.OnDateTimeChangeDate(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDateTimePreviousDay(object sender, RoutedEventArgs e) { Events.OnDateTimePreviousDay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDateTimeNextDay(object sender, RoutedEventArgs e) { Events.OnDateTimeNextDay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnTableNumberSelected(object sender, RoutedEventArgs e) { Events.OnTableNumberSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowTableSchemaClick(object sender, RoutedEventArgs e) { Events.OnShowTableSchemaClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCommentedChooseOk(object sender, RoutedEventArgs e) { Events.OnCommentedChooseOk(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemSave(object sender, RoutedEventArgs e) { Events.OnCompoundItemSave(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemSplit(object sender, RoutedEventArgs e) { Events.OnCompoundItemSplit(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemMerge(object sender, RoutedEventArgs e) { Events.OnCompoundItemMerge(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemChangeSize(object sender, RoutedEventArgs e) { Events.OnCompoundItemChangeSize(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemReplacePrimaryProduct(object sender, RoutedEventArgs e) { Events.OnCompoundItemReplacePrimaryProduct(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemReplaceSecondaryProduct(object sender, RoutedEventArgs e) { Events.OnCompoundItemReplaceSecondaryProduct(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemModifierClick(object sender, RoutedEventArgs e) { Events.OnCompoundItemModifierClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemModifierRemoveOne(object sender, RoutedEventArgs e) { Events.OnCompoundItemModifierRemoveOne(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemSingularModifierClick(object sender, RoutedEventArgs e) { Events.OnCompoundItemSingularModifierClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemResetModifiers(object sender, RoutedEventArgs e) { Events.OnCompoundItemResetModifiers(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemMouseHold(object sender, RoutedEventArgs e) { Events.OnCompoundItemMouseHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemTouchHold(object sender, RoutedEventArgs e) { Events.OnCompoundItemTouchHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemComponentMouseHold(object sender, RoutedEventArgs e) { Events.OnCompoundItemComponentMouseHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCompoundItemComponentTouchHold(object sender, RoutedEventArgs e) { Events.OnCompoundItemComponentTouchHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowAllOrders(object sender, RoutedEventArgs e) { Events.OnShowAllOrders(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowOnlyBanquets(object sender, RoutedEventArgs e) { Events.OnShowOnlyBanquets(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowOnlyReserves(object sender, RoutedEventArgs e) { Events.OnShowOnlyReserves(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeDatePeriodFilter(object sender, RoutedEventArgs e) { Events.OnChangeDatePeriodFilter(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboSave(object sender, RoutedEventArgs e) { Events.OnComboSave(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboNextStep(object sender, RoutedEventArgs e) { Events.OnComboNextStep(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboSkipAllSteps(object sender, RoutedEventArgs e) { Events.OnComboSkipAllSteps(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboSkipStep(object sender, RoutedEventArgs e) { Events.OnComboSkipStep(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboProductSelected(object sender, RoutedEventArgs e) { Events.OnComboProductSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboProductMouseHold(object sender, RoutedEventArgs e) { Events.OnComboProductMouseHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboProductTouchHold(object sender, RoutedEventArgs e) { Events.OnComboProductTouchHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboProductSizeSelected(object sender, RoutedEventArgs e) { Events.OnComboProductSizeSelected(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnComboProductChange(object sender, RoutedEventArgs e) { Events.OnComboProductChange(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboProductChangeMouseHold(object sender, RoutedEventArgs e) { Events.OnComboProductChangeMouseHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboProductChangeTouchHold(object sender, RoutedEventArgs e) { Events.OnComboProductChangeTouchHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboItemModifierClick(object sender, RoutedEventArgs e) { Events.OnComboItemModifierClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboItemModifierMouseHold(object sender, RoutedEventArgs e) { Events.OnComboItemModifierMouseHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboItemModifierTouchHold(object sender, RoutedEventArgs e) { Events.OnComboItemModifierTouchHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnComboItemModifierRemoveOne(object sender, RoutedEventArgs e) { Events.OnComboItemModifierRemoveOne(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEditComboItem(object sender, RoutedEventArgs e) { Events.OnEditComboItem(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMessagesClose(object sender, RoutedEventArgs e) { Events.OnMessagesClose(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReportsBack(object sender, RoutedEventArgs e) { Events.OnReportsBack(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnReportsInitParameters(object sender, RoutedEventArgs e) { Events.OnReportsInitParameters(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReportsRefresh(object sender, RoutedEventArgs e) { Events.OnReportsRefresh(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReportsPrint(object sender, RoutedEventArgs e) { Events.OnReportsPrint(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReportsItemClick(object sender, RoutedEventArgs e) { Events.OnReportsItemClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnWriteoffTypeChanged(object sender, RoutedEventArgs e) { Events.OnWriteoffTypeChanged(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnWriteoffTypeSelected(object sender, RoutedEventArgs e) { Events.OnWriteoffTypeSelected(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnMainCashAvailable(object sender, RoutedEventArgs e) { Events.OnMainCashAvailable(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShutdownFromAdditionalOperations(object sender, RoutedEventArgs e) { Events.OnShutdownFromAdditionalOperations(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShutdownFromMainCashUnavailablePopup(object sender, RoutedEventArgs e) { Events.OnShutdownFromMainCashUnavailablePopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShutdownFromLoginView(object sender, RoutedEventArgs e) { Events.OnShutdownFromLoginView(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnImageLogoClick(object sender, RoutedEventArgs e) { Events.OnImageLogoClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowCouriersScreen(object sender, RoutedEventArgs e) { Events.OnShowCouriersScreen(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowAllEmployeePositions(object sender, RoutedEventArgs e) { Events.OnShowAllEmployeePositions(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEmployeePositionClick(object sender, RoutedEventArgs e) { Events.OnEmployeePositionClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeAccountingDateForAttendances(object sender, RoutedEventArgs e) { Events.OnChangeAccountingDateForAttendances(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowAttendancesForPreviousDay(object sender, RoutedEventArgs e) { Events.OnShowAttendancesForPreviousDay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowAttendancesForNextDay(object sender, RoutedEventArgs e) { Events.OnShowAttendancesForNextDay(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnUpdateAttendancesFromServer(object sender, RoutedEventArgs e) { Events.OnUpdateAttendancesFromServer(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEmployeeAttendancesClick(object sender, RoutedEventArgs e) { Events.OnEmployeeAttendancesClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeAccountingDateForEmployee(object sender, RoutedEventArgs e) { Events.OnChangeAccountingDateForEmployee(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAddAttendance(object sender, RoutedEventArgs e) { Events.OnAddAttendance(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCloseOpenAttendances(object sender, RoutedEventArgs e) { Events.OnCloseOpenAttendances(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEmployeeAttendanceClick(object sender, RoutedEventArgs e) { Events.OnEmployeeAttendanceClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEmployeeAttendanceFromPopupClick(object sender, RoutedEventArgs e) { Events.OnEmployeeAttendanceFromPopupClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnApplyEmployeeAttendancesChanges(object sender, RoutedEventArgs e) { Events.OnApplyEmployeeAttendancesChanges(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSwitchToPersonalPage(object sender, RoutedEventArgs e) { Events.OnSwitchToPersonalPage(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAttendanceDeleteFromPopupClick(object sender, RoutedEventArgs e) { Events.OnAttendanceDeleteFromPopupClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAttendanceEditViewOKClick(object sender, RoutedEventArgs e) { Events.OnAttendanceEditViewOKClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSwitchAttendanceState(object sender, RoutedEventArgs e) { Events.OnSwitchAttendanceState(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnSwitchAttendanceStateFromPopup(object sender, RoutedEventArgs e) { Events.OnSwitchAttendanceStateFromPopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEditAttendances(object sender, RoutedEventArgs e) { Events.OnEditAttendances(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnNavigateForward(object sender, RoutedEventArgs e) { Events.OnNavigateForward(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnNavigateBackward(object sender, RoutedEventArgs e) { Events.OnNavigateBackward(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCloseAllOpenAttendances(object sender, RoutedEventArgs e) { Events.OnCloseAllOpenAttendances(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReservesListChangeDay(object sender, RoutedEventArgs e) { Events.OnReservesListChangeDay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReservesListPreviousDay(object sender, RoutedEventArgs e) { Events.OnReservesListPreviousDay(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnReservesListNextDay(object sender, RoutedEventArgs e) { Events.OnReservesListNextDay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReservesListChangePeriodStart(object sender, RoutedEventArgs e) { Events.OnReservesListChangePeriodStart(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReservesListChangePeriodEnd(object sender, RoutedEventArgs e) { Events.OnReservesListChangePeriodEnd(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnReserveEdit(object sender, RoutedEventArgs e) { Events.OnReserveEdit(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReserveDelete(object sender, RoutedEventArgs e) { Events.OnReserveDelete(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReserveStart(object sender, RoutedEventArgs e) { Events.OnReserveStart(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBanquetStartCancel(object sender, RoutedEventArgs e) { Events.OnBanquetStartCancel(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnReserveApplyChanges(object sender, RoutedEventArgs e) { Events.OnReserveApplyChanges(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReserveExit(object sender, RoutedEventArgs e) { Events.OnReserveExit(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReserveCancelChanges(object sender, RoutedEventArgs e) { Events.OnReserveCancelChanges(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReserveGoToOrder(object sender, RoutedEventArgs e) { Events.OnReserveGoToOrder(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReserveSelectTable(object sender, RoutedEventArgs e) { Events.OnReserveSelectTable(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReserveSelectDate(object sender, RoutedEventArgs e) { Events.OnReserveSelectDate(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReserveSelectTime(object sender, RoutedEventArgs e) { Events.OnReserveSelectTime(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReserveSelectDuration(object sender, RoutedEventArgs e) { Events.OnReserveSelectDuration(sender, e); }

		/// <summary> Загружает события. </summary>	
		protected void OnReserveSelectGuestsCount(object sender, RoutedEventArgs e) { Events.OnReserveSelectGuestsCount(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCreateReserve(object sender, RoutedEventArgs e) { Events.OnCreateReserve(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCreateBanquet(object sender, RoutedEventArgs e) { Events.OnCreateBanquet(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderPrintServiceCheque(object sender, RoutedEventArgs e) { Events.OnOrderPrintServiceCheque(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnOrderPrintPreliminaryCheque(object sender, RoutedEventArgs e) { Events.OnOrderPrintPreliminaryCheque(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCustomerEditPhone(object sender, RoutedEventArgs e) { Events.OnCustomerEditPhone(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCustomerEditEmail(object sender, RoutedEventArgs e) { Events.OnCustomerEditEmail(sender, e); }

		/// <summary> Загружает событие редактирования даты рождения. </summary>
		protected void OnCustomerEditBirthdate(object sender, RoutedEventArgs e) { Events.OnCustomerEditBirthdate(sender, e); }

		/// <summary> Загружает событие показа дополнительной информации. </summary>
		protected void OnCustomerShowAdditionalInfo(object sender, RoutedEventArgs e) { Events.OnCustomerShowAdditionalInfo(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCustomerEditGender(object sender, RoutedEventArgs e) { Events.OnCustomerEditGender(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCustomerEditBlackListInfo(object sender, RoutedEventArgs e) { Events.OnCustomerEditBlackListInfo(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectCustomerAddressRuDaData(object sender, RoutedEventArgs e) { Events.OnSelectCustomerAddressRuDaData(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectCustomerAddress(object sender, RoutedEventArgs e) { Events.OnSelectCustomerAddress(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectStreetCity(object sender, RoutedEventArgs e) { Events.OnSelectStreetCity(sender, e); }

        /// <summary> Обработчик события нажатия кнопки печати информации о бронировании, отображенного на схеме зала.</summary>
        protected void OnPrintTablesReserveInfo(object sender, RoutedEventArgs e) { Events.OnPrintTablesReserveInfo(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMinutesUpClick(object sender, RoutedEventArgs e) { Events.OnMinutesUpClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMinutesDownClick(object sender, RoutedEventArgs e) { Events.OnMinutesDownClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnHoursUpClick(object sender, RoutedEventArgs e) { Events.OnHoursUpClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnHoursDownClick(object sender, RoutedEventArgs e) { Events.OnHoursDownClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectedOptionSelectionChanged(object sender, RoutedEventArgs e) { Events.OnSelectedOptionSelectionChanged(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeleteOrder(object sender, RoutedEventArgs e) { Events.OnDeleteOrder(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChooseEmployeeToSubstitute(object sender, RoutedEventArgs e) { Events.OnChooseEmployeeToSubstitute(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPrevSubstitutionStep(object sender, RoutedEventArgs e) { Events.OnPrevSubstitutionStep(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnNextSubstitutionStep(object sender, RoutedEventArgs e) { Events.OnNextSubstitutionStep(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnConfirmSubstitution(object sender, RoutedEventArgs e) { Events.OnConfirmSubstitution(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSubstitutionCommentChanged(object sender, RoutedEventArgs e) { Events.OnSubstitutionCommentChanged(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAddPrepayClick(object sender, RoutedEventArgs e) { Events.OnAddPrepayClick(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnSetExactPrepayClick(object sender, RoutedEventArgs e) { Events.OnSetExactPrepayClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPreliminaryPaymentsPayClick(object sender, RoutedEventArgs e) { Events.OnPreliminaryPaymentsPayClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnProcessItemClick(object sender, RoutedEventArgs e) { Events.OnProcessItemClick(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnPreliminaryItemEditClick(object sender, RoutedEventArgs e) { Events.OnPreliminaryItemEditClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnClosePrepayPopup(object sender, RoutedEventArgs e) { Events.OnClosePrepayPopup(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnDeletePrepayClick(object sender, RoutedEventArgs e) { Events.OnDeletePrepayClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrganizationDetailsEditForPrepayClick(object sender, RoutedEventArgs e) { Events.OnOrganizationDetailsEditForPrepayClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPrepayPaymentTypeSelected(object sender, RoutedEventArgs e) { Events.OnPrepayPaymentTypeSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSetPrepayPaymentTypeInView(object sender, RoutedEventArgs e) { Events.OnSetPrepayPaymentTypeInView(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnUpdatePrepayViewPaymentTypes(object sender, RoutedEventArgs e) { Events.OnUpdatePrepayViewPaymentTypes(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnChangeAccountingDateForReserves(object sender, RoutedEventArgs e) { Events.OnChangeAccountingDateForReserves(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowReservesForPreviousDay(object sender, RoutedEventArgs e) { Events.OnShowReservesForPreviousDay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowReservesForNextDay(object sender, RoutedEventArgs e) { Events.OnShowReservesForNextDay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPopupButtonItemClick(object sender, RoutedEventArgs e) { Events.OnPopupButtonItemClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMultipleChooserSelectAllButtonClick(object sender, RoutedEventArgs e) { Events.OnMultipleChooserSelectAllButtonClick(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnStringSearchItemSelected(object sender, RoutedEventArgs e) { Events.OnStringSearchItemSelected(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnStringSearchItemMouseHold(object sender, RoutedEventArgs e) { Events.OnStringSearchItemMouseHold(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnStringSearchItemTouchHold(object sender, RoutedEventArgs e) { Events.OnStringSearchItemTouchHold(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnStringSearchCustomButtonClick(object sender, RoutedEventArgs e) { Events.OnStringSearchCustomButtonClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnStringSearchOkButtonClick(object sender, RoutedEventArgs e) { Events.OnStringSearchOkButtonClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnStringSearchEditButtonClick(object sender, RoutedEventArgs e) { Events.OnStringSearchEditButtonClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnStringSearchSkipButtonClick(object sender, RoutedEventArgs e) { Events.OnStringSearchSkipButtonClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMultiPropertyValueSelected(object sender, RoutedEventArgs e) { Events.OnMultiPropertyValueSelected(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnMultiPropertyValueEdit(object sender, RoutedEventArgs e) { Events.OnMultiPropertyValueEdit(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnMultiPropertyValueAdd(object sender, RoutedEventArgs e) { Events.OnMultiPropertyValueAdd(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnQuantityChangerItemPlus(object sender, RoutedEventArgs e) { Events.OnQuantityChangerItemPlus(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnQuantityChangerItemMinus(object sender, RoutedEventArgs e) { Events.OnQuantityChangerItemMinus(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnQuantityChangerItemQuantityChange(object sender, RoutedEventArgs e) { Events.OnQuantityChangerItemQuantityChange(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnQuantityChangerClear(object sender, RoutedEventArgs e) { Events.OnQuantityChangerClear(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeleteDiscountClick(object sender, RoutedEventArgs e) { Events.OnDeleteDiscountClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAvailableDiscountItemClick(object sender, RoutedEventArgs e) { Events.OnAvailableDiscountItemClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPriceCategoryClick(object sender, RoutedEventArgs e) { Events.OnPriceCategoryClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnManualConditionClick(object sender, RoutedEventArgs e) { Events.OnManualConditionClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPriceListDocumentChooserOk(object sender, RoutedEventArgs e) { Events.OnPriceListDocumentChooserOk(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSettingsWizardNextStep(object sender, RoutedEventArgs e) { Events.OnSettingsWizardNextStep(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSettingsWizardPreviousStep(object sender, RoutedEventArgs e) { Events.OnSettingsWizardPreviousStep(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCustomReportSettingsWizardNextStep(object sender, RoutedEventArgs e) { Events.OnCustomReportSettingsWizardNextStep(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCustomReportSettingsWizardPreviousStep(object sender, RoutedEventArgs e) { Events.OnCustomReportSettingsWizardPreviousStep(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCustomReportSettingsWizardComplete(object sender, RoutedEventArgs e) { Events.OnCustomReportSettingsWizardComplete(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeBeginDate(object sender, RoutedEventArgs e) { Events.OnChangeBeginDate(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeBeginTime(object sender, RoutedEventArgs e) { Events.OnChangeBeginTime(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnChangeEndDate(object sender, RoutedEventArgs e) { Events.OnChangeEndDate(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeEndTime(object sender, RoutedEventArgs e) { Events.OnChangeEndTime(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDateTimePeriodReportSettingsPropertyChangeBeginDate(object sender, RoutedEventArgs e) { Events.OnDateTimePeriodReportSettingsPropertyChangeBeginDate(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDateTimePeriodReportSettingsPropertyChangeBeginTime(object sender, RoutedEventArgs e) { Events.OnDateTimePeriodReportSettingsPropertyChangeBeginTime(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDateTimePeriodReportSettingsPropertyChangeEndDate(object sender, RoutedEventArgs e) { Events.OnDateTimePeriodReportSettingsPropertyChangeEndDate(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDateTimePeriodReportSettingsPropertyChangeEndTime(object sender, RoutedEventArgs e) { Events.OnDateTimePeriodReportSettingsPropertyChangeEndTime(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnNumberReportSettingsPropertyChangeValue(object sender, RoutedEventArgs e) { Events.OnNumberReportSettingsPropertyChangeValue(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnCounteragentsReportSettingsPropertyChangeSelectedCounteragent(object sender, RoutedEventArgs e) { Events.OnCounteragentsReportSettingsPropertyChangeSelectedCounteragent(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected(object sender, RoutedEventArgs e) { Events.OnCounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSwitchToOpenOrders(object sender, RoutedEventArgs e) { Events.OnSwitchToOpenOrders(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSwitchToClosedOrders(object sender, RoutedEventArgs e) { Events.OnSwitchToClosedOrders(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSwitchToDocuments(object sender, RoutedEventArgs e) { Events.OnSwitchToDocuments(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSwitchToPreliminaryOrders(object sender, RoutedEventArgs e) { Events.OnSwitchToPreliminaryOrders(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDocumentClick(object sender, RoutedEventArgs e) { Events.OnDocumentClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOpenOrderClick(object sender, RoutedEventArgs e) { Events.OnOpenOrderClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnClosedOrderClick(object sender, RoutedEventArgs e) { Events.OnClosedOrderClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPreliminaryOrderClick(object sender, RoutedEventArgs e) { Events.OnPreliminaryOrderClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeDateSearch(object sender, RoutedEventArgs e) { Events.OnChangeDateSearch(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowChooserOrdersSearchTypePopup(object sender, RoutedEventArgs e) { Events.OnShowChooserOrdersSearchTypePopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowChooserOrdersFilterPopup(object sender, RoutedEventArgs e) { Events.OnShowChooserOrdersFilterPopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCustomerDataSelected(object sender, RoutedEventArgs e) { Events.OnCustomerDataSelected(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnOrganizationDataSelected(object sender, RoutedEventArgs e) { Events.OnOrganizationDataSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnConvertPreliminaryOrder(object sender, RoutedEventArgs e) { Events.OnConvertPreliminaryOrder(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDeletePreliminaryOrder(object sender, RoutedEventArgs e) { Events.OnDeletePreliminaryOrder(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnCookedProductsPopupHide(object sender, RoutedEventArgs e) { Events.OnCookedProductsPopupHide(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCookedProductClick(object sender, RoutedEventArgs e) { Events.OnCookedProductClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCookedProductsNotificationClose(object sender, RoutedEventArgs e) { Events.OnCookedProductsNotificationClose(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCookedProductsPopupShow(object sender, RoutedEventArgs e) { Events.OnCookedProductsPopupShow(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCookedProductServing(object sender, ModelInterfaces.Orders.CookedProductServingEventArgs e) { Events.OnCookedProductServing(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGuestOrderAccepted(object sender, RoutedEventArgs e) { Events.OnGuestOrderAccepted(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnGuestOrderCancelled(object sender, RoutedEventArgs e) { Events.OnGuestOrderCancelled(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGuestBalanceRequested(object sender, RoutedEventArgs e) { Events.OnGuestBalanceRequested(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderItemDeleteByGuest(object sender, RoutedEventArgs e) { Events.OnOrderItemDeleteByGuest(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGuestAuthorized(object sender, RoutedEventArgs e) { Events.OnGuestAuthorized(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGuestAuthorizationFailed(object sender, RoutedEventArgs e) { Events.OnGuestAuthorizationFailed(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEntryCardGuestAuthorized(object sender, RoutedEventArgs e) { Events.OnEntryCardGuestAuthorized(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowPersonalPage(object sender, RoutedEventArgs e) { Events.OnShowPersonalPage(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowMessages(object sender, RoutedEventArgs e) { Events.OnShowMessages(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowCustomers(object sender, RoutedEventArgs e) { Events.OnShowCustomers(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowOrganizations(object sender, RoutedEventArgs e) { Events.OnShowOrganizations(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCreateNewDocument(object sender, RoutedEventArgs e) { Events.OnCreateNewDocument(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowProcessedDocuments(object sender, RoutedEventArgs e) { Events.OnShowProcessedDocuments(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSetSubstitutionCard(object sender, RoutedEventArgs e) { Events.OnSetSubstitutionCard(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOpenDebts(object sender, RoutedEventArgs e) { Events.OnOpenDebts(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOpenReserves(object sender, RoutedEventArgs e) { Events.OnOpenReserves(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOpenDelivery(object sender, RoutedEventArgs e) { Events.OnOpenDelivery(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowReports(object sender, RoutedEventArgs e) { Events.OnShowReports(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowStopList(object sender, RoutedEventArgs e) { Events.OnShowStopList(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowKitchenProductsScreen(object sender, RoutedEventArgs e) { Events.OnShowKitchenProductsScreen(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowProductStocksScreen(object sender, RoutedEventArgs e) { Events.OnShowProductStocksScreen(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowCurrentCafeSessionOrdersScreen(object sender, RoutedEventArgs e) { Events.OnShowCurrentCafeSessionOrdersScreen(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnShowCashRegistersInfo(object sender, RoutedEventArgs e) { Events.OnShowCashRegistersInfo(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOpenOperationalDay(object sender, RoutedEventArgs e) { Events.OnOpenOperationalDay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCloseOperationalDay(object sender, RoutedEventArgs e) { Events.OnCloseOperationalDay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOpenCashSession(object sender, RoutedEventArgs e) { Events.OnOpenCashSession(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCloseCashSession(object sender, RoutedEventArgs e) { Events.OnCloseCashSession(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPayInMoney(object sender, RoutedEventArgs e) { Events.OnPayInMoney(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPayOutMoney(object sender, RoutedEventArgs e) { Events.OnPayOutMoney(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowClosedOrders(object sender, RoutedEventArgs e) { Events.OnShowClosedOrders(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnShowPastOrders(object sender, RoutedEventArgs e) { Events.OnShowPastOrders(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnShowCurrentOrders(object sender, RoutedEventArgs e) { Events.OnShowCurrentOrders(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowTabsByWaiter(object sender, RoutedEventArgs e) { Events.OnShowTabsByWaiter(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowPreliminaryOrders(object sender, RoutedEventArgs e) { Events.OnShowPreliminaryOrders(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPrintXReport(object sender, RoutedEventArgs e) { Events.OnPrintXReport(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnPrintCafeSessionSummaryReport(object sender, RoutedEventArgs e) { Events.OnPrintCafeSessionSummaryReport(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOpenCashDrawer(object sender, RoutedEventArgs e) { Events.OnOpenCashDrawer(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCashDrawersManagment(object sender, RoutedEventArgs e) { Events.OnCashDrawersManagment(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPrintCashRegisterTape(object sender, RoutedEventArgs e) { Events.OnPrintCashRegisterTape(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeCashier(object sender, RoutedEventArgs e) { Events.OnChangeCashier(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCorrectionCheque(object sender, RoutedEventArgs e) { Events.OnCorrectionCheque(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCashRegisterExtendedCommands(object sender, RoutedEventArgs e) { Events.OnCashRegisterExtendedCommands(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowReturnProductsWithClosedOrder(object sender, RoutedEventArgs e) { Events.OnShowReturnProductsWithClosedOrder(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnShowReturnProducts(object sender, RoutedEventArgs e) { Events.OnShowReturnProducts(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowExpenseCheque(object sender, RoutedEventArgs e) { Events.OnShowExpenseCheque(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowFrontStatus(object sender, RoutedEventArgs e) { Events.OnShowFrontStatus(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowPlugins(object sender, RoutedEventArgs e) { Events.OnShowPlugins(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnShowToolkit(object sender, RoutedEventArgs e) { Events.OnShowToolkit(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnExitToWindows(object sender, RoutedEventArgs e) { Events.OnExitToWindows(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGoBackFromUserPersonalPage(object sender, RoutedEventArgs e) { Events.OnGoBackFromUserPersonalPage(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAmountEditUpdateWeight(object sender, RoutedEventArgs e) { Events.OnAmountEditUpdateWeight(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnAmountEditOk(object sender, RoutedEventArgs e) { Events.OnAmountEditOk(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAmountEditSelectContainer(object sender, RoutedEventArgs e) { Events.OnAmountEditSelectContainer(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAmountEditDefaultContainerSelected(object sender, RoutedEventArgs e) { Events.OnAmountEditDefaultContainerSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAmountEditPredefinedWeightSelected(object sender, RoutedEventArgs e) { Events.OnAmountEditPredefinedWeightSelected(sender, e); }

		/// <summary> Загружает событие нажатия кнопки печати баркода. </summary>
		protected void OnPrintBarcodeLabelClick(object sender, RoutedEventArgs e) { Events.OnPrintBarcodeLabelClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnTimePayServiceTimeLimitEditOk(object sender, RoutedEventArgs e) { Events.OnTimePayServiceTimeLimitEditOk(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnTimePayServiceTimeLimitEditEffectiveTimeClick(object sender, RoutedEventArgs e) { Events.OnTimePayServiceTimeLimitEditEffectiveTimeClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFormNewDocument(object sender, RoutedEventArgs e) { Events.OnFormNewDocument(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFindTargetCustomerForNewDocument(object sender, RoutedEventArgs e) { Events.OnFindTargetCustomerForNewDocument(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnDocumentSave(object sender, RoutedEventArgs e) { Events.OnDocumentSave(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDocumentSendToServer(object sender, RoutedEventArgs e) { Events.OnDocumentSendToServer(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDocumentCancel(object sender, RoutedEventArgs e) { Events.OnDocumentCancel(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDocumentAmountEdit(object sender, RoutedEventArgs e) { Events.OnDocumentAmountEdit(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDocumentSizeEdit(object sender, RoutedEventArgs e) { Events.OnDocumentSizeEdit(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDocumentItemClick(object sender, RoutedEventArgs e) { Events.OnDocumentItemClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDocumentItemMultipleSelectionAreaClick(object sender, RoutedEventArgs e) { Events.OnDocumentItemMultipleSelectionAreaClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDocumentItemAmountIncrease(object sender, RoutedEventArgs e) { Events.OnDocumentItemAmountIncrease(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDocumentItemAmountDecrease(object sender, RoutedEventArgs e) { Events.OnDocumentItemAmountDecrease(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDocumentItemEditMark(object sender, RoutedEventArgs e) { Events.OnDocumentItemEditMark(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDocumentItemDelete(object sender, RoutedEventArgs e) { Events.OnDocumentItemDelete(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDocumentRepeatPrint(object sender, RoutedEventArgs e) { Events.OnDocumentRepeatPrint(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDocumentNavigateToAdditionalOperations(object sender, RoutedEventArgs e) { Events.OnDocumentNavigateToAdditionalOperations(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDocumentBlockUI(object sender, RoutedEventArgs e) { Events.OnDocumentBlockUI(sender, e); }

        /// <summary> Загружает событие. </summary>
        protected void OnSwitchInventoryMode(object sender, RoutedEventArgs e) { Events.OnSwitchInventoryMode(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliverySelectDate(object sender, RoutedEventArgs e) { Events.OnDeliverySelectDate(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDeliverySelectTime(object sender, RoutedEventArgs e) { Events.OnDeliverySelectTime(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliverySwitchToOrderDataEdit(object sender, RoutedEventArgs e) { Events.OnDeliverySwitchToOrderDataEdit(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliverySwitchToDeliveryDataEdit(object sender, RoutedEventArgs e) { Events.OnDeliverySwitchToDeliveryDataEdit(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDeliveriesListChangeDay(object sender, RoutedEventArgs e) { Events.OnDeliveriesListChangeDay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveriesListPreviousDay(object sender, RoutedEventArgs e) { Events.OnDeliveriesListPreviousDay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveriesListNextDay(object sender, RoutedEventArgs e) { Events.OnDeliveriesListNextDay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveriesListChangePeriodStart(object sender, RoutedEventArgs e) { Events.OnDeliveriesListChangePeriodStart(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveriesListChangePeriodEnd(object sender, RoutedEventArgs e) { Events.OnDeliveriesListChangePeriodEnd(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowCourierDeliveries(object sender, RoutedEventArgs e) { Events.OnShowCourierDeliveries(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowSelfServiceDeliveries(object sender, RoutedEventArgs e) { Events.OnShowSelfServiceDeliveries(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowCourierAndSelfServiceDeliveries(object sender, RoutedEventArgs e) { Events.OnShowCourierAndSelfServiceDeliveries(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowOrderTypeSelectorPopup(object sender, RoutedEventArgs e) { Events.OnShowOrderTypeSelectorPopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnResetAllDeliveriesOrderTypes(object sender, RoutedEventArgs e) { Events.OnResetAllDeliveriesOrderTypes(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDeliveryOrderTypeInFilterSelected(object sender, RoutedEventArgs e) { Events.OnDeliveryOrderTypeInFilterSelected(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnShowAllCourierDeliveries(object sender, RoutedEventArgs e) { Events.OnShowAllCourierDeliveries(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnShowAllSelfServiceDeliveries(object sender, RoutedEventArgs e) { Events.OnShowAllSelfServiceDeliveries(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOpenDeliverySettings(object sender, RoutedEventArgs e) { Events.OnOpenDeliverySettings(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeDeliveriesListFilter(object sender, RoutedEventArgs e) { Events.OnChangeDeliveriesListFilter(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCreateCourierDelivery(object sender, RoutedEventArgs e) { Events.OnCreateCourierDelivery(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCreateSelfServiceDelivery(object sender, RoutedEventArgs e) { Events.OnCreateSelfServiceDelivery(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryApplyChanges(object sender, RoutedEventArgs e) { Events.OnDeliveryApplyChanges(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryCancelChanges(object sender, RoutedEventArgs e) { Events.OnDeliveryCancelChanges(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDeliveryEdit(object sender, RoutedEventArgs e) { Events.OnDeliveryEdit(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryEditFromCourierScreen(object sender, RoutedEventArgs e) { Events.OnDeliveryEditFromCourierScreen(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliverySwitchToAdditionalOperations(object sender, RoutedEventArgs e) { Events.OnDeliverySwitchToAdditionalOperations(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryLockUI(object sender, RoutedEventArgs e) { Events.OnDeliveryLockUI(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliverySelectCourier(object sender, RoutedEventArgs e) { Events.OnDeliverySelectCourier(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnDeliverySelectOrderType(object sender, RoutedEventArgs e) { Events.OnDeliverySelectOrderType(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliverySelectMarketingSource(object sender, RoutedEventArgs e) { Events.OnDeliverySelectMarketingSource(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryProblemClick(object sender, RoutedEventArgs e) { Events.OnDeliveryProblemClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryOrderPrint(object sender, RoutedEventArgs e) { Events.OnDeliveryOrderPrint(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryOrderCooked(object sender, RoutedEventArgs e) { Events.OnDeliveryOrderCooked(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryOrderPacked(object sender, RoutedEventArgs e) { Events.OnDeliveryOrderPacked(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDeliveryOrderItemGuestClick(object sender, RoutedEventArgs e) { Events.OnDeliveryOrderItemGuestClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryPersonsCountClick(object sender, RoutedEventArgs e) { Events.OnDeliveryPersonsCountClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryCallToCustomer(object sender, RoutedEventArgs e) { Events.OnDeliveryCallToCustomer(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryCallToCourier(object sender, RoutedEventArgs e) { Events.OnDeliveryCallToCourier(sender, e); }
		   
        /// <summary> Принять звонок. </summary>
		protected void OnCallAccept(object sender, RoutedEventArgs e) { Events.OnCallAccept(sender, e); }
		
        /// <summary> Сбросить звонок. </summary>
        protected void OnCallHangUp(object sender, RoutedEventArgs e) { Events.OnCallHangUp(sender, e); }
		
        /// <summary> Загружает событие перед принятием звонка. </summary>
        protected void OnBeforeCallAccept(object sender, System.ComponentModel.CancelEventArgs e) { Events.OnBeforeCallAccept(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPbxMicrophoneMute(object sender, RoutedEventArgs e) { Events.OnPbxMicrophoneMute(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnPbxMicrophoneUnmute(object sender, RoutedEventArgs e) { Events.OnPbxMicrophoneUnmute(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryFastClose(object sender, RoutedEventArgs e) { Events.OnDeliveryFastClose(sender, e); }
		
        /// <summary> Загружает событие. </summary>
        protected void OnPerhapsCustomerEditingFinished(object sender, RoutedEventArgs e) { Events.OnPerhapsCustomerEditingFinished(sender, e); }

		/// <summary> Загружает событие. </summary>
		protected void OnExpandTapiPhones(object sender, RoutedEventArgs e) { Events.OnExpandTapiPhones(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnTapiCallAccept(object sender, RoutedEventArgs e) { Events.OnTapiCallAccept(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPrintDeliveryBill(object sender, RoutedEventArgs e) { Events.OnPrintDeliveryBill(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryConfirm(object sender, RoutedEventArgs e) { Events.OnDeliveryConfirm(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryUnconfirm(object sender, RoutedEventArgs e) { Events.OnDeliveryUnconfirm(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliverySend(object sender, RoutedEventArgs e) { Events.OnDeliverySend(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryDelivered(object sender, RoutedEventArgs e) { Events.OnDeliveryDelivered(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryNotDelivered(object sender, RoutedEventArgs e) { Events.OnDeliveryNotDelivered(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryClose(object sender, RoutedEventArgs e) { Events.OnDeliveryClose(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeliveryCancelClose(object sender, RoutedEventArgs e) { Events.OnDeliveryCancelClose(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDeliveryCancelSend(object sender, RoutedEventArgs e) { Events.OnDeliveryCancelSend(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDeliveryCancel(object sender, RoutedEventArgs e) { Events.OnDeliveryCancel(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDeliveryCancelWithoutConfirm(object sender, RoutedEventArgs e) { Events.OnDeliveryCancelWithoutConfirm(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnDeliverySelectRegion(object sender, RoutedEventArgs e) { Events.OnDeliverySelectRegion(sender, e); }

        /// <summary> Загружает события перед удалением блюда из заказа прямо в составе списка блюд доставки. </summary>
        protected void OnDeliveryBeforeOrderItemDelete(object sender, RoutedEventArgs e) { Events.OnDeliveryBeforeOrderItemDelete(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBraratroCard51AuthOk(object sender, RoutedEventArgs e) { Events.OnBraratroCard51AuthOk(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnBraratroCard51StartAuthByPhotoDiscounts(object sender, RoutedEventArgs e) { Events.OnBraratroCard51StartAuthByPhotoDiscounts(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBraratroCard51StartAuthByPhotoGuestCard(object sender, RoutedEventArgs e) { Events.OnBraratroCard51StartAuthByPhotoGuestCard(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBraratroCard51AuthByPhotoTakePhoto(object sender, RoutedEventArgs e) { Events.OnBraratroCard51AuthByPhotoTakePhoto(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBraratroCard51AuthByPhotoOk(object sender, RoutedEventArgs e) { Events.OnBraratroCard51AuthByPhotoOk(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBraratroCard51PaymentSetExactSum(object sender, RoutedEventArgs e) { Events.OnBraratroCard51PaymentSetExactSum(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBraratroCard5ActivateCertificate(object sender, RoutedEventArgs e) { Events.OnBraratroCard5ActivateCertificate(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBraratroCard5SetCetificateGuest(object sender, RoutedEventArgs e) { Events.OnBraratroCard5SetCetificateGuest(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBraratroCard5BindCertificateOk(object sender, RoutedEventArgs e) { Events.OnBraratroCard5BindCertificateOk(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBraratroCard5SendVerificationCode(object sender, RoutedEventArgs e) { Events.OnBraratroCard5SendVerificationCode(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBraratroCard5Verify(object sender, RoutedEventArgs e) { Events.OnBraratroCard5Verify(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBraratroCard5ChangeKeyboard(object sender, RoutedEventArgs e) { Events.OnBraratroCard5ChangeKeyboard(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnControlInsideTemplateCreated(object sender, RoutedEventArgs e) { Events.OnControlInsideTemplateCreated(sender, e); }

		/// <summary> Обработчик события запуска скрипта. </summary>
		protected void OnPowerShellRunScript(object sender, RoutedEventArgs e) { Events.OnPowerShellRunScript(sender, e); }

		/// <summary> Обработчик события остановки скрипта. </summary>
		protected void OnPowerShellStopScript(object sender, RoutedEventArgs e) { Events.OnPowerShellStopScript(sender, e); }

		/// <summary> Обработчик события записи скрипта. </summary>
		protected void OnPowerShellRecordScript(object sender, RoutedEventArgs e) { Events.OnPowerShellRecordScript(sender, e); }

		/// <summary> Обработчик события переключения состояния видимости окна PowerShell. </summary>
		protected void OnPowerShellToggleOverlay(object sender, RoutedEventArgs e) { Events.OnPowerShellToggleOverlay(sender, e); }

		/// <summary> Обработчик события ввода и запуска скрипта. </summary>
		protected void OnPowerShellEnterScriptAndRun(object sender, RoutedEventArgs e) { Events.OnPowerShellEnterScriptAndRun(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnPrintCashMemo(object sender, RoutedEventArgs e) { Events.OnPrintCashMemo(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPrintVatInvoice(object sender, RoutedEventArgs e) { Events.OnPrintVatInvoice(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOrderStorno(object sender, RoutedEventArgs e) { Events.OnOrderStorno(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPartialOrderStorno(object sender, RoutedEventArgs e) { Events.OnPartialOrderStorno(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDeleteClosedOrder(object sender, RoutedEventArgs e) { Events.OnDeleteClosedOrder(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPrintClosedSessionOrderVatInvoice(object sender, RoutedEventArgs e) { Events.OnPrintClosedSessionOrderVatInvoice(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnChangePaymentType(object sender, RoutedEventArgs e) { Events.OnChangePaymentType(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDonateClosedOrder(object sender, RoutedEventArgs e) { Events.OnDonateClosedOrder(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnShowReceiptIssuingMethod(object sender, RoutedEventArgs e) { Events.OnShowReceiptIssuingMethod(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnOrganizationDetailsEditForClosedOrderDetailsClick(object sender, RoutedEventArgs e) { Events.OnOrganizationDetailsEditForClosedOrderDetailsClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReturnPayment(object sender, RoutedEventArgs e) { Events.OnReturnPayment(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGoToAdditionalOperationsFromPaymentPage(object sender, RoutedEventArgs e) { Events.OnGoToAdditionalOperationsFromPaymentPage(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnLockUIFromPaymentPage(object sender, RoutedEventArgs e) { Events.OnLockUIFromPaymentPage(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGoToOrder(object sender, RoutedEventArgs e) { Events.OnGoToOrder(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnGoBackFromPaymentPage(object sender, RoutedEventArgs e) { Events.OnGoBackFromPaymentPage(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnGoToOrdersFromPaymentPage(object sender, RoutedEventArgs e) { Events.OnGoToOrdersFromPaymentPage(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnPrintFiscalChequeBeforePayment(object sender, RoutedEventArgs e) { Events.OnPrintFiscalChequeBeforePayment(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnPay(object sender, RoutedEventArgs e) { Events.OnPay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSplitPay(object sender, RoutedEventArgs e) { Events.OnSplitPay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPrepay(object sender, RoutedEventArgs e) { Events.OnPrepay(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDonate(object sender, RoutedEventArgs e) { Events.OnDonate(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnSendCheque(object sender, RoutedEventArgs e) { Events.OnSendCheque(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnExactSum(object sender, RoutedEventArgs e) { Events.OnExactSum(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnPaymentItemDelete(object sender, RoutedEventArgs e) { Events.OnPaymentItemDelete(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPaymentItemEdit(object sender, RoutedEventArgs e) { Events.OnPaymentItemEdit(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnPaymentItemSelect(object sender, RoutedEventArgs e) { Events.OnPaymentItemSelect(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPaymentTypeSelected(object sender, RoutedEventArgs e) { Events.OnPaymentTypeSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSplitByDishItemSelected(object sender, RoutedEventArgs e) { Events.OnSplitByDishItemSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSplitByPriceItemSelected(object sender, RoutedEventArgs e) { Events.OnSplitByPriceItemSelected(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnGuestChangePriceAmount(object sender, RoutedEventArgs e) { Events.OnGuestChangePriceAmount(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPaymentSplitModeWholeOrderSelected(object sender, RoutedEventArgs e) { Events.OnPaymentSplitModeWholeOrderSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPaymentSplitModeByDishSelected(object sender, RoutedEventArgs e) { Events.OnPaymentSplitModeByDishSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPaymentSplitModeByPriceSelected(object sender, RoutedEventArgs e) { Events.OnPaymentSplitModeByPriceSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPluginButtonClick(object sender, RoutedEventArgs e) { Events.OnPluginButtonClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnBarcodeReceived(object sender, Brarovo.Framework.Common.EventArgsWithResult<Brarovo.Framework.Common.Barcodes.IBarcode, bool> e) { Events.OnBarcodeReceived(sender, e); }

        /// <summary> Загружает событие. </summary>
        protected void OnPluginBarcodeReceived(object sender, Brarovo.Framework.Common.EventArgsWithResult<Brarovo.Framework.Common.Barcodes.IBarcode, bool> e) { Events.OnPluginBarcodeReceived(sender, e); }

        /// <summary> Загружает событие отсканированного штрихкода акцизной марки в формате EGAIS. </summary>
        protected void OnEgaisMarkBarcodeScanned(object sender, Brarovo.Framework.Common.EventArgsWithResult<Brarovo.Framework.Common.Barcodes.IBarcode, bool> e) { Events.OnEgaisMarkBarcodeScanned(sender, e); }

		/// <summary> Загружает событие отсканированного штрихкода акцизной марки в новом формате EGAIS. </summary>
		protected void OnEgaisMarkNewFormatBarcodeScanned(object sender, Brarovo.Framework.Common.EventArgsWithResult<Brarovo.Framework.Common.Barcodes.IBarcode, bool> e) { Events.OnEgaisMarkNewFormatBarcodeScanned(sender, e); }

		/// <summary> Загружает событие отсканированного штрихкода акцизной марки формата ТАБАК. </summary>
		protected void OnTobaccoMarkBarcodeScanned(object sender, Brarovo.Framework.Common.EventArgsWithResult<Brarovo.Framework.Common.Barcodes.IBarcode, bool> e) { Events.OnTobaccoMarkBarcodeScanned(sender, e); }

		/// <summary> Загружает событие отсканированного штрихкода акцизной марки формата МАРКИРОВКИ ТОВАРОВ Украины. </summary>
		protected void OnUkraineMarkBarcodeScanned(object sender, Brarovo.Framework.Common.EventArgsWithResult<Brarovo.Framework.Common.Barcodes.IBarcode, bool> e) { Events.OnUkraineMarkBarcodeScanned(sender, e); }

		/// <summary> Загружает событие отсканированного штрихкода акцизной марки формата МАРКИРОВКИ ТОВАРОВ Беларуси. </summary>
		protected void OnBelarusMarkBarcodeScanned(object sender, Brarovo.Framework.Common.EventArgsWithResult<Brarovo.Framework.Common.Barcodes.IBarcode, bool> e) { Events.OnBelarusMarkBarcodeScanned(sender, e); }

		/// <summary> Загружает обработчик события добавления одной упаковки.</summary>
		protected void OnMarkPackagingAmountPlus(object sender, RoutedEventArgs e) { Events.OnMarkPackagingAmountPlus(sender, e); }

		/// <summary> Загружает обработчик события удаления одной упаковки.</summary>
		protected void OnMarkPackagingAmountMinus(object sender, RoutedEventArgs e) { Events.OnMarkPackagingAmountMinus(sender, e); }

		/// <summary> Загружает обработчик события удаления информации о марках.</summary>
		protected void OnMarkInfoClear(object sender, RoutedEventArgs e) { Events.OnMarkInfoClear(sender, e); }

        /// <summary> Записать информацию о марках по введённым вручную данным. </summary>
        protected void OnSetMarkManually(object sender, RoutedEventArgs e) { Events.OnSetMarkManually(sender, e); }
		
		/// <summary> Загружает обработчик события, который показывает, что сканирование марки пропущено. </summary>
		protected void OnSkipMarkScan(object sender, RoutedEventArgs e) { Events.OnSkipMarkScan(sender, e); }

		/// <summary> Загружает обработчик события можно ли изменить кол-во упаковок. </summary>
		protected void OnCanChangePackagingAmount(object sender, RoutedEventArgs e) { Events.OnCanChangePackagingAmount(sender, e); }

		/// <summary> Обработчик события добавления в буфер обмена </summary>
		protected void OnFrontStatusCopyToClipboard(object sender, RoutedEventArgs e) { Events.OnFrontStatusCopyToClipboard(sender, e); }
		
		/// <summary> Обработчик нажатия кнопки принудительного закрытия смены. </summary>
		protected void OnEmergencySessionClose(object sender, RoutedEventArgs e) { Events.OnEmergencySessionClose(sender, e); }

		/// <summary> Обработчик обновления списка рабочих мест со снятыми блокировками. </summary>
		protected void OnRefreshManualLocksResetTerminalsList(object sender, RoutedEventArgs e) { Events.OnRefreshManualLocksResetTerminalsList(sender, e); }

		/// <summary> Обработчик сброса блокировок рабочего места. </summary>
		protected void OnResetTerminalLocks(object sender, RoutedEventArgs e) { Events.OnResetTerminalLocks(sender, e); }

		/// <summary> Обработчик нажатия кнопки "Далее" в мастере открытия дня </summary>
		protected void OnOpenCafeSessionForward(object sender, RoutedEventArgs e) { Events.OnOpenCafeSessionForward(sender, e); }

		/// <summary> Обработчик нажатия кнопки "Назад" в мастере открытия дня </summary>
		protected void OnOpenCafeSessionBack(object sender, RoutedEventArgs e) { Events.OnOpenCafeSessionBack(sender, e); }

		/// <summary> Обработчик нажатия кнопки "Повторить печать" в мастере открытия дня </summary>
		protected void OnOpenCafeSessionRepeatPrint(object sender, RoutedEventArgs e) { Events.OnOpenCafeSessionRepeatPrint(sender, e); }

		/// <summary> Обработчик нажатия кнопки "Готово" в мастере открытия дня </summary>
		protected void OnOpenCafeSessionFinish(object sender, RoutedEventArgs e) { Events.OnOpenCafeSessionFinish(sender, e); }

		/// <summary> Обработчик нажатия кнопки "Отмена" в мастере закрытия дня </summary>
		protected void OnCloseCafeSessionCancel(object sender, RoutedEventArgs e) { Events.OnCloseCafeSessionCancel(sender, e); }

		/// <summary> Обработчик нажатия кнопки "Далее" в мастере закрытия дня </summary>
		protected void OnCloseCafeSessionForward(object sender, RoutedEventArgs e) { Events.OnCloseCafeSessionForward(sender, e); }

		/// <summary> Обработчик нажатия кнопки "Назад" в мастере закрытия дня </summary>
		protected void OnCloseCafeSessionBack(object sender, RoutedEventArgs e) { Events.OnCloseCafeSessionBack(sender, e); }

		/// <summary> Обработчик нажатия кнопки "Печать" в мастере закрытия дня </summary>
		protected void OnCloseCafeSessionPrint(object sender, RoutedEventArgs e) { Events.OnCloseCafeSessionPrint(sender, e); }

		/// <summary> Обработчик нажатия кнопки "Перейти к заказам" в мастере закрытия дня </summary>
		protected void OnCloseCafeSessionGoToOrders(object sender, RoutedEventArgs e) { Events.OnCloseCafeSessionGoToOrders(sender, e); }

		/// <summary> Обработчик нажатия кнопки "Перейти к долгам" в мастере закрытия дня </summary>
		protected void OnCloseCafeSessionGoToDebts(object sender, RoutedEventArgs e) { Events.OnCloseCafeSessionGoToDebts(sender, e); }

		/// <summary> Обработчик нажатия кнопки "Перейти к доставкам" в мастере закрытия дня </summary>
		protected void OnCloseCafeSessionGoToDeliveries(object sender, RoutedEventArgs e) { Events.OnCloseCafeSessionGoToDeliveries(sender, e); }

		/// <summary> Обработчик нажатия кнопки "Закрыть личную смену пользователя" в мастере закрытия дня </summary>
		protected void OnCloseCafeSessionPersonalSessionClick(object sender, RoutedEventArgs e) { Events.OnCloseCafeSessionPersonalSessionClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnProductSearchOk(object sender, RoutedEventArgs e) { Events.OnProductSearchOk(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnProductSearchProductClick(object sender, RoutedEventArgs e) { Events.OnProductSearchProductClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnProductSearchMouseHold(object sender, RoutedEventArgs e) { Events.OnProductSearchMouseHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnProductSearchTouchHold(object sender, RoutedEventArgs e) { Events.OnProductSearchTouchHold(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnProductSearchAllFilters(object sender, RoutedEventArgs e) { Events.OnProductSearchAllFilters(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCreateNewItem(object sender, RoutedEventArgs e) { Events.OnCreateNewItem(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSwitchToSimpleProductSearch(object sender, RoutedEventArgs e) { Events.OnSwitchToSimpleProductSearch(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSwitchToAdvancedProductSearch(object sender, RoutedEventArgs e) { Events.OnSwitchToAdvancedProductSearch(sender, e); }

		/// <summary> Загружает событие перехода к редактору штрихкодов. </summary>
		protected void OnGoToBarcodeEditor(object sender, RoutedEventArgs e) { Events.OnGoToBarcodeEditor(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnRemoveFromStopList(object sender, RoutedEventArgs e) { Events.OnRemoveFromStopList(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPrintStopList(object sender, RoutedEventArgs e) { Events.OnPrintStopList(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowStopListSettingstPopup(object sender, RoutedEventArgs e) { Events.OnShowStopListSettingstPopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnInputDiscountCardNumber(object sender, RoutedEventArgs e) { Events.OnInputDiscountCardNumber(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnLockUIFromWaitingToCourierDeliveriesScreen(object sender, RoutedEventArgs e) { Events.OnLockUIFromWaitingToCourierDeliveriesScreen(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPastOrderCashMemoChequePrint(object sender, RoutedEventArgs e) { Events.OnPastOrderCashMemoChequePrint(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSearchAnotherPastOrder(object sender, RoutedEventArgs e) { Events.OnSearchAnotherPastOrder(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnPastOrderReturn(object sender, RoutedEventArgs e) { Events.OnPastOrderReturn(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnPastOrderSelected(object sender, RoutedEventArgs e) { Events.OnPastOrderSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnStopListProductAmountEditPopupAddToStopList(object sender, RoutedEventArgs e) { Events.OnStopListProductAmountEditPopupAddToStopList(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnStopListProductAmountEditPopupRemoveFromStopList(object sender, RoutedEventArgs e) { Events.OnStopListProductAmountEditPopupRemoveFromStopList(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnClearStopList(object sender, RoutedEventArgs e) { Events.OnClearStopList(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnStopListNextSize(object sender, RoutedEventArgs e) { Events.OnStopListNextSize(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnStopListPreviousSize(object sender, RoutedEventArgs e) { Events.OnStopListPreviousSize(sender, e); }

		/// <summary>
		/// Событие, возникающее при клике на кнопке на элементе группы в результате поиска.
		/// </summary>
		protected void OnSearchItemEditButtonClick(object sender, RoutedEventArgs e) { Events.OnSearchItemEditButtonClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnPrintDeliveryStickersForRegularOrderAmount(object sender, RoutedEventArgs e) { Events.OnPrintDeliveryStickersForRegularOrderAmount(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnAddDeliveryDefaultGuest(object sender, RoutedEventArgs e) { Events.OnAddDeliveryDefaultGuest(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCloseInputDiscountCardNumber(object sender, RoutedEventArgs e) { Events.OnCloseInputDiscountCardNumber(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSearchCustomerDiscountCard(object sender, RoutedEventArgs e) { Events.OnSearchCustomerDiscountCard(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnNewCustomerDiscountCard(object sender, RoutedEventArgs e) { Events.OnNewCustomerDiscountCard(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowCustomerInfo(object sender, RoutedEventArgs e) { Events.OnShowCustomerInfo(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSplitProductEqualParts(object sender, RoutedEventArgs e) { Events.OnSplitProductEqualParts(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnSplitProductUnequalParts(object sender, RoutedEventArgs e) { Events.OnSplitProductUnequalParts(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnUnbindCustomer(object sender, RoutedEventArgs e) { Events.OnUnbindCustomer(sender, e); }

		/// <summary> Загружает обработчик события нажатия кнопки ОК на окне ввода номера карты. </summary>
		protected void OnBraratroCardViewOk(object sender, RoutedEventArgs e) { Events.OnBraratroCardViewOk(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEarlyProcessingAmountSetValue(object sender, RoutedEventArgs e) { Events.OnEarlyProcessingAmountSetValue(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEarlyProcessingAmountPlusOne(object sender, RoutedEventArgs e) { Events.OnEarlyProcessingAmountPlusOne(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEarlyProcessingAmountMinusOne(object sender, RoutedEventArgs e) { Events.OnEarlyProcessingAmountMinusOne(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSaveKitchenProductIdleStatus(object sender, RoutedEventArgs e) { Events.OnSaveKitchenProductIdleStatus(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSaveKitchenProductProcessing1Status(object sender, RoutedEventArgs e) { Events.OnSaveKitchenProductProcessing1Status(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSaveKitchenProductProcessing2Status(object sender, RoutedEventArgs e) { Events.OnSaveKitchenProductProcessing2Status(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSaveKitchenProductProcessing3Status(object sender, RoutedEventArgs e) { Events.OnSaveKitchenProductProcessing3Status(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSaveKitchenProductProcessing4Status(object sender, RoutedEventArgs e) { Events.OnSaveKitchenProductProcessing4Status(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnSaveKitchenProductProcessedStatus(object sender, RoutedEventArgs e) { Events.OnSaveKitchenProductProcessedStatus(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSaveKitchenProductServedStatus(object sender, RoutedEventArgs e) { Events.OnSaveKitchenProductServedStatus(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowProductAssemblyChart(object sender, RoutedEventArgs e) { Events.OnShowProductAssemblyChart(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowKitchenFutureOrdersItemsPopup(object sender, RoutedEventArgs e) { Events.OnShowKitchenFutureOrdersItemsPopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowKitchenProductsFilterEditPopup(object sender, RoutedEventArgs e) { Events.OnShowKitchenProductsFilterEditPopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowKitchenProductActionsPopup(object sender, RoutedEventArgs e) { Events.OnShowKitchenProductActionsPopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnKitchenProductItemClick(object sender, RoutedEventArgs e) { Events.OnKitchenProductItemClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnKitchenProductsByStatusItemClick(object sender, RoutedEventArgs e) { Events.OnKitchenProductsByStatusItemClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnKitchenProductItemMouseUp(object sender, RoutedEventArgs e) { Events.OnKitchenProductItemMouseUp(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnKitchenProductItemAmountClick(object sender, RoutedEventArgs e) { Events.OnKitchenProductItemAmountClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnKitchenProductItemAmountMouseUp(object sender, RoutedEventArgs e) { Events.OnKitchenProductItemAmountMouseUp(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnKitchenCourseItemClick(object sender, RoutedEventArgs e) { Events.OnKitchenCourseItemClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnResetKitchenDisplayScrollPosition(object sender, RoutedEventArgs e) { Events.OnResetKitchenDisplayScrollPosition(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnScrollDownOnProductsByProductsScreen(object sender, RoutedEventArgs e) { Events.OnScrollDownOnProductsByProductsScreen(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnScrollUpOnProductsByProductsScreen(object sender, RoutedEventArgs e) { Events.OnScrollUpOnProductsByProductsScreen(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowKitchenProductsByOrderScreen(object sender, RoutedEventArgs e) { Events.OnShowKitchenProductsByOrderScreen(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowKitchenProductsByServeScreen(object sender, RoutedEventArgs e) { Events.OnShowKitchenProductsByServeScreen(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowKitchenProductsByProductsScreen(object sender, RoutedEventArgs e) { Events.OnShowKitchenProductsByProductsScreen(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowKitchenItemsGroupActionsPopup(object sender, RoutedEventArgs e) { Events.OnShowKitchenItemsGroupActionsPopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnShowKitchenDeliveryCommentMessageBoxPopup(object sender, RoutedEventArgs e) { Events.OnShowKitchenDeliveryCommentMessageBoxPopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnKitchenItemsGroupHeaderMouseUp(object sender, RoutedEventArgs e) { Events.OnKitchenItemsGroupHeaderMouseUp(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSetDishForKitchenProductCounter(object sender, RoutedEventArgs e) { Events.OnSetDishForKitchenProductCounter(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFocusSelectedSection(object sender, RoutedEventArgs e) { Events.OnFocusSelectedSection(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFocusSelectedRegularStatus(object sender, RoutedEventArgs e) { Events.OnFocusSelectedRegularStatus(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnFocusSelectedRecallStatus(object sender, RoutedEventArgs e) { Events.OnFocusSelectedRecallStatus(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectAllSections(object sender, RoutedEventArgs e) { Events.OnSelectAllSections(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectAllRegularStatuses(object sender, RoutedEventArgs e) { Events.OnSelectAllRegularStatuses(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSelectAllRecallStatuses(object sender, RoutedEventArgs e) { Events.OnSelectAllRecallStatuses(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSaveKitchenProductsFilter(object sender, RoutedEventArgs e) { Events.OnSaveKitchenProductsFilter(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnChangeNotificationDuration(object sender, RoutedEventArgs e) { Events.OnChangeNotificationDuration(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnIncrementNotificationDuration(object sender, RoutedEventArgs e) { Events.OnIncrementNotificationDuration(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDecrementNotificationDuration(object sender, RoutedEventArgs e) { Events.OnDecrementNotificationDuration(sender, e); }

	    /// <summary> Загружает события. </summary>
        protected void OnSelectProductAndShowAsemblyChart(object sender, RoutedEventArgs e) { Events.OnSelectProductAndShowAsemblyChart(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCloseAsemblyChartPopup(object sender, RoutedEventArgs e) { Events.OnCloseAsemblyChartPopup(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnOpenOrderSelected(object sender, RoutedEventArgs e) { Events.OnOpenOrderSelected(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSuspendClientCardBoundOrderSearch(object sender, RoutedEventArgs e) { Events.OnSuspendClientCardBoundOrderSearch(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnResumeClientCardBoundOrderSearch(object sender, RoutedEventArgs e) { Events.OnResumeClientCardBoundOrderSearch(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnEnterConnectionCode(object sender, RoutedEventArgs e) { Events.OnEnterConnectionCode(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCustomerEditCardTypeSelect(object sender, RoutedEventArgs e) { Events.OnCustomerEditCardTypeSelect(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnCustomerEditPriceCategorySelect(object sender, RoutedEventArgs e) { Events.OnCustomerEditPriceCategorySelect(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnSaveCustomerAndContinue(object sender, RoutedEventArgs e) { Events.OnSaveCustomerAndContinue(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnProductCommentEditCancel(object sender, RoutedEventArgs e) { Events.OnProductCommentEditCancel(sender, e); }
		
		/// <summary> Загружает событие. </summary>
		protected void OnProductCommentEditOk(object sender, RoutedEventArgs e) { Events.OnProductCommentEditOk(sender, e); }
		
		/// <summary> Загружает события. </summary>
		protected void OnProductCommentEditDelete(object sender, RoutedEventArgs e) { Events.OnProductCommentEditDelete(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnProductOpenPriceEditCancel(object sender, RoutedEventArgs e) { Events.OnProductOpenPriceEditCancel(sender, e); }
		
		/// <summary> Загружает событие. </summary>
		protected void OnProductOpenPriceEditOk(object sender, RoutedEventArgs e) { Events.OnProductOpenPriceEditOk(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnDebtClick(object sender, RoutedEventArgs e) { Events.OnDebtClick(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnUpdateDebtsClick(object sender, RoutedEventArgs e) { Events.OnUpdateDebtsClick(sender, e); }
		
		/// <summary> Загружает событие подтверждения редактирования купона. </summary>
		protected void OnCouponEditOk(object sender, RoutedEventArgs e) { Events.OnCouponEditOk(sender, e); }

		/// <summary> Загружает событие добавления купона. </summary>
		protected void OnAddCoupon(object sender, RoutedEventArgs e) { Events.OnAddCoupon(sender, e); }

		/// <summary> Загружает событие удаления купона. </summary>
		protected void OnRemoveCoupon(object sender, RoutedEventArgs e) { Events.OnRemoveCoupon(sender, e); }

		/// <summary> Загружает событие удаления при редактировании купона. </summary>
		protected void OnCouponEditDelete(object sender, RoutedEventArgs e) { Events.OnCouponEditDelete(sender, e); }

		/// <summary> Загружает событие редактирования реферера. </summary>
		protected void OnEditCustomerReferrer(object sender, RoutedEventArgs e) { Events.OnEditCustomerReferrer(sender, e); }

		/// <summary> Загружает событие <c> Ok </c> редактирования реферера. </summary>
		protected void OnEditCustomerReferrerOk(object sender, RoutedEventArgs e) { Events.OnEditCustomerReferrerOk(sender, e); }

		/// <summary> Загружает событие <c> Удалить </c> редактирования реферера. </summary>
		protected void OnEditCustomerReferrerDelete(object sender, RoutedEventArgs e) { Events.OnEditCustomerReferrerDelete(sender, e); }

		/// <summary> Загружает событие выбора режима с разделением оплаты. </summary>
		protected void OnMultiCashRegistersPaymentModeSelection_ShouldSplit(object sender, RoutedEventArgs e) { Events.OnMultiCashRegistersPaymentModeSelection_ShouldSplit(sender, e); }

		/// <summary> Загружает событие выбора режима без разделения оплаты. </summary>
		protected void OnMultiCashRegistersPaymentModeSelection_DontSplit(object sender, RoutedEventArgs e) { Events.OnMultiCashRegistersPaymentModeSelection_DontSplit(sender, e); }

		/// <summary> Загружает событие отмены выбора режима оплаты. </summary>
		protected void OnMultiCashRegistersPaymentModeSelection_Cancel(object sender, RoutedEventArgs e) { Events.OnMultiCashRegistersPaymentModeSelection_Cancel(sender, e); }
		
		/// <summary> Загружает событие для предоплаты. </summary>
		protected void OnPreliminaryPaymentClick(object sender, RoutedEventArgs e) { Events.OnPreliminaryPaymentClick(sender, e); }

		/// <summary> Загружает событие экстренной предоплаты. </summary>
		protected void OnShowEmergencyPreliminaryPayment(object sender, RoutedEventArgs e) { Events.OnShowEmergencyPreliminaryPayment(sender, e); }

		/// <summary> Загружает событие отмены загрузки приложения. </summary>
		protected void OnApplicationLoadingCancel(object sender, RoutedEventArgs e) { Events.OnApplicationLoadingCancel(sender, e); }

		/// <summary> Загружает событие запуска кассового сервера. </summary>
		protected void OnCashServerStarted(object sender, RoutedEventArgs e) { Events.OnCashServerStarted(sender, e); }

		/// <summary> Загружает событие автоматического добавления устройства. </summary>
		protected void OnReaderDeviceAddAutomatically(object sender, RoutedEventArgs e) { Events.OnReaderDeviceAddAutomatically(sender, e); }

		/// <summary> Загружает событие ручного добавления устройства. </summary>
		protected void OnReaderDeviceAddManually(object sender, RoutedEventArgs e) { Events.OnReaderDeviceAddManually(sender, e); }

		/// <summary> Загружает событие редактирования устройства. </summary>
		protected void OnReaderDeviceEdit(object sender, RoutedEventArgs e) { Events.OnReaderDeviceEdit(sender, e); }

		/// <summary> Загружает событие сохранения устройства. </summary>
		protected void OnReaderDeviceSaveClick(object sender, RoutedEventArgs e) { Events.OnReaderDeviceSaveClick(sender, e); }

		/// <summary> Загружает событие удаления устройства. </summary>
		protected void OnReaderDeviceRemoveClick(object sender, RoutedEventArgs e) { Events.OnReaderDeviceRemoveClick(sender, e); }

		/// <summary> Загружает событие сохранения устройства. </summary>
		protected void OnReaderDeviceSave(object sender, RoutedEventArgs e) { Events.OnReaderDeviceSave(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnReaderDeviceRemove(object sender, RoutedEventArgs e) { Events.OnReaderDeviceRemove(sender, e); }

		/// <summary> Загружает события. </summary>
		protected void OnReaderDeviceSelectPosType(object sender, RoutedEventArgs e) { Events.OnReaderDeviceSelectPosType(sender, e); }

		/// <summary> Загружает событие выбора типа клавиатуры. </summary>
		protected void OnReaderDeviceSelectKeyboardType(object sender, RoutedEventArgs e) { Events.OnReaderDeviceSelectKeyboardType(sender, e); }

		/// <summary> Загружает событие выбора POS-устройства приложения. </summary>
		protected void OnReaderDeviceSelectPosApplicationDevice(object sender, RoutedEventArgs e) { Events.OnReaderDeviceSelectPosApplicationDevice(sender, e); }

		/// <summary> Загружает событие выбора клавиатурного устройства приложения. </summary>
		protected void OnReaderDeviceSelectKeyboardApplicationDevice(object sender, RoutedEventArgs e) { Events.OnReaderDeviceSelectKeyboardApplicationDevice(sender, e); }

		/// <summary> Загружает событие выбора преобразования регистра клавиатуры. </summary>
		protected void OnReaderDeviceSelectKeyboardCaseConversion(object sender, RoutedEventArgs e) { Events.OnReaderDeviceSelectKeyboardCaseConversion(sender, e); }
		
		/// <summary> Загружает событие обновления списка денежных ящиков. </summary>
		protected void OnRefreshCashDrawersList(object sender, RoutedEventArgs e) { Events.OnRefreshCashDrawersList(sender, e); }

		/// <summary> Загружает событие привязки ящика пользователя. </summary>
		protected void OnCashDrawerToUserBind(object sender, RoutedEventArgs e) { Events.OnCashDrawerToUserBind(sender, e); }

		/// <summary> Загружает событие отмены привязки ящика пользователя. </summary>
		protected void OnCashDrawerToUserUnBind(object sender, RoutedEventArgs e) { Events.OnCashDrawerToUserUnBind(sender, e); }

		/// <summary> Загружает событие перерасчета ящика. </summary>
		protected void OnRecalculateCashDrawer(object sender, RoutedEventArgs e) { Events.OnRecalculateCashDrawer(sender, e); }

		/// <summary> Загружает событие выплаты ящика. </summary>
		protected void OnPayOutCashDrawer(object sender, RoutedEventArgs e) { Events.OnPayOutCashDrawer(sender, e); }

		/// <summary> Загружает событие списания всех запасов товаров. </summary>
		protected void OnWriteoffAllProductStocks(object sender, RoutedEventArgs e) { Events.OnWriteoffAllProductStocks(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnShowProductStockActionsPopup(object sender, RoutedEventArgs e) { Events.OnShowProductStockActionsPopup(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnExecuteProductStockAction(object sender, RoutedEventArgs e) { Events.OnExecuteProductStockAction(sender, e); }

        /// <summary> Загружает событие обновления веса. </summary>
        protected void OnProductStockActionUpdateWeight(object sender, RoutedEventArgs e) { Events.OnProductStockActionUpdateWeight(sender, e); }

        /// <summary> Загружает события нажатия кнопки печати этикетки цены. </summary>
        protected void OnPrintPriceTicketClick(object sender, RoutedEventArgs e) { Events.OnPrintPriceTicketClick(sender, e); }

        /// <summary> Загружается событие отмены в строке поиска. </summary>
        protected void OnStringSearchCancel(object sender, RoutedEventArgs e) { Events.OnStringSearchCancel(sender, e); }
        
		/// <summary> Загружает событие Ок в представлении расширенного номера. </summary>
		protected void OnExtendedNumericViewOk(object sender, RoutedEventArgs e) { Events.OnExtendedNumericViewOk(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnKeyboardWindowViewOk(object sender, RoutedEventArgs e) { Events.OnKeyboardWindowViewOk(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnEgaisMarkUnsealOperationsSave(object sender, RoutedEventArgs e) { Events.OnEgaisMarkUnsealOperationsSave(sender, e); }
		
        /// <summary> Загружает событие изменения выбранного действия (режима EGAIS). </summary>
        protected void OnEgaisSelectedActionChanged(object sender, RoutedEventArgs e) { Events.OnEgaisSelectedActionChanged(sender, e); }

        /// <summary> Загружает события. </summary>
        protected void OnEgaisSelectedOrganizationChanged(object sender, RoutedEventArgs e) { Events.OnEgaisSelectedOrganizationChanged(sender, e); }

        /// <summary> Загружает событие изменения выбранного типа списания. </summary>
        protected void OnEgaisSelectedWriteoffTypeChanged(object sender, RoutedEventArgs e) { Events.OnEgaisSelectedWriteoffTypeChanged(sender, e); }

        /// <summary> Загружает событие обновления списка АТТН. </summary>
        protected void OnEgaisInvoicesListRefresh(object sender, RoutedEventArgs e) { Events.OnEgaisInvoicesListRefresh(sender, e); }

        /// <summary> Загружает событие редактирования входящей АТТН. </summary>
        protected void OnEgaisIncomingInvoiceEdit(object sender, RoutedEventArgs e) { Events.OnEgaisIncomingInvoiceEdit(sender, e); }

        /// <summary> Загружает событие обмена проблемами по входящей АТТН. </summary>
        protected void OnEgaisIncomingInvoiceProblem(object sender, RoutedEventArgs e) { Events.OnEgaisIncomingInvoiceProblem(sender, e); }

        /// <summary> Загружает событие подтверждения входящей АТТН. </summary>
        protected void OnEgaisIncomingInvoiceConfirm(object sender, RoutedEventArgs e) { Events.OnEgaisIncomingInvoiceConfirm(sender, e); }

        /// <summary> Загружает событие редактирования позиции входящей АТТН. </summary>
        protected void OnEgaisIncomingInvoiceItemEdit(object sender, RoutedEventArgs e) { Events.OnEgaisIncomingInvoiceItemEdit(sender, e); }

        /// <summary> Загружает событие очистки статусов подтвержденности марок контролируемых товаров в позиции входящей АТТН. </summary>
        protected void OnEgaisIncomingInvoiceItemMarkConfirmClear(object sender, RoutedEventArgs e) { Events.OnEgaisIncomingInvoiceItemMarkConfirmClear(sender, e); }

        /// <summary> Загружает событие редактирования фактического количества в позиции входящей АТТН. </summary>
        protected void OnEgaisIncomingInvoiceItemActualAmountEdit(object sender, RoutedEventArgs e) { Events.OnEgaisIncomingInvoiceItemActualAmountEdit(sender, e); }

        /// <summary> Загружает событие сохранения позиции входящей АТТН. </summary>
        protected void OnEgaisIncomingInvoiceItemSave(object sender, RoutedEventArgs e) { Events.OnEgaisIncomingInvoiceItemSave(sender, e); }

        /// <summary> Загружает событие отмены изменений позиции входящей АТТН. </summary>
        protected void OnEgaisIncomingInvoiceItemCancelChanges(object sender, RoutedEventArgs e) { Events.OnEgaisIncomingInvoiceItemCancelChanges(sender, e); }

        /// <summary> Загружает событие коммутации с шага редактирования позиции входящей АТТН на экран дополнительных операций. </summary>
        protected void OnEgaisIncomingInvoiceItemSwitchToAdditionalOperations(object sender, RoutedEventArgs e) { Events.OnEgaisIncomingInvoiceItemSwitchToAdditionalOperations(sender, e); }

        /// <summary> Загружает событие перехода на шаг блокировки при редактировании позиции АТТН. </summary>
        protected void OnEgaisIncomingInvoiceItemLockUI(object sender, RoutedEventArgs e) { Events.OnEgaisIncomingInvoiceItemLockUI(sender, e); }

        /// <summary> Загружает событие перехода по шагам мастера формирования чека коррекции. </summary>
        protected void OnCorrectionChequeChangeMode(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeChangeMode(sender, e); }

        /// <summary> Загружает событие выбора СНО для чека коррекции. </summary>
        protected void OnCorrectionChequeSelectTaxSystemType(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeSelectTaxSystemType(sender, e); }

        /// <summary> Загружает событие выбора типа чека коррекции. </summary>
        protected void OnCorrectionChequeSelectType(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeSelectType(sender, e); }

        /// <summary> Загружает событие выбора способа расчета для чека коррекции. </summary>
        protected void OnCorrectionChequeSelectOperation(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeSelectOperation(sender, e); }

        /// <summary> Загружает событие выбора типа расчета по чеку приход/возврат. </summary>
        protected void OnCorrectionChequeSelectTransferType(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeSelectTransferType(sender, e); }

        /// <summary> Загружает событие выбора ставки НДС для чека коррекции. </summary>
        protected void OnCorrectionChequeSelectTaxRate(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeSelectTaxRate(sender, e); }

        /// <summary> Загружает событие выбора типа расчета для позиций чека коррекции. </summary>
        protected void OnCorrectionChequeSelectPaymentType(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeSelectPaymentType(sender, e); }

        /// <summary> Загружает событие установки даты документа основания на текущее время в чеке коррекции. </summary>
        protected void OnCorrectionChequeSelectDocumentDate(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeSelectDocumentDate(sender, e); }

        /// <summary> Загружает событие печати чека коррекции. </summary>
        protected void OnCorrectionChequePrint(object sender, RoutedEventArgs e) { Events.OnCorrectionChequePrint(sender, e); }

        /// <summary> Загружает событие редактирования расчетного итога чека коррекции. </summary>
        protected void OnCorrectionChequeEditCalculationSum(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditCalculationSum(sender, e); }

        /// <summary> Загружает событие редактирования значения, принятого от покупателя наличными в чеке коррекции. </summary>
        protected void OnCorrectionChequeEditCashSum(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditCashSum(sender, e); }

        /// <summary> Загружает событие установки для чека коррекции суммы, принятой от покупателя безналичными. </summary>
        protected void OnCorrectionChequeEditElectronicSum(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditElectronicSum(sender, e); }

        /// <summary> Загружает событие установки для чека коррекции суммы, принятой от покупателя предоплатой. </summary>
        protected void OnCorrectionChequeEditPrepaySum(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditPrepaySum(sender, e); }

        /// <summary> Загружает событие установки для чека коррекции суммы, принятой от покупателя постоплатой (в кредит). </summary>
        protected void OnCorrectionChequeEditPostpaySum(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditPostpaySum(sender, e); }

        /// <summary> Загружает событие установки для чека коррекции суммы, принятой от покупателя встречным предоставлением. </summary>
        protected void OnCorrectionChequeEditConsiderationSum(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditConsiderationSum(sender, e); }

        /// <summary> Загружает обработчик события установки ставки НДС "Без НДС" для чека коррекции. </summary>
        protected void OnCorrectionChequeEditTaxRateNoVat(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditTaxRateNoVat(sender, e); }

        /// <summary> Загружает обработчик события установки ставки НДС "0%" для чека коррекции. </summary>
        protected void OnCorrectionChequeEditTaxRateVat0(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditTaxRateVat0(sender, e); }

        /// <summary> Загружает обработчик события установки ставки НДС "5%" для чека коррекции. </summary>
        protected void OnCorrectionChequeEditTaxRateVat5(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditTaxRateVat5(sender, e); }

        /// <summary> Загружает обработчик события установки ставки НДС "5/105" для чека коррекции. </summary>
        protected void OnCorrectionChequeEditTaxRateVat5To105(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditTaxRateVat5To105(sender, e); }

        /// <summary> Загружает обработчик события установки ставки НДС "7%" для чека коррекции. </summary>
        protected void OnCorrectionChequeEditTaxRateVat7(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditTaxRateVat7(sender, e); }

        /// <summary> Загружает обработчик события установки ставки НДС "7/107" для чека коррекции. </summary>
        protected void OnCorrectionChequeEditTaxRateVat7To107(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditTaxRateVat7To107(sender, e); }

        /// <summary> Загружает обработчик события установки ставки НДС "10%" для чека коррекции. </summary>
        protected void OnCorrectionChequeEditTaxRateVat10(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditTaxRateVat10(sender, e); }

        /// <summary> Загружает обработчик события установки ставки НДС "10/110" для чека коррекции. </summary>
        protected void OnCorrectionChequeEditTaxRateVat10To110(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditTaxRateVat10To110(sender, e); }

        /// <summary> Загружает обработчик события установки ставки НДС "20%" для чека коррекции. </summary>
        protected void OnCorrectionChequeEditTaxRateVat20(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditTaxRateVat20(sender, e); }

        /// <summary> Загружает обработчик события установки ставки НДС "20/120" для чека коррекции. </summary>
        protected void OnCorrectionChequeEditTaxRateVat20To120(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditTaxRateVat20To120(sender, e); }

        /// <summary> Загружает обработчик события установки ставки НДС "22%" для чека коррекции. </summary>
        protected void OnCorrectionChequeEditTaxRateVat22(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditTaxRateVat22(sender, e); }

        /// <summary> Загружает обработчик события установки ставки НДС "22/122" для чека коррекции. </summary>
        protected void OnCorrectionChequeEditTaxRateVat22To122(object sender, RoutedEventArgs e) { Events.OnCorrectionChequeEditTaxRateVat22To122(sender, e); }

        /// <summary>
        /// Выбор типа оплаты для возвращаемой позиции или заказа.
        /// </summary>
        protected void OnSelectPaymentType(object sender, RoutedEventArgs e) { Events.OnSelectPaymentType(sender, e); }

        /// <summary> Загружает обработчик события печати чека возврата. </summary>
        protected void OnPrintReturnCheque(object sender, RoutedEventArgs e) { Events.OnPrintReturnCheque(sender, e); }

        /// <summary> Загружает обработчик события изменения группы в которую входит позиция при возврате блюд. </summary>
        protected void OnReturnProductsChangeItemParent(object sender, RoutedEventArgs e) { Events.OnReturnProductsChangeItemParent(sender, e); }

        /// <summary> Загружает обработчик события перехода к доп. операциям при возврате блюд. </summary>
        protected void OnReturnProductsAdditionalOperations(object sender, RoutedEventArgs e) { Events.OnReturnProductsAdditionalOperations(sender, e); }

        /// <summary> Загружает обработчик события выбора секции для возврата блюд. </summary>
        protected void OnReturnProductsChooseRestaurantSection(object sender, RoutedEventArgs e) { Events.OnReturnProductsChooseRestaurantSection(sender, e); }

        /// <summary> Загружает обработчик события выбора типа заказа для возврата блюд. </summary>
        protected void OnReturnProductsChooseOrderType(object sender, RoutedEventArgs e) { Events.OnReturnProductsChooseOrderType(sender, e); }

        /// <summary> Загружает обработчик события выбора системы налогообложения для возврата блюд. </summary>
        protected void OnReturnProductsChooseTaxationSystem(object sender, RoutedEventArgs e) { Events.OnReturnProductsChooseTaxationSystem(sender, e); }

        /// <summary> Загружает обработчик события выбора типа удаления для возврата блюд. </summary>
        protected void OnReturnProductsChooseRemovalType(object sender, RoutedEventArgs e) { Events.OnReturnProductsChooseRemovalType(sender, e); }

        /// <summary> Загружает обработчик события выполнения действия плагина на экране возврата товаров. </summary>
        protected void OnPerformPluginActionForPastOrder(object sender, RoutedEventArgs e) { Events.OnPerformPluginActionForPastOrder(sender, e); }

        /// <summary> Загружает обработчик события нажатия кнопки редактирования реквизитов организации на экране возврата товаров. </summary>
        protected void OnOrganizationDetailsEditForReturnProductsClick(object sender, RoutedEventArgs e) { Events.OnOrganizationDetailsEditForReturnProductsClick(sender, e); }

        /// <summary> Загружает обработчик нажатия на область множественного выбора позиции при возврате блюд. </summary>
        protected void OnReturnProductItemMultipleSelectionAreaClick(object sender, RoutedEventArgs e) { Events.OnReturnProductItemMultipleSelectionAreaClick(sender, e); }

        /// <summary> Загружает событие нажатия кнопки отмены изменений для экрана возврата блюд. </summary>
        protected void OnReturnProductsCancelChanges(object sender, RoutedEventArgs e) { Events.OnReturnProductsCancelChanges(sender, e); }

        /// <summary> Загружает обработчик события выбора типа чека. </summary>
        protected void OnBuyChequeTypeClick(object sender, RoutedEventArgs e) { Events.OnBuyChequeTypeClick(sender, e); }

        /// <summary> Загружает событие редактирования устройства. </summary>
        protected void OnHardwareEdit(object sender, RoutedEventArgs e) { Events.OnHardwareEdit(sender, e); }

        /// <summary> Загружает событие запуска/остановки устройства. </summary>
        protected void OnHardwareStartStop(object sender, RoutedEventArgs e) { Events.OnHardwareStartStop(sender, e); }

        /// <summary> Загружает событие теста устройства. </summary>
        protected void OnHardwareTest(object sender, RoutedEventArgs e) { Events.OnHardwareTest(sender, e); }

        /// <summary> Загружает событие сохранения устройства. </summary>
        protected void OnHardwareEditSave(object sender, RoutedEventArgs e) { Events.OnHardwareEditSave(sender, e); }

        /// <summary> Загружает событие добавления устройства. </summary>
        protected void OnHardwareDeviceAdd(object sender, RoutedEventArgs e) { Events.OnHardwareDeviceAdd(sender, e); }

        /// <summary> Загружает событие сохранения весов. </summary>
        protected void OnScalesEditSaveClick(object sender, RoutedEventArgs e) { Events.OnScalesEditSaveClick(sender, e); }

		/// <summary> Загружает событие нажатия кнопки "Сохранить" в окне редактирования внешних весов. </summary>
		protected void OnExternalScalesEditSaveClick(object sender, RoutedEventArgs e) { Events.OnExternalScalesEditSaveClick(sender, e); }

        /// <summary> Загружает событие сохранения принтера. </summary>
        protected void OnPrinterEditSaveClick(object sender, RoutedEventArgs e) { Events.OnPrinterEditSaveClick(sender, e); }

        /// <summary> Загружает событие сохранения кассового аппарата. </summary>
        protected void OnCashRegisterEditSaveClick(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditSaveClick(sender, e); }

        /// <summary> Загружает событие изменения модели устройства. </summary>
        protected void OnHardwareChangeModel(object sender, RoutedEventArgs e) { Events.OnHardwareChangeModel(sender, e); }

        /// <summary> Загружает событие изменения модели устройства. </summary>
        protected void OnHardwareChangeModelClick(object sender, RoutedEventArgs e) { Events.OnHardwareChangeModelClick(sender, e); }

        /// <summary> Загружает событие удаления устройства. </summary>
        protected void OnHardwareDeviceRemove(object sender, RoutedEventArgs e) { Events.OnHardwareDeviceRemove(sender, e); }

        /// <summary> Загружает событие удаления устройства. </summary>
        protected void OnHardwareDeviceRemoveClick(object sender, RoutedEventArgs e) { Events.OnHardwareDeviceRemoveClick(sender, e); }

        /// <summary> Загружает событие выбора скорости весов. </summary>
        protected void OnScalesEditBaud(object sender, RoutedEventArgs e) { Events.OnScalesEditBaud(sender, e); }

        /// <summary> Загружает событие выбора длины описания весов. </summary>
        protected void OnScalesEditDescriptionWidth(object sender, RoutedEventArgs e) { Events.OnScalesEditDescriptionWidth(sender, e); }

        /// <summary> Загружает событие выбора какого типа драйвер для весов используется. </summary>
        protected void OnScalesEditDriverType(object sender, RoutedEventArgs e) { Events.OnScalesEditDriverType(sender, e); }

        /// <summary> Загружает событие выбора локального порта обновления весов. </summary>
        protected void OnScalesEditLocalUpd(object sender, RoutedEventArgs e) { Events.OnScalesEditLocalUpd(sender, e); }

        /// <summary> Загружает событие выбора номера порта в весах. </summary>
        protected void OnScalesEditPortNumber(object sender, RoutedEventArgs e) { Events.OnScalesEditPortNumber(sender, e); }

        /// <summary> Загружает событие выбора таймаута порта весов. </summary>
        protected void OnScalesEditPortTimeout(object sender, RoutedEventArgs e) { Events.OnScalesEditPortTimeout(sender, e); }
        
        /// <summary> Загружает событие выбора формат цены весов. </summary>
        protected void OnScalesEditPriceFormat(object sender, RoutedEventArgs e) { Events.OnScalesEditPriceFormat(sender, e); }
        
        /// <summary> Загружает событие выбора типа порта весов. </summary>
        protected void OnScalesEditPortType(object sender, RoutedEventArgs e) { Events.OnScalesEditPortType(sender, e); }
        
        /// <summary> Загружает событие выбора удаленного TCP-порта весов. </summary>
        protected void OnScalesEditRemoteTcp(object sender, RoutedEventArgs e) { Events.OnScalesEditRemoteTcp(sender, e); }

        /// <summary> Загружает событие выбора удаленного порта обновления весов. </summary>
        protected void OnScalesEditRemoteUpd(object sender, RoutedEventArgs e) { Events.OnScalesEditRemoteUpd(sender, e); }
        
        /// <summary> Загружает событие выбора терминала весов. </summary>
        protected void OnScalesEditTerminal(object sender, RoutedEventArgs e) { Events.OnScalesEditTerminal(sender, e); }

        /// <summary> Загружает событие устойчивого времени весов. </summary>
        protected void OnScalesEditTimeStable(object sender, RoutedEventArgs e) { Events.OnScalesEditTimeStable(sender, e); }
        
        /// <summary> Загружает событие выбора типа порта принтера. </summary>
        protected void OnPrinterEditPortType(object sender, RoutedEventArgs e) { Events.OnPrinterEditPortType(sender, e); }

        /// <summary> Загружает событие редактирования сетевого устройства принтера. </summary>
        protected void OnPrinterEditNetworkPortNumber(object sender, RoutedEventArgs e) { Events.OnPrinterEditNetworkPortNumber(sender, e); }

        /// <summary> Загружает событие редактирования номера порта устаревшего принтера. </summary>
        protected void OnPrinterEditLegacyPortNumber(object sender, RoutedEventArgs e) { Events.OnPrinterEditLegacyPortNumber(sender, e); }

        /// <summary> Загружает событие редактирования устаревшего устройства принтера. </summary>
        protected void OnPrinterEditLegacyBaudRate(object sender, RoutedEventArgs e) { Events.OnPrinterEditLegacyBaudRate(sender, e); }

        /// <summary> Загружает событие редактирования устаревшего устройства принтера. </summary>
        protected void OnPrinterEditLegacyFlowControl(object sender, RoutedEventArgs e) { Events.OnPrinterEditLegacyFlowControl(sender, e); }

        /// <summary> Загружает событие редактирования точки на дюйм принтера. </summary>
        protected void OnPrinterEditDpi(object sender, RoutedEventArgs e) { Events.OnPrinterEditDpi(sender, e); }

		/// <summary> Загружает событие редактирования отступа от последней значимой строки чека (снизу) до обрезки бумаги (автообрезки). </summary>
        protected void OnPrinterEditEmptyLines(object sender, RoutedEventArgs e) { Events.OnPrinterEditEmptyLines(sender, e); }

		/// <summary> Загружает событие редактирования ориентации печати принтера. </summary>
        protected void OnPrinterEditPrintOrientation(object sender, RoutedEventArgs e) { Events.OnPrinterEditPrintOrientation(sender, e); }

        /// <summary> Загружает событие редактирования ширины страницы принтера. </summary>
        protected void OnPrinterEditPageWidth(object sender, RoutedEventArgs e) { Events.OnPrinterEditPageWidth(sender, e); }

        /// <summary> Загружает событие редактирования высоты страницы принтеров. </summary>
        protected void OnPrinterEditPageHeight(object sender, RoutedEventArgs e) { Events.OnPrinterEditPageHeight(sender, e); }

        /// <summary> Загружает событие редактирования принтера ширины страницы в мм. </summary>
        protected void OnPrinterEditPageWidthInMm(object sender, RoutedEventArgs e) { Events.OnPrinterEditPageWidthInMm(sender, e); }

        /// <summary> Загружает событие редактирования принтера высота страницы в мм. </summary>
        protected void OnPrinterEditPageHeightInMm(object sender, RoutedEventArgs e) { Events.OnPrinterEditPageHeightInMm(sender, e); }

        /// <summary> Загружает событие редактирования автоматической ширины принтера. </summary>
        protected void OnPrinterEditAutoWidth(object sender, RoutedEventArgs e) { Events.OnPrinterEditAutoWidth(sender, e); }

        /// <summary> Загружает событие редактирования автоматической высоты принтера. </summary>
        protected void OnPrinterEditAutoHeight(object sender, RoutedEventArgs e) { Events.OnPrinterEditAutoHeight(sender, e); }

        /// <summary> Загружает событие редактирования левого поля принтера. </summary>
        protected void OnPrinterEditMarginLeft(object sender, RoutedEventArgs e) { Events.OnPrinterEditMarginLeft(sender, e); }

        /// <summary> Загружает событие редактирования правого поля принтера. </summary>
        protected void OnPrinterEditMarginRight(object sender, RoutedEventArgs e) { Events.OnPrinterEditMarginRight(sender, e); }

        /// <summary> Загружает событие редактирования верхнего поля принтера. </summary>
        protected void OnPrinterEditMarginTop(object sender, RoutedEventArgs e) { Events.OnPrinterEditMarginTop(sender, e); }

        /// <summary> Загружает событие редактирования нижнего поля принтера. </summary>
        protected void OnPrinterEditMarginBottom(object sender, RoutedEventArgs e) { Events.OnPrinterEditMarginBottom(sender, e); }

        /// <summary> Загружает событие редактирования принтера количество строк. </summary>
        protected void OnPrinterEditLinesCount(object sender, RoutedEventArgs e) { Events.OnPrinterEditLinesCount(sender, e); }

        /// <summary> Загружает событие редактирования системного имени принтера. </summary>
        protected void OnPrinterEditSystemPrinterName(object sender, RoutedEventArgs e) { Events.OnPrinterEditSystemPrinterName(sender, e); }

        /// <summary> Загружает событие редактирования семейства шрифтов принтера. </summary>
        protected void OnPrinterEditFontFamily(object sender, RoutedEventArgs e) { Events.OnPrinterEditFontFamily(sender, e); }

        /// <summary> Загружает событие редактирования размера шрифта принтера. </summary>
        protected void OnPrinterEditFontSize(object sender, RoutedEventArgs e) { Events.OnPrinterEditFontSize(sender, e); }

		/// <summary> Загружает событие редактирования необработанной команды текста принтера. </summary>
        protected void OnPrinterEditTextRawCommand(object sender, RoutedEventArgs e) { Events.OnPrinterEditTextRawCommand(sender, e); }

        /// <summary> Загружает событие редактирования необработанной команды штрихкода принтера. </summary>
        protected void OnPrinterEditBarcodeRawCommand(object sender, RoutedEventArgs e) { Events.OnPrinterEditBarcodeRawCommand(sender, e); }

        /// <summary> Загружает событие редактирования принтера команда Qr-кода. </summary>
        protected void OnPrinterEditQrCodeRawCommand(object sender, RoutedEventArgs e) { Events.OnPrinterEditQrCodeRawCommand(sender, e); }

        /// <summary> Загружает событие редактирования необработанной команды логотипа принтера. </summary>
        protected void OnPrinterEditLogoRawCommand(object sender, RoutedEventArgs e) { Events.OnPrinterEditLogoRawCommand(sender, e); }

        /// <summary> Загружает событие редактирования необработанной команды звонка принтера. </summary>
        protected void OnPrinterEditBellRawCommand(object sender, RoutedEventArgs e) { Events.OnPrinterEditBellRawCommand(sender, e); }

        /// <summary> Загружает событие редактирования необработанной команды импульса принтера. </summary>
        protected void OnPrinterEditPulseRawCommand(object sender, RoutedEventArgs e) { Events.OnPrinterEditPulseRawCommand(sender, e); }

        /// <summary> Загружает событие редактирования жирного шрифта принтера. </summary>
        protected void OnPrinterEditFontBold(object sender, RoutedEventArgs e) { Events.OnPrinterEditFontBold(sender, e); }

        /// <summary> Загружает событие редактирования принтера ID продукта. </summary>
        protected void OnPrinterEditProductId(object sender, RoutedEventArgs e) { Events.OnPrinterEditProductId(sender, e); }

        /// <summary> Загружает событие редактирования принтера Вертикальные отступы. </summary>
        protected void OnPrinterEditVerticalMargin(object sender, RoutedEventArgs e) { Events.OnPrinterEditVerticalMargin(sender, e); }

        /// <summary> Загружает событие редактирования принтера интервала опроса. </summary>
        protected void OnPrinterEditSpoolerPingInterval(object sender, RoutedEventArgs e) { Events.OnPrinterEditSpoolerPingInterval(sender, e); }

        /// <summary> Загружает событие редактирования принтера продолжительности истечения задачи. </summary>
        protected void OnPrinterEditSpoolerTaskExpiryDuration(object sender, RoutedEventArgs e) { Events.OnPrinterEditSpoolerTaskExpiryDuration(sender, e); }

        /// <summary> Загружает обработчик события нажатия кнопки добавления кодовых страниц принтера. </summary>
        protected void OnPrinterAddCodePage(object sender, RoutedEventArgs e) { Events.OnPrinterAddCodePage(sender, e); }

        /// <summary> Загружает событие редактирования кодировки кодовой страницы принтера. </summary>
        protected void OnPrinterEditEncoding(object sender, RoutedEventArgs e) { Events.OnPrinterEditEncoding(sender, e); }

        /// <summary> Загружает событие редактирования команды автоматического выбора кодировки принтера. </summary>
        protected void OnPrinterEditAutoCharsetCommand(object sender, RoutedEventArgs e) { Events.OnPrinterEditAutoCharsetCommand(sender, e); }

        /// <summary> Загружает событие удаления кодовых страниц принтера. </summary>
        protected void OnPrinterRemoveCodePage(object sender, RoutedEventArgs e) { Events.OnPrinterRemoveCodePage(sender, e); }

        /// <summary> Загружает событие редактирования принтера максимального размера буфера. </summary>
        protected void OnPrinterEditMaxBufferSize(object sender, RoutedEventArgs e) { Events.OnPrinterEditMaxBufferSize(sender, e); }

        /// <summary> Загружает событие редактирования скорости порта кассового аппарата. </summary>
        protected void OnCashRegisterEditBaudRate(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditBaudRate(sender, e); }

        /// <summary> Загружает событие редактирования кассового аппарата с устройством открытия ящика. </summary>
        protected void OnCashRegisterEditCashDrawer(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditCashDrawer(sender, e); }

        /// <summary> Загружает событие редактирования кассового аппарата с устройством открытия ящика com порт. </summary>
        protected void OnCashRegisterEditCashDrawerComPort(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditCashDrawerComPort(sender, e); }

        /// <summary> Загружает событие редактирования порта ККМ устройства открытия ящика. </summary>
        protected void OnCashRegisterEditCashDrawerCrPort(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditCashDrawerCrPort(sender, e); }

        /// <summary> Загружает событие редактирования кассового аппарата с устройством открытия ящика опции. </summary>
        protected void OnCashRegisterEditCashDrawerOptions(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditCashDrawerOptions(sender, e); }

        /// <summary> Загружает событие редактирования номера кассы кассового аппарата. </summary>
        protected void OnCashRegisterEditCashNumber(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditCashNumber(sender, e); }

        /// <summary> Загружает событие редактирования атрибутов текста чека кассового аппарата. </summary>
        protected void OnCashRegisterEditChequeTextAttributes(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditChequeTextAttributes(sender, e); }

        /// <summary> Загружает событие редактирования количества символов текста чека кассового аппарата. </summary>
        protected void OnCashRegisterEditChequeTextChars(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditChequeTextChars(sender, e); }

		/// <summary> Загружает событие редактирования адреса расчетов курьером кассового аппарата. </summary>
        protected void OnCashRegisterEditCourierSettlementAddress(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditCourierSettlementAddress(sender, e); }

		/// <summary> Загружает событие редактирования места расчетов курьером кассового аппарата. </summary>
        protected void OnCashRegisterEditCourierSettlementPlace(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditCourierSettlementPlace(sender, e); }

        /// <summary> Загружает событие редактирования количества символов дисплея покупателя кассового аппарата. </summary>
        protected void OnCashRegisterEditCustomerDisplayChars(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditCustomerDisplayChars(sender, e); }

        /// <summary> Загружает событие редактирования кассового аппарата с отображением клиентом номера строк. </summary>
        protected void OnCashRegisterEditCustomerDisplayRows(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditCustomerDisplayRows(sender, e); }

        /// <summary> Загружает событие редактирования настройки инкассации при закрытии кассового аппарата. </summary>
        protected void OnCashRegisterEditCloseEncashmentSetup(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditCloseEncashmentSetup(sender, e); }

        /// <summary> Загружает событие редактирования порта хоста кассового аппарата. </summary>
        protected void OnCashRegisterEditHostPort(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditHostPort(sender, e); }

        /// <summary> Загружает событие редактирования модели кассового аппарата. </summary>
        protected void OnCashRegisterEditModel(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditModel(sender, e); }

        /// <summary> Загружает событие редактирования версии ОФД кассового аппарата. </summary>
        protected void OnCashRegisterEditOfdVersion(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditOfdVersion(sender, e); }

        /// <summary> Загружает событие редактирования кассового аппарата имя с opos. </summary>
        protected void OnCashRegisterEditOposName(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditOposName(sender, e); }

        /// <summary> Загружает событие редактирования пароля кассового аппарата. </summary>
        protected void OnCashRegisterEditPassword(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditPassword(sender, e); }

        /// <summary> Загружает событие редактирования типа оплаты кассового аппарата. </summary>
        protected void OnCashRegisterEditPaymentType(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditPaymentType(sender, e); }

        /// <summary> Загружает событие редактирования номера порта кассового аппарата. </summary>
        protected void OnCashRegisterEditPortNumber(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditPortNumber(sender, e); }

        /// <summary> Загружает событие редактирования типа порта кассового аппарата. </summary>
        protected void OnCashRegisterEditPortType(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditPortType(sender, e); }

        /// <summary> Загружает событие редактирования идентификатора регистра предоплаты кассового аппарата. </summary>
        protected void OnCashRegisterEditPrepayRegisterId(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditPrepayRegisterId(sender, e); }

        /// <summary> Загружает событие редактирования принтера кассового аппарата. </summary>
        protected void OnCashRegisterEditPrinter(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditPrinter(sender, e); }

        /// <summary> Загружает событие редактирования варианта ресторанной печати кассового аппарата. </summary>
        protected void OnCashRegisterEditRestaurantPrintOption(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditRestaurantPrintOption(sender, e); }

        /// <summary> Загружает событие редактирования системы налогообложения кассового аппарата. </summary>
        protected void OnCashRegisterEditTaxationSystem(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditTaxationSystem(sender, e); }

        /// <summary> Загружает событие редактирования налоговых ставок кассового аппарата. </summary>
        protected void OnCashRegisterEditTaxCategory(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditTaxCategory(sender, e); }

        /// <summary> Загружает событие редактирования схемы загрузки кассового аппарата. </summary>
        protected void OnCashRegisterEditUploadScheme(object sender, RoutedEventArgs e) { Events.OnCashRegisterEditUploadScheme(sender, e); }

        /// <summary> Загружает событие добавления кассового аппарата с устройством открытия ящика. </summary>
        protected void OnCashRegisterAddCashDrawer(object sender, RoutedEventArgs e) { Events.OnCashRegisterAddCashDrawer(sender, e); }

        /// <summary> Загружает событие перемещения кассового аппарата с устройством открытия ящика Вниз. </summary>
        protected void OnCashRegisterMoveDownCashDrawer(object sender, RoutedEventArgs e) { Events.OnCashRegisterMoveDownCashDrawer(sender, e); }

        /// <summary> Загружает событие перемещения кассового аппарата с устройством открытия ящика Вверх. </summary>
        protected void OnCashRegisterMoveUpCashDrawer(object sender, RoutedEventArgs e) { Events.OnCashRegisterMoveUpCashDrawer(sender, e); }

        /// <summary> Загружает событие удаления кассового аппарата с устройством открытия ящика. </summary>
        protected void OnCashRegisterRemoveCashDrawer(object sender, RoutedEventArgs e) { Events.OnCashRegisterRemoveCashDrawer(sender, e); }

        /// <summary> Загружает событие редактирования настраиваемого определения значения перечисления для оборудования устройство. </summary>
        protected void OnHardwareEditEnumCustomSetting(object sender, RoutedEventArgs e) { Events.OnHardwareEditEnumCustomSetting(sender, e); }

        /// <summary> Загружает событие редактирования числового определения настраиваемых для устройства оборудования. </summary>
        protected void OnHardwareEditNumberCustomSetting(object sender, RoutedEventArgs e) { Events.OnHardwareEditNumberCustomSetting(sender, e); }

		/// <summary> Загружает событие запуска внешнего поиска компании. </summary>
        protected void OnStartExternalCompanySearch(object sender, RoutedEventArgs e) { Events.OnStartExternalCompanySearch(sender, e); }

		/// <summary> Обрабатывает событие открытия или обновления внешнего поиска компаний. </summary>
        protected void OnOpenOrUpdateExternalCompanySearch(object sender, RoutedEventArgs e) { Events.OnOpenOrUpdateExternalCompanySearch(sender, e); }
		
        /// <summary> Загружает событие нажатия кнопки значения по умолчанию в расширенном числовом вводе. </summary>
        protected void OnExtendedNumericDefaultValueClicked(object sender, RoutedEventArgs e) { Events.OnExtendedNumericDefaultValueClicked(sender, e); }

        /// <summary> Загружает событие выбора типа документа. </summary>
        protected void OnPublicAdministrationDocumentTypeSelected(object sender, RoutedEventArgs e) { Events.OnPublicAdministrationDocumentTypeSelected(sender, e); }

		/// <summary> Загружает событие, когда в поиске строки ничего не выбрано. </summary>
		protected void OnSetItemNotChosen(object sender, RoutedEventArgs e) { Events.OnSetItemNotChosen(sender, e); }

        /// <summary> Загружает событие, когда в поиске строки выбрано значение. </summary>
        protected void OnStringSearchItemChosen(object sender, RoutedEventArgs e) { Events.OnStringSearchItemChosen(sender, e); }

        /// <summary> Загружает событие выбора отправки чека по SMS. </summary>
        protected void OnSmsChequeNeedSelected(object sender, RoutedEventArgs e) { Events.OnSmsChequeNeedSelected(sender, e); }

        /// <summary> Загружает событие выбора отправки чека по электронной почте. </summary>
        protected void OnEmailChequeNeedSelected(object sender, RoutedEventArgs e) { Events.OnEmailChequeNeedSelected(sender, e); }

        /// <summary> Загружает событие нажатия кнопки заказа на экране текущей сессии кафе. </summary>
        protected void OnCurrentCafeSessionOrderClicked(object sender, RoutedEventArgs e) { Events.OnCurrentCafeSessionOrderClicked(sender, e); }

		/// <summary> Загружает событие редактирования типа чека в данных чека возврата (KZ). </summary>
        protected void OnKzRefundChequeInfoEditChequeType(object sender, RoutedEventArgs e) { Events.OnKzRefundChequeInfoEditChequeType(sender, e); }

		/// <summary> Загружает событие редактирования даты в данных чека возврата (KZ). </summary>
        protected void OnKzRefundChequeInfoEditDate(object sender, RoutedEventArgs e) { Events.OnKzRefundChequeInfoEditDate(sender, e); }

		/// <summary> Загружает событие редактирования времени в данных чека возврата (KZ). </summary>
        protected void OnKzRefundChequeInfoEditTimeOfDay(object sender, RoutedEventArgs e) { Events.OnKzRefundChequeInfoEditTimeOfDay(sender, e); }

		/// <summary> Загружает событие редактирования суммы в данных чека возврата (KZ). </summary>
        protected void OnKzRefundChequeInfoEditSum(object sender, RoutedEventArgs e) { Events.OnKzRefundChequeInfoEditSum(sender, e); }

		/// <summary> Загружает событие редактирования фискального признака в данных чека возврата (KZ). </summary>
        protected void OnKzRefundChequeInfoEditFiscalSign(object sender, RoutedEventArgs e) { Events.OnKzRefundChequeInfoEditFiscalSign(sender, e); }

		/// <summary> Загружает событие редактирования регистрационного номера в данных чека возврата (KZ). </summary>
        protected void OnKzRefundChequeInfoEditRegistrationNumber(object sender, RoutedEventArgs e) { Events.OnKzRefundChequeInfoEditRegistrationNumber(sender, e); }

        /// <summary> Загружает событие выхода в окне настройки стоп-листа. </summary>
        protected void OnStopListSettingsExitClicked(object sender, RoutedEventArgs e) { Events.OnStopListSettingsExitClicked(sender, e); }

		/// <summary> Загружает событие выхода в окне настроек доставки. </summary>
        protected void OnDeliverySettingsExitClicked(object sender, RoutedEventArgs e) { Events.OnDeliverySettingsExitClicked(sender, e); }

		/// <summary> Загружает событие выбора типа обслуживания заказа. </summary>
        protected void OnOrderServiceTypeSelected(object sender, RoutedEventArgs e) { Events.OnOrderServiceTypeSelected(sender, e); }
	}
}
