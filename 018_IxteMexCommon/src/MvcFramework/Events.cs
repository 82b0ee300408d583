using System;
using System.Collections.Generic;
using System.Windows;
using Brarovo.Framework.Common;

namespace IxteMex.Common.MVCFramework
{
	/// <summary>
	///     Класс, описывающий события единого пользовательского интерфейса.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public static partial class Events
	{
		/// <summary>
		/// Пустой объект, используемый как параметр для роутед-событий без дополнительных аргументов
		/// </summary>
		static readonly RoutedEventArgs RoutedEventArgsEmpty = new RoutedEventArgs();
		/// <summary>
		/// Список для событий
		/// </summary>
		static readonly Cache<object, List<Delegate>> EventList = new Cache<object, List<Delegate>>(x => new List<Delegate>());
		/// <summary>
		/// Список для превьюшных событий
		/// </summary>
		static readonly Cache<object, List<Delegate>> PreviewEventList = new Cache<object, List<Delegate>>(x => new List<Delegate>());
		/// <summary>
		/// A private object that equals only itself, so it can serve as a marker value that no
		/// caller-supplied object can ever match by reference.
		/// </summary>
		static readonly object disconnectedItem = new object();

		/// <summary>
		/// Each key is a fresh object compared by reference, so keys never collide even if two have
		/// similar names. A handler list in EventList or PreviewEventList belongs to exactly one
		/// key. Because the fields are static readonly, each identity stays fixed for the life of
		/// the process.
		/// </summary>
		static readonly object GoBackKey = new object();
		static readonly object OpenPersonalSessionKey = new object();
		static readonly object ClosePersonalSessionKey = new object();
		static readonly object ChangeRoleKey = new object();
		static readonly object NavigateToOrdersViewKey = new object();
		static readonly object RefreshPersonalPageKey = new object();
		static readonly object ShowIncentiveProgramDetailsKey = new object();
		/// <summary>
		/// Layout and keyboard keys share the same caches as the order keys. Keeping each one a
		/// separate object keeps their subscriber lists apart.
		/// </summary>
		static readonly object LayoutClickKey = new object();
		static readonly object KeyboardOpenedKey = new object();
		static readonly object KeyboardClosedKey = new object();
		static readonly object OpenInternalKeyboardKey = new object();
		static readonly object DateTimeDialogOkKey = new object();
		static readonly object DateTimeDialogAdditionalButtonClickKey = new object();
		static readonly object TimeSpanDialogOkKey = new object();
		static readonly object TimeSpanDialogByDefaultKey = new object();
		/// <summary>
		/// The pay-in/pay-out keys are separate objects, so a handler subscribed to one button
		/// never runs for the other.
		/// </summary>
		static readonly object PayInOutOkKey = new object();
		static readonly object PayInOutExactSumKey = new object();
		static readonly object EdelweissGuestSelectedKey = new object();
		static readonly object SelectPayInOutContragentKey = new object();
		static readonly object RestartApplicationKey = new object();
		static readonly object IgnoreErrorKey = new object();
		static readonly object SwitchToSectionSchemaClickKey = new object();
		static readonly object SwitchToByWaiterClickKey = new object();
		static readonly object SwitchToTabsByWaiterClickKey = new object();
		static readonly object SwitchToAllTablesClickKey = new object();
		static readonly object SwitchToAdditionalOperationsKey = new object();
		static readonly object BeforeSwitchToAdditionalOperationsFromReserveEditKey = new object();
		/// <summary>
		/// The lock and unlock keys are distinct references, so subscribing to one does not
		/// subscribe to the other.
		/// </summary>
		static readonly object LockUIKey = new object();
		static readonly object LockUIWithCheckAuthTypeKey = new object();
		static readonly object UnlockUIKey = new object();
		static readonly object OpenTechSupportInfoKey = new object();
		/// <summary>
		/// The two "before lock" keys are separate from LockUIKey, so their handlers keep their own
		/// lists in the caches.
		/// </summary>
		static readonly object BeforeLockUIByTimerKey = new object();
		static readonly object BeforeLockUIByKeyKey = new object();
		static readonly object ReserveBlockUIKey = new object();
		static readonly object ShowReservesClickKey = new object();
		static readonly object CarryOverOrderClickKey = new object();
		static readonly object CarryOverOrderOperationKey = new object();
		static readonly object DeleteOrderClickKey = new object();
		static readonly object BillOrderClickKey = new object();
		static readonly object PayOrderOnWaiterClickKey = new object();
		static readonly object FastChequeClickKey = new object();
		/// <summary>
		/// The click keys for tables, orders and waiters each get their own list, created on first
		/// lookup by the Cache factory.
		/// </summary>
		static readonly object TableClickKey = new object();
		static readonly object OrderClickKey = new object();
		static readonly object WaiterClickKey = new object();
		static readonly object WaiterSwitchToByTablesClickKey = new object();
		static readonly object WaiterSlotGroupClickKey = new object();
		static readonly object WaiterSlotGroupFlushClickKey = new object();
		static readonly object ShowAllWaiterOrdersClickKey = new object();
		static readonly object AllWaiterOrdersOrderClickKey = new object();
		static readonly object AllWaiterOrdersAddOrderKey = new object();
		static readonly object AllWaiterOrdersDeleteOrderKey = new object();
		static readonly object SelectAllTablesKey = new object();
		static readonly object ColorTableClickKey = new object();
		static readonly object CompleteTablesSelectionKey = new object();
		/// <summary>
		/// The mouse-hold and touch-hold keys are separate objects, so a handler must subscribe to
		/// both to react to either kind of input.
		/// </summary>
		static readonly object TableMouseHoldKey = new object();
		static readonly object TableTouchHoldKey = new object();
		static readonly object ChooseAnotherAlertedOrderKey = new object();
		static readonly object ResetLastChangeTimeByWaiterKey = new object();
		/// <summary>
		/// Попросить разбить позицию
		/// </summary>
		static readonly object SplitItemKey = new object();
		/// <summary>
		/// Передается PosOrderItem - уменьшить количество
		/// </summary>
		static readonly object OrderItemMinusKey = new object();
		/// <summary>
		/// Передается PosOrderItem - увеличить количество
		/// </summary>
		static readonly object OrderItemPlusKey = new object();
		/// <summary>
		///     Передается PosOrderItem - удалить позицию
		/// </summary>
		static readonly object OrderItemDeleteKey = new object();
		/// <summary>
		///     Передается PosOrderItem - удалить позицию по id-шнику
		/// </summary>
		static readonly object OrderItemDeleteByCodeKey = new object();
		/// <summary>
		/// Передается PosOrderItem - изменить количество
		/// </summary>
		static readonly object OrderItemQuantityChangeKey = new object();
		/// <summary>
		/// Выбрать блюду Id курса
		/// </summary>
		static readonly object OrderItemSelectCourseKey = new object();
		/// <summary>
		///		Подать заказанное блюдо
		/// </summary>
		static readonly object OrderItemServedKey = new object();
		/// <summary>
		///		Отменить подачу приготовленного блюда
		/// </summary>
		static readonly object OrderItemUnServedKey = new object();
		/// <summary>
		/// Показать тултип с информацией о позиции в заказе
		/// </summary>
		static readonly object ShowOrderItemTooltipKey = new object();
		/// <summary>
		/// Передается GroupModifierPart - добавить одну часть
		/// </summary>
		static readonly object GroupModifierPartPlusKey = new object();
		/// <summary>
		/// Передается GroupModifierPart - убавить одну часть
		/// </summary>
		static readonly object GroupModifierPartMinusKey = new object();
		/// <summary>
		/// Передается GroupModifierPart - убавить все имеющиеся части
		/// </summary>
		static readonly object GroupModifierPartCleanKey = new object();
		/// <summary>
		/// Отменить выбор модификатора
		/// </summary>
		static readonly object GroupModifierEditCancelKey = new object();
		/// <summary>
		/// Удержать элемент модификатора мышкой
		/// </summary>
		static readonly object GroupModifierMouseHoldKey = new object();
		/// <summary>
		/// Удержать элемент модификатора пальцем
		/// </summary>
		static readonly object GroupModifierTouchHoldKey = new object();
		/// <summary>
		/// Открыть фрейм для редактирования скидки по заказу
		/// </summary>
		static readonly object SetOrderDiscountKey = new object();
		/// <summary>
		///     Обновить итоговые суммы на странице оплаты (только при просмотре).
		/// </summary>
		static readonly object PaymentPageUpdateSumsOnViewKey = new object();
		/// <summary>
		/// This key has no summary; its handler lists behave like those of any other key.
		/// </summary>
		static readonly object PrintCashMemoClickKey = new object();
		/// <summary>
		///		Редактировать организацию на странице печати кассового чека/ акта выполненных работ
		/// </summary>
		static readonly object OrganizationDetailsEditClickKey = new object();
		/// <summary>
		/// Выбрали добавление гостя для оплаты из выпадающего перечня (гости - плательщики).
		/// Предоставляется Guid-идентификатор добавляемого гостя.
		/// </summary>
		static readonly object PaymentScreenAddGuestClickKey = new object();
		/// <summary>
		/// Выбрали удаление гостя из выпадающего перечня (гости - плательщики).
		/// В качестве данных обработчку предоставляется Guid-идентификатор удаляемого гостя.
		/// </summary>
		static readonly object PaymentScreenRemoveGuestClickKey = new object();
		/// <summary>
		///     Начали начислять сумму за время.
		/// </summary>
		static readonly object StartTimePayServiceKey = new object();
		/// <summary>
		///     Остановили начисления суммы за время.
		/// </summary>
		static readonly object StopTimePayServiceKey = new object();
		/// <summary>
		///     Изменили лимит Начисление сумму за время.
		/// </summary>
		static readonly object TimePayServiceTimeLimitChangeKey = new object();
		/// <summary>
		/// Нажатие на кнопку поиска блюд
		/// </summary>
		static readonly object FindProductKey = new object();
		/// <summary>
		/// Нажатие на кнопку открытия представления поиска блюд
		/// </summary>
		static readonly object FindProductPopupKey = new object();
		/// <summary>
		/// Нажатие на кнопку быстрого поиска блюд
		/// </summary>
		static readonly object FastFindProductKey = new object();
		/// <summary>
		/// Нажатие на кнопку открытия представления расширенного поиска блюд
		/// </summary>
		static readonly object OpenAdvancedProductFindKey = new object();
		/// <summary>
		/// Нажата кнопка выхода из группы в домашнюю меню
		/// </summary>
		static readonly object MenuHomeKey = new object();
		/// <summary>
		/// This key pairs with DrillDownKey below. They are separate references, so each keeps its
		/// own handler list.
		/// </summary>
		static readonly object DrillUpKey = new object();
		/// <summary>
		/// Показать комбо в навигаторе по меню
		/// </summary>
		static readonly object ShowCombosKey = new object();
		/// <summary>
		/// Показать список акционных значений по моделям лояльности
		/// </summary>
		static readonly object ShowLoyaltyActionsMenuKey = new object();
		/// <summary>
		/// Передается ProductGroupWrapper - в качестве параметра - нажатие компонента, соответствующего группе меню
		/// </summary>
		static readonly object DrillDownKey = new object();
		/// <summary>
		/// Передается LoyaltyActionFilter - в качестве параметра - нажатие компонента, соответствующего группе меню
		/// </summary>
		static readonly object DrillDownInLoyaltyActionGroupKey = new object();
		/// <summary>
		/// Передается LoyaltyActionFilter - в качестве параметра - нажатие компонента, соответствующего группе меню
		/// </summary>
		static readonly object DrillDownInLoyaltyActionComboGroupKey = new object();
		/// <summary>
		/// Передается ProductGroupWrapper - в качестве параметра - нажатие элемента продукта
		/// </summary>
		static readonly object ProductSelectedKey = new object();
		/// <summary>
		/// Удержание элемента продукта мышью или стилусом
		/// </summary>
		static readonly object ProductMouseHoldKey = new object();
		/// <summary>
		/// Удержание элемента продукта тапом
		/// </summary>
		static readonly object ProductTouchHoldKey = new object();
		/// <summary>
		/// Выбрали страницу быстрого меню
		/// </summary>
		static readonly object FastMenuPageSelectedKey = new object();
		/// <summary>
		/// Передается ProductGroupWrapper - в качестве параметра - нажатие элемента продукта
		/// </summary>
		static readonly object FastMenuProductSelectedKey = new object();
		/// <summary>
		/// Удержание мыши на элементе продукта
		/// </summary>
		static readonly object FastMenuProductMouseHoldKey = new object();
		/// <summary>
		/// Удержание тапа на элементе продукта
		/// </summary>
		static readonly object FastMenuProductTouchHoldKey = new object();
		/// <summary>
		/// Нажатие кнопки бесплатного добавления продукта
		/// </summary>
		static readonly object FreeProductSelectedKey = new object();
		/// <summary>
		/// Передается ProductGroupWrapper - в качестве параметра - нажатие кнопки группы в быстром меню
		/// </summary>
		static readonly object FastMenuProductGroupSelectedKey = new object();
		/// <summary>
		/// Выбрали элемент акционного значения с продуктом, передается LoyaltyActionWithProductItem
		/// </summary>
		static readonly object LoyaltyActionWithProductItemSelectedKey = new object();
		/// <summary>
		/// Удержание мыши на элементе акционного значения с продуктом, передается LoyaltyActionWithProductItem
		/// </summary>
		static readonly object LoyaltyActionWithProductItemMouseHoldKey = new object();
		/// <summary>
		/// Удержание тапа на элементе акционного значения с продуктом, передается LoyaltyActionWithProductItem
		/// </summary>
		static readonly object LoyaltyActionWithProductItemTouchHoldKey = new object();
		/// <summary>
		/// Нажатие на элемент акционного значения комбо из лояльности, передается LoyaltyActionCombo
		/// </summary>
		static readonly object LoyaltyActionComboSelectedKey = new object();
		/// <summary>
		/// Нажатие на элемент акционного значения для заказа комбо из лояльности, передается LoyaltyActionCombo
		/// </summary>
		static readonly object LoyaltyActionAvailableComboSelectedKey = new object();
		/// <summary>
		/// Нажатие на элемент акционного значения комбо, передается Combo
		/// </summary>
		static readonly object ComboSelectedKey = new object();
		/// <summary>
		/// Выбрали комбо для заказа, передается Combo
		/// </summary>
		static readonly object AvailableComboSelectedKey = new object();
		/// <summary>
		/// Выбрали режим отображения всех продуктов
		/// </summary>
		static readonly object ShowAllProductsInMenuKey = new object();
		/// <summary>
		/// Выбрали режим отображения только продуктов со скидкой
		/// </summary>
		static readonly object ShowOnlyOnOfferProductsInMenuKey = new object();
		/// <summary>
		/// Выполнить операцию "Сделать заказ табом на столе"
		/// </summary>
		static readonly object SetOrderAsTabKey = new object();
		/// <summary>
		/// Добавили гостя на странице информации заказа
		/// </summary>
		static readonly object AddGuestKey = new object();
		/// <summary>
		/// Выбрали гостя на странице информации заказа
		/// </summary>
		static readonly object GuestSelectedKey = new object();
		/// <summary>
		/// На странице информации заказа выбрали модификатор
		/// </summary>
		static readonly object ModifierSelectedKey = new object();
		/// <summary>
		/// На странице информации заказа удержали мышью модификатор
		/// </summary>
		static readonly object ModifierSelectedMouseHoldKey = new object();
		/// <summary>
		/// На странице информации заказа удержали тапом модификатор
		/// </summary>
		static readonly object ModifierSelectedTouchHoldKey = new object();
		/// <summary>
		/// Редактировать комментарий позиции
		/// </summary>
		static readonly object EditProductCommentKey = new object();
		/// <summary>
		/// Редактировать открытую цену
		/// </summary>
		static readonly object EditProductOpenPriceKey = new object();
		/// <summary>
		/// Редактировать составное блюдо
		/// </summary>
		static readonly object EditCompoundItemKey = new object();
		/// <summary>
		///     Сменить размер блюда.
		/// </summary>
		static readonly object ChangeProductSizeKey = new object();
		/// <summary>
		///     Нажата кнопка миксования.
		/// </summary>
		static readonly object MixClickKey = new object();
		/// <summary>
		/// Добавить заказ
		/// </summary>
		static readonly object AddOrderKey = new object();
		/// <summary>
		/// Выбрать другой заказ на том же столе
		/// </summary>
		static readonly object SelectAnotherOrderOnSameTableKey = new object();
		/// <summary>
		/// Выбрать следующий заказ
		/// </summary>
		static readonly object SelectNextOrderKey = new object();
		/// <summary>
		/// Выбрать предыдущий заказ
		/// </summary>
		static readonly object SelectPreviousOrderKey = new object();
		/// <summary>
		/// Создать новый заказ
		/// </summary>
		static readonly object CreateNewOrderKey = new object();
		/// <summary>
		/// Начать мультиселект
		/// </summary>
		static readonly object OrderItemMultipleSelectionAreaClickKey = new object();
		/// <summary>
		/// Позиция в заказе была выбрана
		/// </summary>
		static readonly object OrderItemClickKey = new object();
		/// <summary>
		/// Удержание элемента позиции заказа мышью или стилусом
		/// </summary>
		static readonly object OrderItemMouseHoldKey = new object();
		/// <summary>
		/// Удержание элемента позиции заказа тапом
		/// </summary>
		static readonly object OrderItemTouchHoldKey = new object();
		/// <summary>
		/// Напечатать курс
		/// </summary>
		static readonly object OrderItemPrintCourseKey = new object();
		/// <summary>
		///     Оповестить всех подписчиков о необходимости закончить процесс мультиселекта позиций,
		///     очистить множество выбранных позиций.
		/// </summary>
		static readonly object ResetMultipleSelectionKey = new object();
		/// <summary>
		///     Оповестить всех подписчиков о необходимости большого обновления, установить множество выбранных позиций
		/// </summary>
		static readonly object SetMultipleSelectionKey = new object();
		/// <summary>
		///     Показать выбор операции в закладе панель управления при выбранных позициях
		/// </summary>
		static readonly object ShowOrderMoveOperationSelectorKey = new object();
		/// <summary>
		/// Нажата кнопка выбора официанта.
		/// </summary>
		static readonly object SelectOrderWaiterKey = new object();
		/// <summary>
		/// Выбор типа заказа.
		/// </summary>
		static readonly object SelectOrderTypeKey = new object();
		/// <summary>
		/// Выбор количества гостей.
		/// </summary>
		static readonly object SelectOrderGuestCountKey = new object();
		/// <summary>
		/// Запрошено изменение стола заказа
		/// </summary>
		static readonly object SelectOrderTableKey = new object();
		/// <summary>
		/// Выбрали версию прайс-листа со страницы информации заказа
		/// </summary>
		static readonly object SelectAdditionalInactivePriceListDocumentKey = new object();
		/// <summary>
		/// Изменить прайс-лист документа
		/// </summary>
		static readonly object SetPriceListDocumentKey = new object();
		/// <summary>
		/// Показать предварительный заказ со страницы информации
		/// </summary>
		static readonly object ShowPreliminaryOrderPopupKey = new object();
		/// <summary>
		/// Вход в режим редактирования стоп-листа.
		/// </summary>
		static readonly object EnterToStopListEditModeKey = new object();
		/// <summary>
		/// Выход из режима редактирования стоп-листа.
		/// </summary>
		static readonly object ExitFromStopListEditModeKey = new object();
		/// <summary>
		/// Запрошено изменение таблицы заказа
		/// </summary>
		static readonly object ChangeOrderTableKey = new object();
		/// <summary>
		/// Таблица заказа была изменена.
		/// </summary>
		static readonly object OrderTableChangedKey = new object();
		/// <summary>
		/// Запрошено изменение официанта заказа
		/// </summary>
		static readonly object ChangeOrderWaiterKey = new object();
		/// <summary>
		/// Разбить блюда и напитки между гостями
		/// </summary>
		static readonly object SplitDishesBetweenGuestsKey = new object();
		/// <summary>
		/// Страничный слайдер - элемент гостя выбран
		/// </summary>
		static readonly object MoveDishesToAnotherGuestItemSelectedKey = new object();
		/// <summary>
		/// Страничный слайдер - кнопка перемещения гостя "дальше" нажата
		/// </summary>
		static readonly object MoveDishesToAnotherGuestItemMoveKey = new object();
		/// <summary>
		/// Страничный слайдер - выбран левый гость
		/// </summary>
		static readonly object MoveDishesToAnotherGuestLeftGuestSelectedKey = new object();
		/// <summary>
		/// Страничный слайдер - выбран правый гость
		/// </summary>
		static readonly object MoveDishesToAnotherGuestRightGuestSelectedKey = new object();
		/// <summary>
		/// Страничный слайдер - элемента гостя выбран, осталось его переместить на соседнего гостя. При клике на элементе гостя передается число 1.
		/// </summary>
		static readonly object MoveDishesToAnotherGuestMoveByOneKey = new object();
		/// <summary>
		/// Страничный слайдер - перемещение несколько элементов
		/// </summary>
		static readonly object MoveDishesToAnotherGuestMoveMultipleKey = new object();
		/// <summary>
		/// The move-all-left and move-all-right keys are distinct, so each direction has its own
		/// subscribers.
		/// </summary>
		static readonly object MoveDishesToAnotherGuestMoveAllToLeftKey = new object();
		static readonly object MoveDishesToAnotherGuestMoveAllToRightKey = new object();
		/// <summary>
		/// Страничный слайдер - разбиение на равные части
		/// </summary>
		static readonly object MoveDishesToAnotherGuestMoveSplitIntoEqualPartsKey = new object();
		/// <summary>
		/// Страничный слайдер - перемещение элемента гостя в другой заказ
		/// </summary>
		static readonly object MoveDishesToAnotherGuestSplitKey = new object();
		/// <summary>
		/// Страничный слайдер - добавить гостя
		/// </summary>
		static readonly object MoveDishesToAnotherGuestAddGuestKey = new object();
		/// <summary>
		/// Страничный слайдер - удалить гостя
		/// </summary>
		static readonly object MoveDishesToAnotherGuestRemoveGuestKey = new object();
		/// <summary>
		/// Страничный слайдер - перейти на страницу счета
		/// </summary>
		static readonly object MoveDishesToAnotherGuestBillKey = new object();
		/// <summary>
		/// Страничный слайдер - перейти на страницу заказа
		/// </summary>
		static readonly object MoveDishesToAnotherGuestOrderKey = new object();
		/// <summary>
		/// Страничный слайдер - нажата кнопка купить на любой странице
		/// </summary>
		static readonly object MoveDishesToAnotherGuestOkKey = new object();
		/// <summary>
		/// Each merge or move key below is its own object. A handler subscribed to one move variant
		/// does not receive the others.
		/// </summary>
		static readonly object MergeOrdersKey = new object();
		static readonly object MoveDishesToNewOrExistingOrderOfSameWaiterKey = new object();
		static readonly object MoveDishesToNewOrExistingTabKey = new object();
		static readonly object MoveDishesToNewOrderOfOtherWaiterKey = new object();
		/// <summary>
		/// Количество гостей заказа изменено.
		/// </summary>
		static readonly object ChangeOrderGuestCountKey = new object();
		/// <summary>
		/// Показать цену блюда
		/// </summary>
		static readonly object ShowDishPricesKey = new object();
		/// <summary>
		/// Нажата кнопка отображения скрытых на странице заказа кнопок "базового интерфейса" (т.к. тогда скрывается цена и кнопка вывода блюда в "стоп")
		/// </summary>
		static readonly object ShowHideDishPricesAndStopListButtonKey = new object();
		/// <summary>
		/// Нажата кнопка сокрытия "базовго интерфейса" страницы заказа
		/// </summary>
		static readonly object HideDishPricesAndStopListButtonKey = new object();
		/// <summary>
		/// Показать страницу стоп-листа с сохранением введенного комментария
		/// </summary>
		static readonly object StopListKey = new object();
		/// <summary>
		/// Нажатие кнопки привязки гостя к клиенту
		/// </summary>
		static readonly object BindOrderToClientCardKey = new object();
		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object ChangeCourseViewKey = new object();
		/// <summary>
		/// Нажатие кнопки отвязки заказа от карты гостя
		/// </summary>
		static readonly object UnbindOrderFromClientCardKey = new object();
		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object UnsealTareKey = new object();
		/// <summary>
		/// Нажатие кнопки показа списка КПИ
		/// </summary>
		static readonly object ShowEgaisIncomingInvoicesKey = new object();
		/// <summary>
		/// Нажата кнопка закрытия заказа (без печати чека) на странице заказа.
		/// </summary>
		static readonly object OrderBillKey = new object();
		/// <summary>
		/// Нажата кнопка отмены закрытия заказа на странице заказа.
		/// </summary>
		static readonly object OrderCancelBillKey = new object();
		/// <summary>
		/// Нажата кнопка печати чека на странице заказа.
		/// </summary>
		static readonly object OrderPrintKey = new object();
		/// <summary>
		/// Нажата кнопка оплаты заказа на странице заказа.
		/// </summary>
		static readonly object OrderPaymentKey = new object();
		/// <summary>
		/// Нажата кнопка отображения данных карты клиента на странице заказа.
		/// </summary>
		static readonly object OrderShowCustomerInfoKey = new object();
		/// <summary>
		/// На странице заказа нажата кнопка перехода к информации о банкете
		/// </summary>
		static readonly object OrderGoToBanquetKey = new object();
		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object OrderSwitchTopCookingPriorityKey = new object();
		/// <summary>
		/// Нажата кнопка возврата на странице информации по заказу.
		/// Предоставляет параметры OrderInfoViewModel и ReturnTypeOrderOperation.
		/// </summary>
		static readonly object GoBackFromOrderKey = new object();
		/// <summary>
		/// Нажатие кнопки перехода к последним закрытым заказам на странице информации по заказу.
		/// Предоставляет ссылку на OrderInfoViewModel.
		/// </summary>
		static readonly object GoToLastClosedOrderKey = new object();
		/// <summary>
		/// Нажатие кнопки перехода к открытым заказам на странице информации по заказу.
		/// Предоставляет ссылку на OrderInfoViewModel.
		/// </summary>
		static readonly object GoToCurrentOrdersKey = new object();
		/// <summary>
		/// Нажата кнопка предоплаты на странице заказа.
		/// </summary>
		static readonly object OrderPrepayKey = new object();
		/// <summary>
		/// Нажата кнопка срочной предоплаты на странице заказа.
		/// </summary>
		static readonly object OrderEmergencyPrepayKey = new object();
		/// <summary>
		///     Оплата и (или) печать счета для заказа произошли, информацию об этом должны в курсе знать все, плз.
		/// </summary>
		static readonly object OrderClosedKey = new object();
		/// <summary>
		/// На странице заказа запрошен переход к следующему слот-группу.
		/// </summary>
		static readonly object GoToNextSlotGroupClickKey = new object();
		/// <summary>
		/// На странице заказа запрошен переход к предыдущему слот-группу.
		/// </summary>
		static readonly object GoToPreviousSlotGroupClickKey = new object();
		/// <summary>
		///     Выбрано значение в NumericView, вернувшее окончательный результат.
		///     В качестве данных обработчку предоставляется декимальное значение выбранной величины.
		/// </summary>
		static readonly object GenericNumpadAmountSelectedKey = new object();
		/// <summary>
		///     Выбрано значение даты.
		///     В качестве данных обработчку предоставляется LocalDateTime (DateTime) значение выбранной даты.
		///     Например, в DateTimeDialog.
		/// </summary>
		static readonly object DateNumpadValueSelectedKey = new object();
		/// <summary>
		/// Запрошено показать numpad
		/// </summary>
		static readonly object ShowGenericNumpadClickKey = new object();
		/// <summary>
		/// На странице информации по заказу выбран другой заказ
		/// </summary>
		static readonly object AdditionalOrderSelectedKey = new object();
		/// <summary>
		/// На странице заказа запрошено изменение даты
		/// </summary>
		static readonly object DateTimeChangeDateKey = new object();
		/// <summary>
		/// На странице заказа запрошен переход к предыдущему дню
		/// </summary>
		static readonly object DateTimePreviousDayKey = new object();
		/// <summary>
		/// На странице заказа запрошен переход к следующему дню
		/// </summary>
		static readonly object DateTimeNextDayKey = new object();
		/// <summary>
		/// В поиске выбрана таблица
		/// </summary>
		static readonly object TableNumberSelectedKey = new object();
		/// <summary>
		///     Нажали на кнопку «Просмотр схемы зала» на вьюхе выбора стола
		/// </summary>
		static readonly object ShowTableSchemaClickKey = new object();
		/// <summary>
		/// Нажали кнопку подтверждения ввода комментария
		/// </summary>
		static readonly object CommentedChooseOkKey = new object();
		/// <summary>
		/// Составнаое блюдо сохранено
		/// </summary>
		static readonly object CompoundItemSaveKey = new object();
		/// <summary>
		/// Нажата кнопка изменения состава составного блюда
		/// </summary>
		static readonly object CompoundItemSplitKey = new object();
		/// <summary>
		/// Нажата кнопка объединения составных блюд
		/// </summary>
		static readonly object CompoundItemMergeKey = new object();
		/// <summary>
		/// Нажата кнопка изменения размера составного блюда
		/// </summary>
		static readonly object CompoundItemChangeSizeKey = new object();
		/// <summary>
		/// Нажата кнопка замены основного продукта
		/// </summary>
		static readonly object CompoundItemReplacePrimaryProductKey = new object();
		/// <summary>
		/// Нажата кнопка замены вторичного продукта
		/// </summary>
		static readonly object CompoundItemReplaceSecondaryProductKey = new object();
		/// <summary>
		/// Нажат модификатор в составном блюде
		/// </summary>
		static readonly object CompoundItemModifierClickKey = new object();
		/// <summary>
		/// Нажата кнопка удаления модификатора в составном блюде
		/// </summary>
		static readonly object CompoundItemModifierRemoveOneKey = new object();
		/// <summary>
		/// Нажата сингулярная опция модификатора
		/// </summary>
		static readonly object CompoundItemSingularModifierClickKey = new object();
		/// <summary>
		/// Нажата кнопка сброса модификаторов в составном блюде
		/// </summary>
		static readonly object CompoundItemResetModifiersKey = new object();
		/// <summary>
		/// Мышь зажата на кнопке составного блюда
		/// </summary>
		static readonly object CompoundItemMouseHoldKey = new object();
		/// <summary>
		/// Палец зажат на кнопке составного блюда
		/// </summary>
		static readonly object CompoundItemTouchHoldKey = new object();
		/// <summary>
		/// Мышь зажата на компоненте блюда
		/// </summary>
		static readonly object CompoundItemComponentMouseHoldKey = new object();
		/// <summary>
		/// Палец зажат на компоненте блюда
		/// </summary>
		static readonly object CompoundItemComponentTouchHoldKey = new object();
		/// <summary>
		/// Комбо заказано
		/// </summary>
		static readonly object ComboSaveKey = new object();
		/// <summary>
		/// В комбо нажата кнопка перехода к следующему шагу
		/// </summary>
		static readonly object ComboNextStepKey = new object();
		/// <summary>
		/// В комбо выбрали блюдо на слоте
		/// </summary>
		static readonly object ComboProductSelectedKey = new object();
		/// <summary>
		/// Мышь удержана на элементе продукта комбо
		/// </summary>
		static readonly object ComboProductMouseHoldKey = new object();
		/// <summary>
		/// Палец удержан на элементе продукта комбо
		/// </summary>
		static readonly object ComboProductTouchHoldKey = new object();
		/// <summary>
		/// В комбо выбран размер блюда на слоте
		/// </summary>
		static readonly object ComboProductSizeSelectedKey = new object();
		/// <summary>
		/// В комбо нажата кнопка изменения блюда на слоте
		/// </summary>
		static readonly object ComboProductChangeKey = new object();
		/// <summary>
		/// В комбо зажата кнопка изменения блюда на слоте
		/// </summary>
		static readonly object ComboProductChangeMouseHoldKey = new object();
		/// <summary>
		/// В комбо зажат палец на кнопке изменения блюда на слоте
		/// </summary>
		static readonly object ComboProductChangeTouchHoldKey = new object();
		/// <summary>
		/// В комбо выбран модификатор комбо-продукта
		/// </summary>
		static readonly object ComboItemModifierClickKey = new object();
		/// <summary>
		/// Мышь удержана на кнопке модификатора комбо-продукта
		/// </summary>
		static readonly object ComboItemModifierMouseHoldKey = new object();
		/// <summary>
		/// Палец удержан на кнопке модификатора комбо-продукта
		/// </summary>
		static readonly object ComboItemModifierTouchHoldKey = new object();
		/// <summary>
		/// В комбо нажата кнопка удаления модификатора комбо-продукта
		/// </summary>
		static readonly object ComboItemModifierRemoveOneKey = new object();
		/// <summary>
		///		Редактировать позицию комбо
		/// </summary>
		static readonly object EditComboItemKey = new object();
		/// <summary>
		/// В окне уведомлений нажали на "Закрыть"
		/// </summary>
		static readonly object MessagesCloseKey = new object();
		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object ReportsBackKey = new object();
		/// <summary>
		/// Инициализация параметров.
		/// </summary>
		static readonly object ReportsInitParametersKey = new object();
		/// <summary>
		/// Обновить таблицу.
		/// </summary>
		static readonly object ReportsRefreshKey = new object();
		/// <summary>
		/// Напечатать таблицу.
		/// </summary>
		static readonly object ReportsPrintKey = new object();
		/// <summary>
		/// Клик в таблице
		/// </summary>
		static readonly object ReportsItemClickKey = new object();
		/// <summary>
		/// Запрошено изменение типа списания
		/// </summary>
		static readonly object WriteoffTypeChangedKey = new object();
		/// <summary>
		/// Выбран тип списания
		/// </summary>
		static readonly object WriteoffTypeSelectedKey = new object();
		/// <summary>
		/// На страницах доступности смены показали, что кассовая смена доступна, то есть фронт или уже залогинен или сразу залогинится.
		/// </summary>
		static readonly object MainCashAvailableKey = new object();
		/// <summary>
		/// На странице доп. операций нажали на кнопку выключения.
		/// </summary>
		static readonly object ShutdownFromAdditionalOperationsKey = new object();
		/// <summary>
		/// На странице информации об открытии смены нажали на кнопку выключения.
		/// </summary>
		static readonly object ShutdownFromMainCashUnavailablePopupKey = new object();
		/// <summary>
		/// На странице логина нажали на кнопку выключения.
		/// </summary>
		static readonly object ShutdownFromLoginViewKey = new object();
		/// <summary>
		/// Нажат логотип в левом верхнем углу
		/// </summary>
		static readonly object ImageLogoClickKey = new object();
		/// <summary>
		/// На странице личного кабинета нажали на кнопку "Экран курьера".
		/// </summary>
		static readonly object ShowCouriersScreenKey = new object();
		/// <summary>
		/// The attendance keys from here to CloseAllOpenAttendancesKey have no summaries. Each
		/// keeps a separate handler list, so an attendance-from-popup key does not share
		/// subscribers with its plain counterpart.
		/// </summary>
		static readonly object ShowAllEmployeePositionsKey = new object();
		static readonly object EmployeePositionClickKey = new object();
		static readonly object ChangeAccountingDateForAttendancesKey = new object();
		static readonly object ShowAttendancesForPreviousDayKey = new object();
		static readonly object ShowAttendancesForNextDayKey = new object();
		static readonly object UpdateAttendancesFromServerKey = new object();
		static readonly object EmployeeAttendancesClickKey = new object();
		static readonly object ChangeAccountingDateForEmployeeKey = new object();
		static readonly object AddAttendanceKey = new object();
		static readonly object CloseOpenAttendancesKey = new object();
		static readonly object EmployeeAttendanceClickKey = new object();
		static readonly object EmployeeAttendanceFromPopupClickKey = new object();
		static readonly object ApplyEmployeeAttendancesChangesKey = new object();
		static readonly object SwitchToPersonalPageKey = new object();
		static readonly object AttendanceDeleteFromPopupClickKey = new object();
		static readonly object AttendanceEditViewOKClickKey = new object();
		static readonly object SwitchAttendanceStateKey = new object();
		static readonly object SwitchAttendanceStateFromPopupKey = new object();
		static readonly object EditAttendancesKey = new object();
		/// <summary>
		/// The forward and backward keys are distinct references with separate handler lists.
		/// </summary>
		static readonly object NavigateForwardKey = new object();
		static readonly object NavigateBackwardKey = new object();
		static readonly object CloseAllOpenAttendancesKey = new object();
		/// <summary>
		///     Событие передает DateTime.
		/// </summary>
		static readonly object ReservesListChangeDayKey = new object();
		/// <summary>
		///     Нажали кнопку перехода к предыдущему дню на страницы списка резервов.
		/// </summary>
		static readonly object ReservesListPreviousDayKey = new object();
		/// <summary>
		///     Нажали кнопку перехода к следующему дню на страницы списка резервов.
		/// </summary>
		static readonly object ReservesListNextDayKey = new object();
		/// <summary>
		///     Запрошено изменение начала периода просмотра резервов. Передает DateTime.
		/// </summary>
		static readonly object ReservesListChangePeriodStartKey = new object();
		/// <summary>
		///     Запрошено изменение окончания периода просмотра резервов. Передает DateTime.
		/// </summary>
		static readonly object ReservesListChangePeriodEndKey = new object();
		/// <summary>
		///     На странице списка резервов запрошена очистка строки поиска.
		/// </summary>
		static readonly object ReservesListClearSearchStringKey = new object();
		/// <summary>
		///     На странице списка резервов запрошено перейти на страницу настройки резерва, передает ReserveInfo.
		/// </summary>
		static readonly object ReserveEditKey = new object();
		/// <summary>
		///     На странице настройки резерва запрошено удаление резерва.
		/// </summary>
		static readonly object ReserveDeleteKey = new object();
		/// <summary>
		///     На странице настройки резерва запрошено проведение резерва.
		/// </summary>
		static readonly object ReserveStartKey = new object();
		/// <summary>
		///     На странице настройки банкета нажата кнопка срыва банкета
		/// </summary>
		static readonly object BanquetStartCancelKey = new object();
		/// <summary>
		///     На странице настройки резерва запрошено применение изменений.
		/// </summary>
		static readonly object ReserveApplyChangesKey = new object();
		/// <summary>
		///     На странице настройки резерва запрошено выйти из настройки без сохранения изменений.
		/// </summary>
		static readonly object ReserveExitKey = new object();
		/// <summary>
		///     На странице настройки резерва запрошена отмена изменений (то же, что и выход без сохранения изменений).
		/// </summary>
		static readonly object ReserveCancelChangesKey = new object();
		/// <summary>
		///     На странице настройки резерва запрошен переход к заказу (переданному в данных события), связанному с резервом.
		/// </summary>
		static readonly object ReserveGoToOrderKey = new object();
		/// <summary>
		///     На странице настройки резерва запрошено изменение стола (идентификатора стола, передается в данных).
		/// </summary>
		static readonly object ReserveSelectTableKey = new object();
		/// <summary>
		///     На странице настройки резерва запрошено изменение даты (как значение LocalDateTime в данных).
		/// </summary>
		static readonly object ReserveSelectDateKey = new object();
		/// <summary>
		///     На странице настройки резерва запрошено изменение времени (как значение LocalDateTime в данных).
		/// </summary>
		static readonly object ReserveSelectTimeKey = new object();
		/// <summary>
		///     На странице настройки резерва запрошено изменение длительности (как значение TimeSpan в данных).
		/// </summary>
		static readonly object ReserveSelectDurationKey = new object();
		/// <summary>
		///     На странице настройки резерва запрошено изменение количества гостей (как значение целого числа в данных).
		/// </summary>
		static readonly object ReserveSelectGuestsCountKey = new object();
		/// <summary>
		///     На странице всех резервов запрошено создание резерва.
		/// </summary>
		static readonly object CreateReserveKey = new object();
		/// <summary>
		///     На странице всех резервов запрошено создание банкета.
		/// </summary>
		static readonly object CreateBanquetKey = new object();
		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object OrderPrintServiceChequeKey = new object();
		/// <summary>
		///     На странице заказа нажата кнопка печати предварительного чека.
		/// </summary>
		static readonly object OrderPrintPreliminaryChequeKey = new object();
		/// <summary>
		/// Сегмент телефона в карте клиента выбран для редактирования.
		/// </summary>
		static readonly object CustomerEditPhoneKey = new object();
		/// <summary>
		/// Сегмент email в карте клиента выбран для редактирования.
		/// </summary>
		static readonly object CustomerEditEmailKey = new object();
		/// <summary>
		/// Сегмент даты рождения в карте клиента выбран для редактирования.
		/// </summary>
		static readonly object CustomerEditBirthdateKey = new object();
		/// <summary>
		/// В карте клиента нажата кнопка "Еще".
		/// </summary>
		static readonly object CustomerShowAdditionalInfoKey = new object();
		/// <summary>
		/// Сегмент пола в карте клиента запрошено для редактирования.
		/// </summary>
		static readonly object CustomerEditGenderKey = new object();
		/// <summary>
		/// Информация о блэк листе в карте клиента запрошена для редактирования.
		/// </summary>
		static readonly object CustomerEditBlackListInfoKey = new object();
		/// <summary>
		/// This key is separate from SelectCustomerAddressKey below, so the two address selections
		/// are subscribed to independently.
		/// </summary>
		static readonly object SelectCustomerAddressRuDaDataKey = new object();
		/// <summary>
		/// На странице редактирования адреса клиента запрошен выбор адреса.
		/// </summary>
		static readonly object SelectCustomerAddressKey = new object();
		/// <summary>
		/// На странице редактирования адреса клиента запрошен выбор города и улицы.
		/// </summary>
		static readonly object SelectStreetCityKey = new object();
		/// <summary>
		/// На странице резервов запрошено открыть список всех резервов на выбранный день для стола
		/// </summary>
		static readonly object PrintTablesReserveInfoKey = new object();
		/// <summary>
		/// Нажата кнопка увеличения минут резерва
		/// </summary>
		static readonly object MinutesUpClickKey = new object();
		/// <summary>
		/// Нажата кнопка уменьшения минут резерва
		/// </summary>
		static readonly object MinutesDownClickKey = new object();
		/// <summary>
		/// Нажата кнопка увеличения часов резерва
		/// </summary>
		static readonly object HoursUpClickKey = new object();
		/// <summary>
		/// Нажата кнопка уменьшения часов резерва
		/// </summary>
		static readonly object HoursDownClickKey = new object();
		/// <summary>
		///     На странице заказа выбран пункт из выпадающего списка.
		/// </summary>
		static readonly object SelectedOptionSelectionChangedKey = new object();
		/// <summary>
		///     На странице вьюхе печати чека произошло событие "удалить заказ".
		/// </summary>
		static readonly object DeleteOrderKey = new object();
		/// <summary>
		/// Пользователь выбрал сотрудника, которым необходимо заменить предыдущего
		/// </summary>
		static readonly object ChooseEmployeeToSubstituteKey = new object();
		/// <summary>
		/// Запрошен переход к предыдущей странице на странице замены официанта.
		/// </summary>
		static readonly object PrevSubstitutionStepKey = new object();
		/// <summary>
		/// Запрошен переход к следующей странице на странице замены официанта.
		/// </summary>
		static readonly object NextSubstitutionStepKey = new object();
		/// <summary>
		/// Пользователь подтвердил вызов ого операции замены официанта
		/// </summary>
		static readonly object ConfirmSubstitutionKey = new object();
		/// <summary>
		/// Пользователь редактирует комментарий к операции замены официанта
		/// </summary>
		static readonly object SubstitutionCommentChangedKey = new object();
		/// <summary>
		///     На странице заказа и вьюхе чека нажата кнопка добавления предоплаты / предоплаты на кассе на всю сумму.
		///     В данных события должен передаваться PosPaymentType выбранного типа оплаты.
		/// </summary>
		static readonly object AddPrepayClickKey = new object();
		/// <summary>
		///     На странице заказа и вьюхе чека нажата кнопка добавления предоплаты / предоплаты
		///     на кассе на точную сумму. В данных события должен передаваться PosPaymentType
		///     выбранного типа оплаты (если ничего не передавать, то используется оплата наличными).
		/// </summary>
		static readonly object SetExactPrepayClickKey = new object();
		/// <summary>
		/// На вкладке предоплат быстрой оплаты
		/// нажата кнопка "Оплатить" - перейти на страницу оплаты.
		/// </summary>
		static readonly object PreliminaryPaymentsPayClickKey = new object();
		/// <summary>
		/// Нажатие на кнопку для работы с блюдом через ВШ, охранного режима или обработчика подачи
		/// Нужно передать PrepayProcessItemActionClickEventArgs
		/// </summary>
		static readonly object ProcessItemClickKey = new object();
		/// <summary>
		/// Нажатие на кнопку редактирования позиции предоплаты
		/// Передаётся PreliminaryItem
		/// </summary>
		static readonly object PreliminaryItemEditClickKey = new object();
		/// <summary>
		/// На вкладке предоплат быстрой оплаты
		/// нажата кнопка отмены отображения окна предоплаты
		/// </summary>
		static readonly object ClosePrepayPopupKey = new object();
		/// <summary>
		/// Предоставляется Guid удаляемой предоплаты
		/// </summary>
		static readonly object DeletePrepayClickKey = new object();
		/// <summary>
		///		Редактировать организацию для предоплаты
		/// </summary>
		static readonly object OrganizationDetailsEditForPrepayClickKey = new object();
		/// <summary>
		/// На вкладке предоплат быстрой оплаты
		/// выбрали тип оплаты.             
		/// В качестве данных обработчку предоставляется Guid идентификатор типа оплаты.
		/// </summary>
		static readonly object PrepayPaymentTypeSelectedKey = new object();
		/// <summary>
		/// На вкладке предоплат быстрой оплаты
		/// выбрали тип оплаты для клика. 
		/// В качестве данных обработчку предоставляется Guid идентификатор типа оплаты.
		/// </summary>
		static readonly object SetPrepayPaymentTypeInViewKey = new object();
		/// <summary>
		/// На вкладке предоплат быстрой оплаты
		/// обновились данные оплат. 
		/// В качестве данных обработчку предоставляется EdelweissMoneyChanged
		/// </summary>
		static readonly object UpdatePrepayViewPaymentTypesKey = new object();
		/// <summary>
		/// На странице резервов запрошено изменение даты на указанную (хранится как значение LocalDateTime в данных события).
		/// </summary>
		static readonly object ChangeAccountingDateForReservesKey = new object();
		/// <summary>
		/// На странице резервов запрошен переход к предыдущему дню.
		/// </summary>
		static readonly object ShowReservesForPreviousDayKey = new object();
		/// <summary>
		/// На странице резервов запрошен переход к следующему дню.
		/// </summary>
		static readonly object ShowReservesForNextDayKey = new object();
		/// <summary>
		/// Нажали кнопку - выбрали 1 значение из N.
		/// В данное событие передается значение исходное-выбранное значение (int типа).
		/// </summary>
		static readonly object PopupButtonItemClickKey = new object();
		/// <summary>
		///     Нажали на кнопку SelectAll для выбора всех значений из N значений.
		///     В данное событие передается список значений, в нем могут оказаться заранее определенные значения =>
		///     можно их не исключать.
		/// </summary>
		static readonly object MultipleChooserSelectAllButtonClickKey = new object();
		/// <summary>
		/// На странице поиска нажали на строке с информацией о значении.
		/// В данном событии передается DataObject выбранного значения.
		/// </summary>
		static readonly object StringSearchItemSelectedKey = new object();
		/// <summary>
		/// Мышью зажали строку с информацией о значении.
		/// В данном событии передается DataObject выбранного значения.
		/// </summary>
		static readonly object StringSearchItemMouseHoldKey = new object();
		/// <summary>
		/// Пальцем зажали строку с информацией о значении.
		/// В данном событии передается DataObject выбранного значения.
		/// </summary>
		static readonly object StringSearchItemTouchHoldKey = new object();
		/// <summary>
		/// На странице поиска нужно очистить строку поиска.
		/// </summary>
		static readonly object StringSearchClearSearchStringKey = new object();
		/// <summary>
		/// The custom, edit and skip button keys each have their own handler lists, separate from
		/// the OK button key.
		/// </summary>
		static readonly object StringSearchCustomButtonClickKey = new object();
		/// <summary>
		///		На странице поиска нажали на кнопку OK для подтвеждения.
		/// </summary>
		static readonly object StringSearchOkButtonClickKey = new object();
		/// <summary>
		/// This key is distinct from SearchItemEditButtonClickKey, which is declared further down.
		/// </summary>
		static readonly object StringSearchEditButtonClickKey = new object();
		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object StringSearchSkipButtonClickKey = new object();
		/// <summary>
		///     В окне с информацией о значении выбрали значение.
		/// </summary>
		static readonly object MultiPropertyValueSelectedKey = new object();
		/// <summary>
		///     В окне с информацией о значении нажали кнопку редактирования.
		/// </summary>
		static readonly object MultiPropertyValueEditKey = new object();
		/// <summary>
		///     В окне с информацией о значении нажали кнопку добавления.
		/// </summary>
		static readonly object MultiPropertyValueAddKey = new object();
		/// <summary>
		/// В любом количестволицискателе нажали на кнопку, увеличивающую число на 1 (в качестве данных в обработчик
		/// передается объект, лежащий в элементе).
		/// </summary>
		static readonly object QuantityChangerItemPlusKey = new object();
		/// <summary>
		/// В любом количестволицискателе нажали на кнопку, уменьшающую число на 1 (в качестве данных в обработчик
		/// передается объект, лежащий в элементе).
		/// </summary>
		static readonly object QuantityChangerItemMinusKey = new object();
		/// <summary>
		/// В любом количестволицискателе нажали на кнопку, требующую редактирования значения
		/// (в качестве данных в обработчик передается объект, лежащий в элементе).
		/// </summary>
		static readonly object QuantityChangerItemQuantityChangeKey = new object();
		/// <summary>
		/// В любом количестволицискателе нажали на кнопку очищения количества (по факту - передается в обработчик
		/// увеличения значения столько раз, сколько необходимо для того, чтобы обнулить количество).
		/// Очистка количества происходит специальным обработчиком, так как дискаунтеры он может просто так не очистить.
		/// </summary>
		static readonly object QuantityChangerClearKey = new object();
		/// <summary>
		/// Удалить скидку по заказу
		/// </summary>
		static readonly object DeleteDiscountClickKey = new object();
		/// <summary>
		/// Выбрали скидку из доступных по заказу (передавалась ProductGroupWrapper)
		/// </summary>
		static readonly object AvailableDiscountItemClickKey = new object();
		/// <summary>
		/// Выбрали ценовую категорию (передавалась ProductGroupWrapper)
		/// </summary>
		static readonly object PriceCategoryClickKey = new object();
		/// <summary>
		/// Выбрали ручную условию рассчета (передавалась ProductGroupWrapper)
		/// </summary>
		static readonly object ManualConditionClickKey = new object();
		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object PriceListDocumentChooserOkKey = new object();
		/// <summary>
		/// Перейти к следующей странице мастера настройки.
		/// В этом событии возвращается ссылка на SettingsWizardViewModel.
		/// </summary>
		static readonly object SettingsWizardNextStepKey = new object();
		/// <summary>
		/// Перейти к предыдущей странице мастера настройки.
		/// В этом событии возвращается ссылка на SettingsWizardViewModel.
		/// </summary>
		static readonly object SettingsWizardPreviousStepKey = new object();
		/// <summary>
		/// Перейти к следующей странице мастера настройки пользовательского отчета.
		/// В этом событии возвращается ссылка на CustomReportSettingsWizardViewModel.
		/// </summary>
		static readonly object CustomReportSettingsWizardNextStepKey = new object();
		/// <summary>
		/// Перейти к предыдущей странице мастера настройки пользовательского отчета.
		/// В этом событии возвращается ссылка на CustomReportSettingsWizardViewModel.
		/// </summary>
		static readonly object CustomReportSettingsWizardPreviousStepKey = new object();
		/// <summary>
		/// Перейти к последней странице мастера настройки пользовательского отчета.
		/// В этом событии возвращается ссылка на CustomReportSettingsWizardViewModel.
		/// </summary>
		static readonly object CustomReportSettingsWizardCompleteKey = new object();
		/// <summary>
		/// Изменить дату начала отчета.
		/// В этом событии возвращается ссылка на CustomReportSettingsWizardViewModel.
		/// </summary>
		static readonly object ChangeBeginDateKey = new object();
		/// <summary>
		/// Изменить время начала отчета.
		/// В этом событии возвращается ссылка на CustomReportSettingsWizardViewModel.
		/// </summary>
		static readonly object ChangeBeginTimeKey = new object();
		/// <summary>
		/// Изменить дату окончания отчета.
		/// В этом событии возвращается ссылка на CustomReportSettingsWizardViewModel.
		/// </summary>
		static readonly object ChangeEndDateKey = new object();
		/// <summary>
		/// Изменить время окончания отчета.
		/// В этом событии возвращается ссылка на CustomReportSettingsWizardViewModel.
		/// </summary>
		static readonly object ChangeEndTimeKey = new object();
		/// <summary>
		/// От ViewModel настройки отчета требуется изменить дату начала интервала.
		/// В качестве аргумента передается желаемое значение даты.
		/// </summary>
		static readonly object DateTimePeriodReportSettingsPropertyChangeBeginDateKey = new object();
		/// <summary>
		/// От ViewModel настройки отчета требуется изменить время начала интервала.
		/// В качестве аргумента передается желаемое значение даты.
		/// </summary>
		static readonly object DateTimePeriodReportSettingsPropertyChangeBeginTimeKey = new object();
		/// <summary>
		/// От ViewModel настройки отчета требуется изменить дату окончания интервала.
		/// В качестве аргумента передается желаемое значение даты.
		/// </summary>
		static readonly object DateTimePeriodReportSettingsPropertyChangeEndDateKey = new object();
		/// <summary>
		/// От ViewModel настройки отчета требуется изменить время окончания интервала.
		/// В качестве аргумента передается желаемое значение даты.
		/// </summary>
		static readonly object DateTimePeriodReportSettingsPropertyChangeEndTimeKey = new object();
		/// <summary>
		/// От ViewModel настройки отчета требуется изменить число.
		/// В качестве аргумента передается желаемое значение числа.
		/// </summary>
		static readonly object NumberReportSettingsPropertyChangeValueKey = new object();
		/// <summary>
		/// От ViewModel настройки отчета требуется изменить выбранный контрагент.
		/// В качестве аргумента передается OptionCounteragent.
		/// </summary>
		static readonly object CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey = new object();
		/// <summary>
		/// От ViewModel настройки отчета требуется изменить флаг выбора всех возможных контрагентов.
		/// В качестве аргумента передается bool.
		/// </summary>
		static readonly object CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey = new object();
		/// <summary>
		/// На страничке документов запрошен переход к открытым заказам
		/// </summary>
		static readonly object SwitchToOpenOrdersKey = new object();
		/// <summary>
		/// На страничке документов запрошен переход к закрытым заказам
		/// </summary>
		static readonly object SwitchToClosedOrdersKey = new object();
		/// <summary>
		/// На страничке документов запрошен переход к документам
		/// </summary>
		static readonly object SwitchToDocumentsKey = new object();
		/// <summary>
		/// На странице документов запрошен переход к предварительным заказам.
		/// </summary>
		static readonly object SwitchToPreliminaryOrdersKey = new object();
		/// <summary>
		///     Нажат очень много раз отрисовываемый документ.
		/// </summary>
		static readonly object DocumentClickKey = new object();
		/// <summary>
		///     Нажат очень много раз отрисовываемый открытый заказ.
		/// </summary>
		static readonly object OpenOrderClickKey = new object();
		/// <summary>
		///     Нажат очень много раз отрисовываемый закрытый заказ.
		/// </summary>
		static readonly object ClosedOrderClickKey = new object();
		/// <summary>
		///     Нажат очень много раз отрисовываемый предварительный заказ.
		/// </summary>
		static readonly object PreliminaryOrderClickKey = new object();
		/// <summary>
		/// На странице заказов запрошена очистка строки поиска
		/// </summary>
		static readonly object CurrentOrdersClearSearchStringKey = new object();
		/// <summary>
		/// На странице заказов поменяли дату.
		/// </summary>
		static readonly object ChangeDateSearchKey = new object();
		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object ShowChooserOrdersSearchTypePopupKey = new object();
		/// <summary>
		/// Конвертация предзаказа в заказа на странице предзаказов.
		/// </summary>
		static readonly object ConvertPreliminaryOrderKey = new object();
		/// <summary>
		/// Удаление предзаказа на странице предзаказов.
		/// </summary>
		static readonly object DeletePreliminaryOrderKey = new object();
		/// <summary>
		/// These cooked-product keys have no summaries. Each is a separate entry in the caches.
		/// </summary>
		static readonly object CookedProductsPopupHideKey = new object();
		static readonly object CookedProductClickKey = new object();
		static readonly object CookedProductsNotificationCloseKey = new object();
		/// <summary>
		///     Показать попап с готовыми блюдами.
		/// </summary>
		static readonly object CookedProductsPopupShowKey = new object();
		/// <summary>
		///     Пометить блюдо как поданное.
		/// </summary>
		static readonly object CookedProductServingKey = new object();
		/// <summary>
		/// Приняли заказ от гостя (на сайте или web-морде)
		/// </summary>
		static readonly object GuestOrderAcceptedKey = new object();
		/// <summary>
		/// Отменили заказ от гостя (на сайте или web-морде)
		/// </summary>
		static readonly object GuestOrderCancelledKey = new object();
		/// <summary>
		///		Запрошен баланс гостя
		/// </summary>
		static readonly object GuestBalanceRequestedKey = new object();
		/// <summary>
		///		Позиция в заказе удалена (как правило сразу после создания)
		/// </summary>
		static readonly object OrderItemDeleteByGuestKey = new object();
		/// <summary>
		///		Данные для авторизации гостя/сотрудника в payment mobile
		/// </summary>
		static readonly object GuestAuthorizedKey = new object();
		/// <summary>
		///		Ошибка авторизации гостя/сотрудника в payment mobile
		/// </summary>
		static readonly object GuestAuthorizationFailedKey = new object();
		/// <summary>
		///		Карта открыла заказ на одной из точек
		/// </summary>
		static readonly object EntryCardGuestAuthorizedKey = new object();
		/// <summary>
		/// На странице персонала запрошен переход к личному кабинету для текущего сотрудника.
		/// </summary>
		static readonly object ShowPersonalPageKey = new object();
		/// <summary>
		/// На странице персонала запрошен переход к уведомлениям для текущего сотрудника.
		/// </summary>
		static readonly object ShowMessagesKey = new object();
		/// <summary>
		/// На странице персонала запрошен переход к клиентам.
		/// </summary>
		static readonly object ShowCustomersKey = new object();
		/// <summary>
		///		На странице персонала запрошен переход к контрагентам
		/// </summary>
		static readonly object ShowOrganizationsKey = new object();
		/// <summary>
		/// На странице списка документов запрошено создание нового документа.
		/// </summary>
		static readonly object CreateNewDocumentKey = new object();
		/// <summary>
		///     Событие испускается при смене фильтра на формированных документах
		/// </summary>
		static readonly object ShowProcessedDocumentsKey = new object();
		/// <summary>
		/// На странице персонала запрошен переход к сотрудникам, которым можно поменять карту подмены
		/// </summary>
		static readonly object SetSubstitutionCardKey = new object();
		/// <summary>
		/// На странице персонала запрошен переход к дебиторам.
		/// </summary>
		static readonly object OpenDebtsKey = new object();
		/// <summary>
		/// На странице персонала запрошен переход к резервам.
		/// </summary>
		static readonly object OpenReservesKey = new object();
		/// <summary>
		/// This key has no summary and sits between OpenReservesKey and ShowReportsKey. It keeps
		/// its own list.
		/// </summary>
		static readonly object OpenDeliveryKey = new object();
		/// <summary>
		/// На странице персонала запрошен переход к отчетам.
		/// </summary>
		static readonly object ShowReportsKey = new object();
		/// <summary>
		/// На странице персонала запрошен переход к списку блюд в стоп-листе.
		/// </summary>
		static readonly object ShowStopListKey = new object();
		/// <summary>
		///     На странице доп.операций по запросу перешли на список бюд на КДСе.
		/// </summary>
		static readonly object ShowKitchenProductsScreenKey = new object();
		/// <summary>
		/// На странице кухни запрошен переход к остаткам продуктов
		/// </summary>
		static readonly object ShowProductStocksScreenKey = new object();
		/// <summary>
		/// На странице подключения запрошен переход к странице информации о кассовых автоматах.
		/// </summary>
		static readonly object ShowCashRegistersInfoKey = new object();
		/// <summary>
		/// На странице (попапе) доступности смены запрошено открытие смены.
		/// </summary>
		static readonly object OpenOperationalDayKey = new object();
		/// <summary>
		/// На странице доп. операций запрошено закрытие смены.
		/// </summary>
		static readonly object CloseOperationalDayKey = new object();
		/// <summary>
		/// На странице доп. операций запрошено открытие кассовой смены.
		/// </summary>
		static readonly object OpenCashSessionKey = new object();
		/// <summary>
		/// У текущего сотрудника на странице доп.операций запрошено закрытие кассовой смены.
		/// </summary>
		static readonly object CloseCashSessionKey = new object();
		/// <summary>
		/// На странице доп. операций запрошено внесение денег в кассу.
		/// </summary>
		static readonly object PayInMoneyKey = new object();
		/// <summary>
		/// На странице доп. операций запрошено выплата денег из кассы.
		/// </summary>
		static readonly object PayOutMoneyKey = new object();
		/// <summary>
		/// На странице доп. операций в дополнительном меню запрошен переход на страницу с закрытыми заказами.
		/// </summary>
		static readonly object ShowClosedOrdersKey = new object();
		/// <summary>
		/// На странице доп.операций в дополнительном меню запрошен переход на страницу прошлых заказов.
		/// </summary>
		static readonly object ShowPastOrdersKey = new object();
		/// <summary>
		/// На странице доп. операций запрошен переход на страницу открытых заказов.
		/// </summary>
		static readonly object ShowCurrentOrdersKey = new object();
		/// <summary>
		/// На странице доп. операций запрошен переход на страницу табов по официантам.
		/// </summary>
		static readonly object ShowTabsByWaiterKey = new object();
		/// <summary>
		/// На странице доп. операций запрошен переход на страницу предварительных заказов.
		/// </summary>
		static readonly object ShowPreliminaryOrdersKey = new object();
		/// <summary>
		/// На странице доп. операций запрошена печать х-отчета.
		/// </summary>
		static readonly object PrintXReportKey = new object();
		/// <summary>
		/// На странице доп. операций запрошено открытие денежного ящика.
		/// </summary>
		static readonly object OpenCashDrawerKey = new object();
		/// <summary>
		/// На странице доп. операций запрошено управление денежными ящиками.
		/// </summary>
		static readonly object CashDrawersManagmentKey = new object();
		/// <summary>
		/// На странице доп. операций запрошена печать контрольной ленты кассового автомата.
		/// </summary>
		static readonly object PrintCashRegisterTapeKey = new object();
		/// <summary>
		/// На странице доп. операций запрошена смена кассира на кассовом автомате.
		/// </summary>
		static readonly object ChangeCashierKey = new object();
		/// <summary>
		/// На странице доп.операций запрошена печать корректировочного чека.
		/// </summary>
		static readonly object CorrectionChequeKey = new object();
		/// <summary>
		/// На странице доп. операций запрошена страница допол. операций кассового автомата.
		/// </summary>
		static readonly object CashRegisterExtendedCommandsKey = new object();
		/// <summary>
		/// На странице доп. операций запрошен перешод на страницу возврата продуктов.
		/// </summary>
		static readonly object ReturnProductsKey = new object();
		/// <summary>
		/// На странице организации запрошен переход к странице состояния фронта.
		/// </summary>
		static readonly object ShowFrontStatusKey = new object();
		/// <summary>
		/// На странице организации запрошена страница плагинов и экранных модулей.
		/// </summary>
		static readonly object ShowPluginsKey = new object();
		/// <summary>
		/// На странице организации запрошен переход ко вьюхе инструментов
		/// </summary>
		static readonly object ShowToolkitKey = new object();
		/// <summary>
		/// На странице организации запрошен выход в windows.
		/// </summary>
		static readonly object ExitToWindowsKey = new object();
		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object GoBackFromUserPersonalPageKey = new object();
		/// <summary>
		///		Вьюха ввода веса для ... - запрошено обновление веса.
		///		В качестве данных передеается NumpadOperationType.
		/// </summary>
		static readonly object AmountEditUpdateWeightKey = new object();
		/// <summary>
		///		Вьюха ввода веса для ... - нажата кнопка добавления позиции.
		///		В качестве данных передеается NumpadOperationType.
		/// </summary>
		static readonly object AmountEditOkKey = new object();
		/// <summary>
		///		Нажата кнопка выбора тары
		/// </summary>
		static readonly object AmountEditSelectContainerKey = new object();
		/// <summary>
		///		Вес с кнопки "по умолчанию"
		/// </summary>
		static readonly object AmountEditDefaultContainerSelectedKey = new object();
		/// <summary>
		///		Вес с предустановленного значения
		/// </summary>
		static readonly object AmountEditPredefinedWeightSelectedKey = new object();
		/// <summary>
		/// На странице информации о товаре запрошена печать штрих-кода на ценнике.
		/// </summary>
		static readonly object PrintBarcodeLabelClickKey = new object();
		/// <summary>
		///     Нажали кнопку Начисление суммы за время.
		/// </summary>
		static readonly object TimePayServiceTimeLimitEditOkKey = new object();
		/// <summary>
		///     Нажали кнопку Начисление суммы за время.
		/// </summary>
		static readonly object TimePayServiceTimeLimitEditEffectiveTimeClickKey = new object();
		/// <summary>
		/// На странице "Документы" нажата кнопка "+"
		/// </summary>
		static readonly object FormNewDocumentKey = new object();
		/// <summary>
		/// На странице создания документа нажата кнопку "+"
		/// </summary>
		static readonly object FindTargetCustomerForNewDocumentKey = new object();
		/// <summary>
		/// На странице документа нажата кнопка проведения документа
		/// </summary>
		static readonly object DocumentSaveKey = new object();
		/// <summary>
		/// На странице документа нажата кнопка отправки документа на сервер
		/// </summary>
		static readonly object DocumentSendToServerKey = new object();
		/// <summary>
		/// На странице документа была нажата кнопка закрытия документа
		/// </summary>
		static readonly object DocumentCancelKey = new object();
		/// <summary>
		/// На странице документа запрошен переход к окну изменения количества
		/// </summary>
		static readonly object DocumentAmountEditKey = new object();
		/// <summary>
		/// На странице документа запрошен переход к окну изменения размера счета
		/// </summary>
		static readonly object DocumentSizeEditKey = new object();
		/// <summary>
		/// На странице документа был нажат элемент списка товаров
		/// </summary>
		static readonly object DocumentItemClickKey = new object();
		/// <summary>
		/// На странице документа нажата кнопка мультиселекта позиций
		/// </summary>
		static readonly object DocumentItemMultipleSelectionAreaClickKey = new object();
		/// <summary>
		/// На странице документа нажата кнопка увелчения количества по позиции
		/// </summary>
		static readonly object DocumentItemAmountIncreaseKey = new object();
		/// <summary>
		/// На странице документа нажата кнопка уменьшения количества по позиции
		/// </summary>
		static readonly object DocumentItemAmountDecreaseKey = new object();
		/// <summary>
		/// На странице документа нажата кнопка изменения подтвержденного количества (в списании)
		/// </summary>
		static readonly object DocumentItemEditMarkKey = new object();
		/// <summary>
		/// На странице документа нажата кнопка удалить позицию
		/// </summary>
		static readonly object DocumentItemDeleteKey = new object();
		/// <summary>
		/// На странице документа нажата кнопка повторной печати акта трансфера
		/// </summary>
		static readonly object DocumentRepeatPrintKey = new object();
		/// <summary>
		/// На странице создания документа нажата кнопка перехода к дополнительным операциям
		/// </summary>
		static readonly object DocumentNavigateToAdditionalOperationsKey = new object();
		/// <summary>
		/// На странице создания документа нажата кнопка блокировки интерфейса
		/// </summary>
		static readonly object DocumentBlockUIKey = new object();
		/// <summary>
		/// На странице документа нажата кнопка перехода к инвентаризации и обратно
		/// </summary>
		static readonly object SwitchInventoryModeKey = new object();
		/// <summary>
		/// На странице доставки нажата кнопка выбора даты
		/// </summary>
		static readonly object DeliverySelectDateKey = new object();
		/// <summary>
		/// На странице доставки нажата кнопка выбора времени
		/// </summary>
		static readonly object DeliverySelectTimeKey = new object();
		/// <summary>
		/// На странице доставки запрошен переход к странице заказа
		/// </summary>
		static readonly object DeliverySwitchToOrderDataEditKey = new object();
		/// <summary>
		/// На странице доставки запрошен переход к странице доставки
		/// </summary>
		static readonly object DeliverySwitchToDeliveryDataEditKey = new object();
		/// <summary>
		/// На странице доставок запрошено изменение даты на указанную (хранится как значение LocalDateTime в данных события).
		/// </summary>
		static readonly object DeliveriesListChangeDayKey = new object();
		/// <summary>
		/// На странице доставок запрошен переход к предыдущему дню.
		/// </summary>
		static readonly object DeliveriesListPreviousDayKey = new object();
		/// <summary>
		/// На странице доставок запрошен переход к следующему дню.
		/// </summary>
		static readonly object DeliveriesListNextDayKey = new object();
		/// <summary>
		/// У любой сущности, которой нет в фильтре доставок было запрошено изменение начала периода просмотра. Передает DateTime.
		/// </summary>
		static readonly object DeliveriesListChangePeriodStartKey = new object();
		/// <summary>
		/// У любой сущности, которой нет в фильтре доставок было запрошено изменение конца периода просмотра. Передает DateTime.
		/// </summary>
		static readonly object DeliveriesListChangePeriodEndKey = new object();
		/// <summary>
		/// На странице доставок запрошена очистка строки поиска.
		/// </summary>
		static readonly object DeliveriesListClearSearchStringKey = new object();
		/// <summary>
		/// На странице доставок нажата кнопка отображения доставок курьеров.
		/// </summary>
		static readonly object ShowCourierDeliveriesKey = new object();
		/// <summary>
		/// На странице доставок нажата кнопка отображения самовывозов.
		/// </summary>
		static readonly object ShowSelfServiceDeliveriesKey = new object();
		/// <summary>
		/// На странице доставок нажата кнопка отображения всех доставок (курьерских и самовывозов).
		/// </summary>
		static readonly object ShowCourierAndSelfServiceDeliveriesKey = new object();
		/// <summary>
		/// На странице доставок нажата кнопка открытия выбора окна отображения доставок (курьерских/самовывозов).
		/// </summary>
		static readonly object ShowOrderTypeSelectorPopupKey = new object();
		/// <summary>
		/// На странице доставок нажата кнопка сброса всех выбранных типов заказов (выделенных курьерских доставок/самовывозов).
		/// </summary>
		static readonly object ResetAllDeliveriesOrderTypesKey = new object();
		/// <summary>
		/// На странице доставок был выбран курьерская доставка/самовывоз в списке фильтра типов заказов.
		/// </summary>
		static readonly object DeliveryOrderTypeInFilterSelectedKey = new object();
		/// <summary>
		/// На странице доставок нажата кнопка сброса всех выбранных типов курьерских доставок (выделенных курьерских доставок по зонам).
		/// </summary>
		static readonly object ShowAllCourierDeliveriesKey = new object();
		/// <summary>
		/// На странице доставок нажата кнопка сброса всех выбранных типов самовывозов (выделенных самовывозов для ресторанов).
		/// </summary>
		static readonly object ShowAllSelfServiceDeliveriesKey = new object();
		/// <summary>
		/// На странице доставок запрошено изменение дней курьерских доставок и самовывозов.
		/// </summary>
		static readonly object DeliveriesListTerminalDurationKey = new object();
		/// <summary>
		/// На странице доставок был изменён паттер строкового поиска по списку доставок.
		/// </summary>
		static readonly object ChangeDeliveriesListFilterKey = new object();
		/// <summary>
		/// На странице доставок нажата кнопка создания курьерской доставки.
		/// </summary>
		static readonly object CreateCourierDeliveryKey = new object();
		/// <summary>
		/// На странице доставок нажата кнопка создания самовывоза.
		/// </summary>
		static readonly object CreateSelfServiceDeliveryKey = new object();
		/// <summary>
		/// На странице доставки запрошено применение изменений.
		/// </summary>
		static readonly object DeliveryApplyChangesKey = new object();
		/// <summary>
		/// На странице доставки запрошена отмена изменений (то же, что и выход без сохранения изменений).
		/// </summary>
		static readonly object DeliveryCancelChangesKey = new object();
		/// <summary>
		/// На странице доставок запрошено перейти на страницу доставки, передает DeliveryInfo.
		/// </summary>
		static readonly object DeliveryEditKey = new object();
		/// <summary>
		/// На странице экрана курьера запрошено перейти на страницу доставки, передает DeliveryInfo.
		/// </summary>
		static readonly object DeliveryEditFromCourierScreenKey = new object();
		/// <summary>
		/// На странице доставки запрошен переход к дополнительным операциям.
		/// </summary>
		static readonly object DeliverySwitchToAdditionalOperationsKey = new object();
		/// <summary>
		/// На странице доставки запрошена блокировка интерфейса.
		/// </summary>
		static readonly object DeliveryLockUIKey = new object();
		/// <summary>
		/// На странице доставки запрошен выбор курьера (параметр передает Id курьера в обработчик).
		/// </summary>
		static readonly object DeliverySelectCourierKey = new object();
		/// <summary>
		/// На странице доставки запрошено изменение типа доставки (параметр передает PosDeliveryOrderType в обработчик).
		/// </summary>
		static readonly object DeliverySelectOrderTypeKey = new object();
		/// <summary>
		/// На странице доставки запрошено изменение источника маркетинга (параметр передает Id источника в обработчик).
		/// </summary>
		static readonly object DeliverySelectMarketingSourceKey = new object();
		/// <summary>
		/// Для "проблем" запрошено изменение (параметр передает DeliveryProblemClickEventArgs в обработчик).
		/// </summary>
		static readonly object DeliveryProblemClickKey = new object();
		/// <summary>
		/// Для "доставки" - напечатать заказ.
		/// </summary>
		static readonly object DeliveryOrderPrintKey = new object();
		/// <summary>
		/// Для "доставки" - заказ готов к доставке (сразу).
		/// </summary>
		static readonly object DeliveryOrderCookedKey = new object();
		/// <summary>
		/// Для "доставки" - заказ приготовлен и упакован.
		/// </summary>
		static readonly object DeliveryOrderPackedKey = new object();
		/// <summary>
		/// Для "позиции доставки" - позиция нажата (в меню пол).
		/// </summary>
		static readonly object DeliveryOrderItemGuestClickKey = new object();
		/// <summary>
		/// Кнопка количества персон в меню пол.
		/// </summary>
		static readonly object DeliveryPersonsCountClickKey = new object();
		/// <summary>
		/// Для "пбх" - запрошено совершение звонка клиенту.
		/// </summary>
		static readonly object DeliveryCallToCustomerKey = new object();
		/// <summary>
		/// Для "пбх" - запрошено совершение звонка курьеру.
		/// </summary>
		static readonly object DeliveryCallToCourierKey = new object();
		/// <summary>
		/// Для "пбх" - запрошено принятие входящего звонка.
		/// </summary>
		static readonly object CallAcceptKey = new object();
		/// <summary>
		/// Для "пбх" - запрошено сброс текущего звонка (исходящего, сконференцированного или входящего).
		/// </summary>
		static readonly object CallHangUpKey = new object();
		/// <summary>
		/// На странице доставок нажата кнопка "принять" входящий звонок.
		/// </summary>
		static readonly object BeforeCallAcceptKey = new object();
		/// <summary>
		/// АТС - отключение микрофона
		/// </summary>
		static readonly object PbxMicrophoneMuteKey = new object();
		/// <summary>
		/// АТС - включение микрофона
		/// </summary>
		static readonly object PbxMicrophoneUnmuteKey = new object();
		/// <summary>
		/// Для доставки - запрошен быстрый вывод доставки из экрана.
		/// </summary>
		static readonly object DeliveryFastCloseKey = new object();
		/// <summary>
		/// На странице доставок перешли на страницу редактирования клиента.
		/// </summary>
		static readonly object PerhapsCustomerEditingFinishedKey = new object();
		/// <summary>
		/// На странице доставок нажалали кнопку показа/скрытия телефонов.
		/// </summary>
		static readonly object ExpandTapiPhonesKey = new object();
		/// <summary>
		/// На странице доставок нажалали на телефон при входящем звонке.
		/// </summary>
		static readonly object TapiCallAcceptKey = new object();
		/// <summary>
		/// Для доставки запрошен вывод чека.
		/// </summary>
		static readonly object PrintDeliveryBillKey = new object();
		/// <summary>
		/// Для доставки запрошено подтверждение.
		/// </summary>
		static readonly object DeliveryConfirmKey = new object();
		/// <summary>
		/// Для доставки запрошено отмена подтверждения.
		/// </summary>
		static readonly object DeliveryUnconfirmKey = new object();
		/// <summary>
		/// Для доставки запрошено обозначение доставки как отправленной.
		/// </summary>
		static readonly object DeliverySendKey = new object();
		/// <summary>
		/// Для доставки запрошено обозначение доставки как доставленной.
		/// </summary>
		static readonly object DeliveryDeliveredKey = new object();
		/// <summary>
		/// Для доставки запрошено обозначение доставки как не доставленной.
		/// </summary>
		static readonly object DeliveryNotDeliveredKey = new object();
		/// <summary>
		/// Для доставки запрошено обозначение доставки как закрытой.
		/// </summary>
		static readonly object DeliveryCloseKey = new object();
		/// <summary>
		/// Для доставки запрошено обозначение доставки как не закрытой.
		/// </summary>
		static readonly object DeliveryCancelCloseKey = new object();
		/// <summary>
		/// Для доставки запрошено обозначение доставки как не отправленной.
		/// </summary>
		static readonly object DeliveryCancelSendKey = new object();
		/// <summary>
		/// Для доставки запрошено обозначение доставки как отменённой.
		/// </summary>
		static readonly object DeliveryCancelKey = new object();
		/// <summary>
		/// Для доставки запрошено обозначение доставки как отменённой без подтверждения.
		/// </summary>
		static readonly object DeliveryCancelWithoutConfirmKey = new object();
		/// <summary>
		/// Для доставки запрошено обозначение региона доставки.
		/// </summary>
		static readonly object DeliverySelectRegionKey = new object();
		/// <summary>
		/// Для любых окон, позволяющих произвести редактирование позиций внутри заказа - перед попыткой удалить позицию
		/// </summary>
		static readonly object DeliveryBeforeOrderItemDeleteKey = new object();
		/// <summary>
		/// Ok на странице аутентификации с использованием braratroCard51.
		/// </summary>
		static readonly object BraratroCard51AuthOkKey = new object();
		/// <summary>
		/// На странице аутентификации с использованием braratroCard51 запрошено выполнение идентификации по фотографии для скидок.
		/// </summary>
		static readonly object BraratroCard51StartAuthByPhotoDiscountsKey = new object();
		/// <summary>
		///		На странице аутентификации с использованием braratroCard51 запрошено выполнение идентификации по фотографии для гостевой карты.
		/// </summary>
		static readonly object BraratroCard51StartAuthByPhotoGuestCardKey = new object();
		/// <summary>
		/// На странице идентификации по фотографии нажата кнопка съемки.
		/// </summary>
		static readonly object BraratroCard51AuthByPhotoTakePhotoKey = new object();
		/// <summary>
		/// На странице идентификации по фотографии нажата кнопка завершения идентификации.
		/// </summary>
		static readonly object BraratroCard51AuthByPhotoOkKey = new object();
		/// <summary>
		/// На странице ввода суммы оплаты нажата кнопка в вручную.
		/// В качестве аргументов передается приемлемая сумма.
		/// </summary>
		static readonly object BraratroCard51PaymentSetExactSumKey = new object();
		/// <summary>
		/// На странице активации подарочного сертификата.
		/// </summary>
		static readonly object BraratroCard5ActivateCertificateKey = new object();
		/// <summary>
		/// На странице активации подарочного сертификата.
		/// </summary>
		static readonly object BraratroCard5SetCetificateGuestKey = new object();
		/// <summary>
		/// На странице ввода кода проверки при избранном способе идентификации сертификата.
		/// </summary>
		static readonly object BraratroCard5BindCertificateOkKey = new object();
		/// <summary>
		/// На странице ввода кода проверки при избранном способе идентификации сертификата.
		/// </summary>
		static readonly object BraratroCard5SendVerificationCodeKey = new object();
		/// <summary>
		/// На странице ввода кода проверки при избранном способе идентификации сертификата.
		/// </summary>
		static readonly object BraratroCard5VerifyKey = new object();
		/// <summary>
		/// Шаблон внутри плагина создался
		/// </summary>
		static readonly object ControlInsideTemplateCreatedKey = new object();
		/// <summary>
		/// Запрошено выполнение скрипта.
		/// </summary>
		static readonly object PowerShellRunScriptKey = new object();
		/// <summary>
		/// Запрошена остановка выполнения скрипта.
		/// </summary>
		static readonly object PowerShellStopScriptKey = new object();
		/// <summary>
		/// Запрошена запись скрипта.
		/// </summary>
		static readonly object PowerShellRecordScriptKey = new object();
		/// <summary>
		/// Запрошено сокрытие или отображение окошка.
		/// </summary>
		static readonly object PowerShellToggleOverlayKey = new object();
		/// <summary>
		/// This key is separate from PowerShellRunScriptKey, so subscribers of one do not receive
		/// the other.
		/// </summary>
		static readonly object PowerShellEnterScriptAndRunKey = new object();
		/// <summary>
		/// Запрошена печать кассового чека для любого заказа
		/// </summary>
		static readonly object PrintCashMemoKey = new object();
		/// <summary>
		/// Запрошена печать товарной накладной (ТОРГ-12)
		/// </summary>
		static readonly object PrintVatInvoiceKey = new object();
		/// <summary>
		/// Нажали на кнопку сторно (полного возврата заказа) в Истории продаж
		/// </summary>
		static readonly object OrderStornoKey = new object();
		/// <summary>
		/// Нажали на кнопку частичного сторно на странице информации о заказе в Истории продаж
		/// </summary>
		static readonly object PartialOrderStornoKey = new object();
		/// <summary>
		/// На странице информации о заказе в Истории продаж запрошено удаление заказа
		/// </summary>
		static readonly object DeleteClosedOrderKey = new object();
		/// <summary>
		/// На странице информации о заказе в Истории продаж запрошено изменение типа оплаты
		/// </summary>
		static readonly object ChangePaymentTypeKey = new object();
		/// <summary>
		/// На странице информации о заказе в Истории продаж запрошено пожертвование
		/// </summary>
		static readonly object DonateClosedOrderKey = new object();
		/// <summary>
		///		Редактировать организацию из деталей закрытого заказа
		/// </summary>
		static readonly object OrganizationDetailsEditForClosedOrderDetailsClickKey = new object();
		/// <summary>
		///		На странице оплаты запрошен переход между страницами оплаты и дополнительными операциями (для текущего сотрудника)
		/// </summary>
		static readonly object GoToAdditionalOperationsFromPaymentPageKey = new object();
		/// <summary>
		/// This key is distinct from LockUIKey and DeliveryLockUIKey. Subscribing to the generic
		/// lock key does not cover this one.
		/// </summary>
		static readonly object LockUIFromPaymentPageKey = new object();
		/// <summary>
		///		На странице оплаты запрошен переход на страницу заказа для основного заказа
		/// </summary>
		static readonly object GoToOrderKey = new object();
		/// <summary>
		/// The payment-page navigation keys have no summaries. Each is stored separately from
		/// GoToOrderKey.
		/// </summary>
		static readonly object GoBackFromPaymentPageKey = new object();
		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object GoToOrdersFromPaymentPageKey = new object();
		/// <summary>
		///		На странице оплаты запрошена оплата
		/// </summary>
		static readonly object PayKey = new object();
		/// <summary>
		///		На странице оплаты запрошена кнопка контроля сплит-счета
		/// </summary>
		static readonly object SplitPayKey = new object();
		/// <summary>
		///		На странице оплаты запрошен предчек
		/// </summary>
		static readonly object PrepayKey = new object();
		/// <summary>
		///		На странице оплаты запрошено пожертвование денег 
		/// </summary>
		static readonly object DonateKey = new object();
		/// <summary>
		///		На странице оплаты запрошена опция печати чека
		/// </summary>
		static readonly object SendChequeKey = new object();
		/// <summary>
		///		На странице оплаты запрошено указание точной суммы оплаты
		/// </summary>
		static readonly object ExactSumKey = new object();
		/// <summary>
		///		На странице оплаты запрошено удалить позицию оплаты
		/// </summary>
		static readonly object PaymentItemDeleteKey = new object();
		/// <summary>
		///		На странице оплаты запрошен переход к редактированию позиции оплаты
		/// </summary>
		static readonly object PaymentItemEditKey = new object();
		/// <summary>
		///		На странице оплаты выбрана позиция оплаты
		/// </summary>
		static readonly object PaymentItemSelectKey = new object();
		/// <summary>
		///		На странице оплаты выбран тип оплаты
		/// </summary>
		static readonly object PaymentTypeSelectedKey = new object();
		/// <summary>
		/// The split selection keys have no summaries. Each has its own handler list, apart from
		/// the split-mode keys below.
		/// </summary>
		static readonly object SplitByDishItemSelectedKey = new object();
		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object SplitByPriceItemSelectedKey = new object();
		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object GuestChangePriceAmountKey = new object();
		/// <summary>
		///		На странице оплаты нажата кнопка контроля сплит-счета целиком
		/// </summary>
		static readonly object PaymentSplitModeWholeOrderSelectedKey = new object();
		/// <summary>
		///		На странице оплаты нажата кнопка метода сплита по позициям
		/// </summary>
		static readonly object PaymentSplitModeByDishSelectedKey = new object();
		/// <summary>
		///		На странице оплаты нажата кнопка метода сплита по деньгам
		/// </summary>
		static readonly object PaymentSplitModeByPriceSelectedKey = new object();
		/// <summary>
		///		Нажата кнопка плагина в окне платежа
		/// </summary>
		static readonly object PluginButtonClickKey = new object();
		/// <summary>
		///		Обработка считанного штрихкода
		/// </summary>
		static readonly object BarcodeReceivedKey = new object();
		/// <summary>
		///		Обработка считанного штрихкода плагином
		/// </summary>
		static readonly object PluginBarcodeReceivedKey = new object();
		/// <summary>
		///		Обработка считанного штрихкода ЕГАИС утм
		/// </summary>
		static readonly object EgaisMarkBarcodeScannedKey = new object();
		/// <summary>
		///     Обработка считанного штрихкода ЕГАИС 2.0 утм
		/// </summary>
		static readonly object EgaisMarkNewFormatBarcodeScannedKey = new object();
		/// <summary>
		/// This barcode key is separate from the other mark-scanned keys, so each scan kind has its
		/// own subscribers.
		/// </summary>
		static readonly object TobaccoMarkBarcodeScannedKey = new object();
		/// <summary>
		/// 	Обработка считанного штрихкода кдм утм для украинской ОФД
		/// </summary>
		static readonly object UkraineMarkBarcodeScannedKey = new object();
		/// <summary>
		///		Нажатие кнопки + на странице марки
		/// </summary>
		static readonly object MarkPackagingAmountPlusKey = new object();
		/// <summary>
		///		Нажатие кнопки - на странице марки
		/// </summary>
		static readonly object MarkPackagingAmountMinusKey = new object();
		/// <summary>
		///		Нажатие на поиск по кнопке очистки информации о марке
		/// </summary>
		static readonly object MarkInfoClearKey = new object();
		/// <summary>
		///		Нажатие на поиск по кнопке ручного ввода марки
		/// </summary>
		static readonly object SetMarkManuallyKey = new object();
		/// <summary>
		///		Запрошено разрешение редактирования количества упаковок
		/// </summary>
		static readonly object CanChangePackagingAmountKey = new object();
		/// <summary>
		///		Запрошено копирование информации о ошибке в буфер обмена.
		/// </summary>
		static readonly object FrontStatusCopyToClipboardKey = new object();
		/// <summary>
		///		Запрошено закрытие аварийной сессии
		/// </summary>
		static readonly object EmergencySessionCloseKey = new object();
		/// <summary>
		///		Запрошено обновление списка ручных блокировок и терминалов с установленными ручными блокировками
		/// </summary>
		static readonly object RefreshManualLocksResetTerminalsListKey = new object();
		/// <summary>
		///		Запрошено сброс ручных блокировок терминалов
		/// </summary>
		static readonly object ResetTerminalLocksKey = new object();
		/// <summary>
		///		Запущен шаг вперед в мастере процедуры открытия кафе
		/// </summary>
		static readonly object OpenCafeSessionForwardKey = new object();
		/// <summary>
		///		Запущен шаг назад в мастере процедуры открытия кафе
		/// </summary>
		static readonly object OpenCafeSessionBackKey = new object();
		/// <summary>
		///		Повторный запуск печати в мастере процедуры открытия кафе
		/// </summary>
		static readonly object OpenCafeSessionRepeatPrintKey = new object();
		/// <summary>
		///		Завершение мастера процедуры открытия кафе
		/// </summary>
		static readonly object OpenCafeSessionFinishKey = new object();
		/// <summary>
		///		Запущена отмена в мастере процедуры закрытия кафе
		/// </summary>
		static readonly object CloseCafeSessionCancelKey = new object();
		/// <summary>
		///		Запущен шаг вперед в мастере процедуры закрытия кафе
		/// </summary>
		static readonly object CloseCafeSessionForwardKey = new object();
		/// <summary>
		///		Запущен шаг назад в мастере процедуры закрытия кафе
		/// </summary>
		static readonly object CloseCafeSessionBackKey = new object();
		/// <summary>
		///		Запущена печать в мастере процедуры закрытия кафе
		/// </summary>
		static readonly object CloseCafeSessionPrintKey = new object();
		/// <summary>
		///		Запущен переход на страницу заказов в мастере процедуры закрытия кафе
		/// </summary>
		static readonly object CloseCafeSessionGoToOrdersKey = new object();
		/// <summary>
		///		Запущен переход на страницу долгов в мастере процедуры закрытия кафе
		/// </summary>
		static readonly object CloseCafeSessionGoToDebtsKey = new object();
		/// <summary>
		///		Запущен переход на страницу доставок в мастере процедуры закрытия кафе
		/// </summary>
		static readonly object CloseCafeSessionGoToDeliveriesKey = new object();
		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object CloseCafeSessionPersonalSessionClickKey = new object();
		/// <summary>
		/// 		Нажата кнопка ОК на странице поиска продукта
		/// </summary>
		static readonly object ProductSearchOkKey = new object();
		/// <summary>
		/// 		Нажатие на строку с информацией о продукте на странице поиска продукта
		/// </summary>
		static readonly object ProductSearchProductClickKey = new object();
		/// <summary>
		/// 		Зажатие мышкой на строку с информацией о продукте на странице поиска продукта
		/// </summary>
		static readonly object ProductSearchMouseHoldKey = new object();
		/// <summary>
		/// 		Зажатие пальцем на строку с информацией о продукте на странице поиска продукта
		/// </summary>
		static readonly object ProductSearchTouchHoldKey = new object();
		/// <summary>
		/// 		Нажата кнопка "Ещё фильтры" на странице поиска продукта
		/// </summary>
		static readonly object ProductSearchAllFiltersKey = new object();
		/// <summary>
		/// 		Нажата кнопка "Создать" на странице поиска продукта
		/// </summary>
		static readonly object CreateNewItemKey = new object();
		/// <summary>
		/// 		Нажата кнопка переключения в простой поиск на странице поиска продукта
		/// </summary>
		static readonly object SwitchToSimpleProductSearchKey = new object();
		/// <summary>
		/// 		Нажата кнопка переключения в расширенный поиск на странице поиска продукта
		/// </summary>
		static readonly object SwitchToAdvancedProductSearchKey = new object();
		/// <summary>
		/// 		Нажата кнопка "Штрих-код" на странице поиска продукта
		/// </summary>
		static readonly object GoToBarcodeEditorKey = new object();
		/// <summary>
		/// 		Нажата кнопка "Убрать из стоп-листа" на странице поиска продукта
		/// </summary>
		static readonly object RemoveFromStopListKey = new object();
		/// <summary>
		/// 		Нажата кнопка "Напечатать стоп-лист" на странице поиска продукта
		/// </summary>
		static readonly object PrintStopListKey = new object();
		/// <summary>
		/// 		Нажата кнопка показа вьюхи ввода номера дисконтной карты
		/// </summary>
		static readonly object InputDiscountCardNumberKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object WaitingToCourierDeliveriesClearFilterSearchStringKey = new object();

		/// <summary>
		/// This key is another lock key, distinct from LockUIKey and the other screen-specific lock
		/// keys.
		/// </summary>
		static readonly object LockUIFromWaitingToCourierDeliveriesScreenKey = new object();

		/// <summary>
		/// 		Запрошена печать кассового чека для прошедшего заказа
		/// </summary>
		static readonly object PastOrderCashMemoChequePrintKey = new object();

		/// <summary>
		/// 		Запрошен поиск другого прошедшего заказа
		/// </summary>
		static readonly object SearchAnotherPastOrderKey = new object();

		/// <summary>
		/// 		Запрошен возврат для прошедшего заказа
		/// </summary>
		static readonly object PastOrderReturnKey = new object();

		/// <summary>
		/// 		Выбор прошедшего заказа
		/// </summary>
		static readonly object PastOrderSelectedKey = new object();

		/// <summary>
		/// 		Нажата кнопка "Добавить в стоп-лист" на странице ввода количества блюда для стоп-листа
		/// </summary>
		static readonly object StopListProductAmountEditPopupAddToStopListKey = new object();

		/// <summary>
		/// 		Нажата кнопка "Убрать из стоп-листа" на странице ввода количества блюда для стоп-листа
		/// </summary>
		static readonly object StopListProductAmountEditPopupRemoveFromStopListKey = new object();

		/// <summary>
		/// 		Изменение количества блюда на странице ввода количества блюда для стоп-листа
		/// </summary>
		static readonly object StopListProductAmountEditPopupAmountSelectedKey = new object();

		/// <summary>
		/// 		Нажата кнопка "Очистить весь стоп-лист" на странице стоп-листа
		/// </summary>
		static readonly object ClearStopListKey = new object();

		/// <summary>
		/// 		Нажата кнопка вызова окошка для повторного ввода номера дисконтной карты
		/// </summary>
		static readonly object SearchItemEditButtonClickKey = new object();

		/// <summary>
		/// 		Запрошено добавить гостя на страницу создания доставки.
		/// </summary>
		static readonly object AddDeliveryDefaultGuestKey = new object();


		/// <summary>
		/// 		Нажата кнопка закрытия окна ввода номера дисконтной карты
		/// </summary>
		static readonly object CloseInputDiscountCardNumberKey = new object();

		/// <summary>
		/// 		Нажата кнопка "Найти" на странице ввода номера дисконтной карты
		/// </summary>
		static readonly object SearchCustomerDiscountCardKey = new object();

		/// <summary>
		/// 		Нажата кнопка "Новая карта" на странице ввода номера дисконтной карты
		/// </summary>
		static readonly object NewCustomerDiscountCardKey = new object();

		/// <summary>
		/// 		Нажата кнопка показа окошка с информацией о привязанном пользователем
		/// </summary>
		static readonly object ShowCustomerInfoKey = new object();

		/// <summary>
		/// The equal-parts and unequal-parts keys are separate objects with separate handler lists.
		/// </summary>
		static readonly object SplitProductEqualPartsKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object SplitProductUnequalPartsKey = new object();

		/// <summary>
		/// 		Отвязать пользователя
		/// </summary>
		static readonly object UnbindCustomerKey = new object();

		/// <summary>
		/// 		Запрошено связать номер телефона и карту с единым кодом на странице активации карты
		/// </summary>
		static readonly object RegisterPhoneAndCardPairKey = new object();

		/// <summary>
		/// 		Запрошена активация карты по коду на странице активации карты
		/// </summary>
		static readonly object ActivatePhoneAndCardByCodeKey = new object();

		/// <summary>
		/// 		Нажата кнопка пополнения BraratroNet карты на странице счёта
		/// </summary>
		static readonly object ReplenishBraratroNetCardKey = new object();

		/// <summary>
		/// 		Нажата кнопка "Применить" на вьюхе BraratroNet карты
		/// </summary>
		static readonly object BraratroNetCardViewOkKey = new object();

		/// <summary>
		/// 		Выбор кошелька
		/// </summary>
		static readonly object WalletItemChooseKey = new object();

		/// <summary>
		/// 		Нажатие на кнопку подтверждения в представлении пополнения BraratroCard
		/// </summary>
		static readonly object BraratroCardViewOkKey = new object();

		/// <summary>
		/// 		Страница BraratroNetWizard,  на которой объединены вьюхи пополнения braratroCard и покупки braratroCright
		/// </summary>
		static readonly object BraratroNetWizardForwardKey = new object();

		/// <summary>
		/// 		Назад на странице BraratroNetWizard, на которой объединены вьюхи пополнения braratroCard и покупки braratroCright
		/// </summary>
		static readonly object BraratroNetWizardBackKey = new object();

		/// <summary>
		/// 		Отмена на странице BraratroNetWizard, на которой объединены вьюхи пополнения braratroCard и покупки braratroCright
		/// </summary>
		static readonly object BraratroNetWizardCancelKey = new object();

		/// <summary>
		/// 		Ввод точной суммы на странице BraratroNetWizard, на которой объединены вьюхи пополнения braratroCard и покупки braratroCright
		/// </summary>
		static readonly object BraratroNetWizardSetExactSumKey = new object();

		/// <summary>
		/// 		Задан параметр ввода количества после которого подается позиция на КДСе
		/// </summary>
		static readonly object EarlyProcessingAmountSetValueKey = new object();

		/// <summary>
		/// 		Нажата кнопка увеличения параметра ввода количества после которого подается позиция на КДСе
		/// </summary>
		static readonly object EarlyProcessingAmountPlusOneKey = new object();

		/// <summary>
		/// 		Нажата кнопка уменьшения параметра ввода количества после которого подается позиция на КДСе
		/// </summary>
		static readonly object EarlyProcessingAmountMinusOneKey = new object();

		/// <summary>
		/// 		Сохранить статус "в ожидании" для позиции
		/// </summary>
		static readonly object SaveKitchenProductIdleStatusKey = new object();

		/// <summary>
		/// 		Сохранить статус "готовится 1" для позиции
		/// </summary>
		static readonly object SaveKitchenProductProcessing1StatusKey = new object();

		/// <summary>
		/// 		Сохранить статус "готовится 2" для позиции
		/// </summary>
		static readonly object SaveKitchenProductProcessing2StatusKey = new object();

		/// <summary>
		/// 		Сохранить статус "готовится 3" для позиции
		/// </summary>
		static readonly object SaveKitchenProductProcessing3StatusKey = new object();

		/// <summary>
		/// 		Сохранить статус "готовится 4" для позиции
		/// </summary>
		static readonly object SaveKitchenProductProcessing4StatusKey = new object();

		/// <summary>
		/// 		Сохранить статус "Приготовлен" для позиции
		/// </summary>
		static readonly object SaveKitchenProductProcessedStatusKey = new object();

		/// <summary>
		/// 		Сохранить статус "Подан" для позиции
		/// </summary>
		static readonly object SaveKitchenProductServedStatusKey = new object();

		/// <summary>
		/// 		Показать сборочную карту
		/// </summary>
		static readonly object ShowProductAssemblyChartKey = new object();

		/// <summary>
		/// 		Показать вьюху выбора секций (Открытие попапа для выбора секций)
		/// </summary>
		static readonly object ShowKitchenProductsFilterEditPopupKey = new object();

		/// <summary>
		/// 		На странице кухни запрошен переход к пунктам меню (открыт попап с набором пунктов).
		/// </summary>
		static readonly object ShowKitchenProductActionsPopupKey = new object();

		/// <summary>
		///		Клик по позиции на КДСе в флекс режиме (открыт попап с набором действий по обработке позиции)
		/// </summary>
		static readonly object KitchenProductItemClickKey = new object();

		/// <summary>
		/// 		Палец или мышь отпущены над позиции на КДСе в флекс режиме
		/// </summary>
		static readonly object KitchenProductItemMouseUpKey = new object();

		/// <summary>
		///		Клик по количеству на позиции на КДСе в флекс режиме (открыт попап с набором действий по обработке количества позиции)
		/// </summary>
		static readonly object KitchenProductItemAmountClickKey = new object();

		/// <summary>
		///		Палец или мышь отпущены над количеством позиции на КДСе 
		/// </summary>
		static readonly object KitchenProductItemAmountMouseUpKey = new object();

		/// <summary>
		///		Клик по заголовку блюда с заголовками номера курса КДСе
		/// </summary>
		static readonly object KitchenCourseItemClickKey = new object();

		/// <summary>
		/// 		Сброс позиции прокрутки дисплея кухни в самый верх
		/// </summary>
		static readonly object ResetKitchenDisplayScrollPositionKey = new object();

		/// <summary>
		/// 		Прокрутка дисплея вниз дисплея кухни при показе "блюд по блюдам"
		/// </summary>
		static readonly object ScrollDownOnProductsByProductsScreenKey = new object();

		/// <summary>
		/// 		Прокрутка дисплея вверх дисплея кухни при показе "блюд по блюдам"
		/// </summary>
		static readonly object ScrollUpOnProductsByProductsScreenKey = new object();

		/// <summary>
		/// 		Переключение на первый экран дисплея кухни – отображение логических блоков в разрезе заказов.
		/// </summary>
		static readonly object ShowKitchenProductsByOrderScreenKey = new object();

		/// <summary>
		/// 		Переключение на третий экран дисплея кухни – отображение логических блоков для готовых блюд.
		/// </summary>
		static readonly object ShowKitchenProductsByServeScreenKey = new object();

		/// <summary>
		/// 		Переключение на второй экран дисплея кухни – отображение логических списков в разрезе блюд
		/// </summary>
		static readonly object ShowKitchenProductsByProductsScreenKey = new object();

		/// <summary>
		/// 		Нажата кнопка, позволяющая выделить две и более позиции прогресса в логических блоках по заказу со страницы доп.операций.
		/// </summary>
		static readonly object ShowKitchenItemsGroupActionsPopupKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object ShowKitchenDeliveryCommentMessageBoxPopupKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object KitchenItemsGroupHeaderMouseUpKey = new object();

		/// <summary>
		/// 		Переключили статусный фильтр для вывода продуктов на кухне.
		/// </summary>          
		static readonly object SwitchKitchenProductsStatusFilterKey = new object();
		/// <summary>
		/// 		Переключили фильтр для вывода продуктов на кухне по секциям.
		/// </summary>
		static readonly object SwitchKitchenProductsSectionFilterKey = new object();
		/// <summary>
		/// 		Переключили фокус для выбранной секции продуктов на кухне.
		/// </summary>
		static readonly object FocusSelectedSectionKey = new object();
		/// <summary>
		/// 		Переключили фокус для выбранного статуса продуктов на кухне.
		/// </summary>
		static readonly object FocusSelectedRegularStatusKey = new object();
		/// <summary>
		/// 		Переключили фокус для выбранного статуса продуктов на кухне.
		/// </summary>
		static readonly object FocusSelectedRecallStatusKey = new object();
		/// <summary>
		/// 		Нажата кнопка сохранения и применения фильтра.
		/// </summary>
		static readonly object SaveKitchenProductsFilterKey = new object();

		/// <summary>
		/// 		Выбрали в списке на кухне элемент для перехода к сборонй карте (производству).
		/// </summary>
		static readonly object SelectProductAndShowAsemblyChartKey = new object();

		/// <summary>
		/// This key is distinct from OpenOrderClickKey, so the two have separate subscribers.
		/// </summary>
		static readonly object OpenOrderSelectedKey = new object();

		/// <summary>
		/// The suspend and resume keys are separate objects. A handler for one does not run for the
		/// other.
		/// </summary>
		static readonly object SuspendClientCardBoundOrderSearchKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object ResumeClientCardBoundOrderSearchKey = new object();

		/// <summary>
		/// 		На странице ввода кода подключения нажали "Назад".
		/// </summary>
		static readonly object EnterConnectionCodeKey = new object();

		/// <summary>
		/// These customer-edit keys have no summaries. Each keeps its own handler list.
		/// </summary>
		static readonly object CustomerEditCardTypeSelectKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object CustomerEditPriceCategorySelectKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object SaveCustomerAndContinueKey = new object();

		/// <summary>
		///     Закрыть окно комментария, не сохраняя его.
		/// </summary>
		static readonly object ProductCommentEditCancelKey = new object();

		/// <summary>
		///     Закрыть окно комментария, сохраняя его.
		/// </summary>
		static readonly object ProductCommentEditOkKey = new object();

		/// <summary>
		/// This key is separate from ProductCommentEditOkKey and ProductCommentEditCancelKey.
		/// </summary>
		static readonly object ProductCommentEditDeleteKey = new object();

		/// <summary>
		/// The open-price cancel and OK keys are distinct, each with its own handler list.
		/// </summary>
		static readonly object ProductOpenPriceEditCancelKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object ProductOpenPriceEditOkKey = new object();

		/// <summary>
		///     Выбрали дебита.
		/// </summary>
		static readonly object DebtClickKey = new object();

		/// <summary>
		///     Нажали на кнопку обновить.
		/// </summary>
		static readonly object UpdateDebtsClickKey = new object();

		/// <summary>
		/// This key is separate from AddCouponKey below.
		/// </summary>
		static readonly object CouponEditOkKey = new object();

		/// <summary>
		///     На вкладке предоплат быстрой оплаты
		/// нажата кнопка открытия окна выбора купона.
		/// </summary>
		static readonly object AddCouponKey = new object();

		/// <summary>
		/// 		На странице карты пользователь выбрал редактирование поля "реферал".
		/// </summary>
		static readonly object EditCustomerReferrerKey = new object();

		/// <summary>
		/// 		В окне ввода реферала по кнопке "Сохранить" переходим к следующему этапу.
		/// </summary>
		static readonly object EditCustomerReferrerOkKey = new object();

		/// <summary>
		/// 		В окне ввода реферала нажата кнопка удаления текста из ввода о реферале.
		/// </summary>
		static readonly object EditCustomerReferrerDeleteKey = new object();

		/// <summary>
		///		В окне выбора типа сплита оплаты нажали кнопку "Сплитить"
		/// </summary>
		static readonly object MultiCashRegistersPaymentModeSelection_ShouldSplitKey = new object();

		/// <summary>
		///     В окне выбора типа сплита оплаты нажали кнопку "Не сплитить"
		/// </summary>
		static readonly object MultiCashRegistersPaymentModeSelection_DontSplitKey = new object();

		/// <summary>
		///     В окне выбора типа сплита оплаты нажали кнопку "Отмена"
		/// </summary>
		static readonly object MultiCashRegistersPaymentModeSelection_CancelKey = new object();

		/// <summary>
		/// На составной кнопке предтарики выбрана предоплата и нажата кнопка для добавить
		/// </summary>
		static readonly object PreliminaryPaymentClickKey = new object();

		/// <summary>
		/// На странице списка чеков нажата кнопка для внесения предоплаты без заказа
		/// </summary>
		static readonly object ShowEmergencyPreliminaryPaymentKey = new object();

		/// <summary>
		///		На иконках ошибках запуска приложения нажата кнопка "запустить без", "продолжить". 
		///		Отменить загрузку приложения по запросу пользователя без сообщений об ошибках.
		/// </summary>
		static readonly object ApplicationLoadingCancelKey = new object();

		/// <summary>
		///		На иконках ошибках запуска приложения нажата кнопка "выйти".
		///		Аварийное завершение загрузки (веб сервера), пользователю сообщают об ошибках.
		/// </summary>
		static readonly object ApplicationLoadingAbortKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object CashServerStartedKey = new object();

		/// <summary>
		///		Нажали на кнопку "Добавить устройство" для открытия окна поиска устройств в режиме интеллектуального выбора
		/// </summary>
		static readonly object ReaderDeviceAddAutomaticallyKey = new object();

		/// <summary>
		///		Нажали на кнопку "Добавить вручную" для открытия окна выбора устройства
		/// </summary>
		static readonly object ReaderDeviceAddManuallyKey = new object();

		/// <summary>
		///		Нажали на устройство для открытия окна его редактирования
		/// </summary>
		static readonly object ReaderDeviceEditKey = new object();

		/// <summary>
		///		Нажали на кнопку "Сохранить" в окне поиска устройств в режиме интеллектуального выбора
		/// </summary>
		static readonly object ReaderDeviceSaveClickKey = new object();

		/// <summary>
		///		Нажали на кнопку "Удалить" в окне поиска устройств в режиме интеллектуального выбора
		/// </summary>
		static readonly object ReaderDeviceRemoveClickKey = new object();

		/// <summary>
		///		Нажали на кнопку сохранения на странице завершения настройки устройства
		/// </summary>
		static readonly object ReaderDeviceSaveKey = new object();

		/// <summary>
		///		Нажали на кнопку удаления на странице завершения настройки устройства
		/// </summary>
		static readonly object ReaderDeviceRemoveKey = new object();

		/// <summary>
		///		На странице выбора устройства выбрали "как работаем"
		/// </summary>
		static readonly object ReaderDeviceSelectPosTypeKey = new object();

		/// <summary>
		///		На странице выбора устройства выбрали тип клавиатуры
		/// </summary>
		static readonly object ReaderDeviceSelectKeyboardTypeKey = new object();

		/// <summary>
		///		На странице выбора устройства выбрали как устройство связано с приложением
		/// </summary>
		static readonly object ReaderDeviceSelectPosApplicationDeviceKey = new object();

		/// <summary>
		///		На странице выбора устройства выбрали как устройство связано с приложением
		/// </summary>
		static readonly object ReaderDeviceSelectKeyboardApplicationDeviceKey = new object();

		/// <summary>
		///		На странице выбора устройства выбрали способ написания символов (клавиатура)
		/// </summary>
		static readonly object ReaderDeviceSelectKeyboardCaseConversionKey = new object();

		/// <summary>
		///		Старт процесса сбора данных о маркетинговых кампаниях поиска скидок
		/// </summary>
		static readonly object CollectBraratroNetDiscountMarketingCampaignsKey = new object();

		/// <summary>
		///     Нажали на кнопку обновить.
		/// </summary>
		static readonly object RefreshCashDrawersListKey = new object();

		/// <summary>
		/// На странице денежных ящиков нажата кнопка привязки ящика к пользователю
		/// </summary>
		static readonly object CashDrawerToUserBindKey = new object();

		/// <summary>
		/// На странице денежных ящиков нажата кнопка отвязки ящика от пользователя
		/// </summary>
		static readonly object CashDrawerToUserUnBindKey = new object();

		/// <summary>
		/// На странице денежных ящиков нажата кнопка перерасчёта ящика
		/// </summary>
		static readonly object RecalculateCashDrawerKey = new object();

		/// <summary>
		/// На странице денежных ящиков нажата кнопка внесения/выплаты денег из ящика
		/// </summary>
		static readonly object PayOutCashDrawerKey = new object();

		/// <summary>
		///		На странице остатков товаров нажата кнопка "Списать всё"
		/// </summary>
		static readonly object WriteoffAllProductStocksKey = new object();

		/// <summary>
		///		На странице остатков товаров нажали на остаток товара, отобразился pop-up с действиями для него
		/// </summary>
		static readonly object ShowProductStockActionsPopupKey = new object();

		/// <summary>
		///		На странице остатков товаров нажали на действие в pop-up с действиями для остатка товара
		/// </summary>
		static readonly object ExecuteProductStockActionKey = new object();

		/// <summary>
		///		На странице остатков товаров нажали на кнопку запроса веса
		/// </summary>
		static readonly object ProductStockActionUpdateWeightKey = new object();

		/// <summary>
		///     На странице информации о товаре нажали печать ценника товара.
		/// </summary>
		static readonly object PrintPriceTicketClickKey = new object();

		/// <summary>
		///		Нажата кнопка отмены в представлении поиска
		/// </summary>
		static readonly object StringSearchCancelKey = new object();

		/// <summary>
		///		Нажата кнопка "Ок" в представлении ввода numpad-а
		/// </summary>
		static readonly object ExtendedNumericViewOkKey = new object();

		/// <summary>
		///		Нажата кнопка "Ок" в представлении ввода строки с клавиатуры
		/// </summary>
		static readonly object KeyboardWindowViewOkKey = new object();

		/// <summary>
		///		На странице подключения ЕГАИС запрошено сохранение действия в "Опечатке ящиков" (параметр события - выбранный тип действия с ящиком)
		/// </summary>
		static readonly object EgaisMarkUnsealOperationsSaveKey = new object();

		/// <summary>
		///		На странице подключения ЕГАИС выбрано действие для новой алкогольной марки (параметр события PosMarkAction)
		/// </summary>
		static readonly object EgaisSelectedActionChangedKey = new object();

		/// <summary>
		///		На странице подключения ЕГАИС выбрана организация (параметр события Organization)
		/// </summary>
		static readonly object EgaisSelectedOrganizationChangedKey = new object();

		/// <summary>
		///		На странице подключения ЕГАИС выбрана причина для QR списания (параметр события PosWriteoffType)
		/// </summary>
		static readonly object EgaisSelectedWriteoffTypeChangedKey = new object();

		/// <summary>
		///		На странице списка КПИ был нажат элемент для обновления списка
		/// </summary>
		static readonly object EgaisInvoicesListRefreshKey = new object();

		/// <summary>
		///		На странице списка КПИ была нажат элемент для очистки строки поиска
		/// </summary>
		static readonly object EgaisInvoicesListClearSearchStringKey = new object();

		/// <summary>
		///		На странице списка КПИ был нажат элемент для перехода к редактированию этой КПИ
		/// </summary>
		static readonly object EgaisIncomingInvoiceEditKey = new object();

		/// <summary>
		///		На странице редактирования КПИ была нажат элемент для очистки строки поиска
		/// </summary>
		static readonly object EgaisInvoiceEditClearSearchStringKey = new object();

		/// <summary>
		///		На странице редактирования КПИ была нажат элемент для перехода к окну с проблемами и примечаниями
		/// </summary>
		static readonly object EgaisIncomingInvoiceProblemKey = new object();

		/// <summary>
		///		На странице редактирования КПИ была нажат элемент для подтверждения накладной
		/// </summary>
		static readonly object EgaisIncomingInvoiceConfirmKey = new object();

		/// <summary>
		///		На странице позиций КПИ был нажат элемент для перехода к редактированию позиции
		/// </summary>
		static readonly object EgaisIncomingInvoiceItemEditKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object EgaisIncomingInvoiceItemMarkConfirmClearKey = new object();

		/// <summary>
		///		На странице позиций КПИ была нажат элемент для перехода к окну фактически принятого
		/// </summary>
		static readonly object EgaisIncomingInvoiceItemActualAmountEditKey = new object();

		/// <summary>
		///		На странице позиций КПИ было сохранены фактические изменения изменения позиции
		/// </summary>
		static readonly object EgaisIncomingInvoiceItemSaveKey = new object();

		/// <summary>
		///		На странице позиций КПИ была нажат элемент для отмены изменения фактической информации о позиции
		/// </summary>
		static readonly object EgaisIncomingInvoiceItemCancelChangesKey = new object();

		/// <summary>
		///		На странице позиций КПИ был нажат элемент для перехода к дополнительным операциям
		/// </summary>
		static readonly object EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey = new object();

		/// <summary>
		///		На странице позиций КПИ был нажат элемент для запроса блокировки интерфейса
		/// </summary>
		static readonly object EgaisIncomingInvoiceItemLockUIKey = new object();

		/// <summary>
		///		На странице корректировочного чека запрошено изменение типа чека
		/// </summary>
		static readonly object CorrectionChequeChangeModeKey = new object();

		/// <summary>
		///     На странице корректировочного чека выбран тип расчета
		/// </summary>
		static readonly object CorrectionChequeSelectTaxSystemTypeKey = new object();

		/// <summary>
		///     На странице корректировочного чека выбран тип фискального действия
		/// </summary>
		static readonly object CorrectionChequeSelectTypeKey = new object();

		/// <summary>
		///     На странице корректировочного чека выбрана фискальная операция
		/// </summary>
		static readonly object CorrectionChequeSelectOperationKey = new object();

		/// <summary>
		///     На странице корректировочного чека выбрана налоговая ставка
		/// </summary>
		static readonly object CorrectionChequeSelectTaxRateKey = new object();

		/// <summary>
		///     На странице корректировочного чека выбран тип оплаты
		/// </summary>
		static readonly object CorrectionChequeSelectPaymentTypeKey = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено изменение даты документа
		/// </summary>
		static readonly object CorrectionChequeSelectDocumentDateKey = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено на печать из кнопки печать
		/// </summary>
		static readonly object CorrectionChequePrintKey = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование расчетной суммы
		/// </summary>
		static readonly object CorrectionChequeEditCalculationSumKey = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование суммы наличных
		/// </summary>
		static readonly object CorrectionChequeEditCashSumKey = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование электронной суммы
		/// </summary>
		static readonly object CorrectionChequeEditElectronicSumKey = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование суммы предоплаты
		/// </summary>
		static readonly object CorrectionChequeEditPrepaySumKey = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование суммы постоплаты
		/// </summary>
		static readonly object CorrectionChequeEditPostpaySumKey = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование суммы встречного предоставления
		/// </summary>
		static readonly object CorrectionChequeEditConsiderationSumKey = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование ставки
		/// </summary>
		static readonly object CorrectionChequeEditTaxRateVat10Key = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование ставки
		/// </summary>
		static readonly object CorrectionChequeEditTaxRateVat18Key = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование ставки
		/// </summary>
		static readonly object CorrectionChequeEditTaxRateVat20Key = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование ставки
		/// </summary>
		static readonly object CorrectionChequeEditTaxRateVat10To110Key = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование ставки
		/// </summary>
		static readonly object CorrectionChequeEditTaxRateVat18To118Key = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование ставки
		/// </summary>
		static readonly object CorrectionChequeEditTaxRateVat20To120Key = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование ставки
		/// </summary>
		static readonly object CorrectionChequeEditTaxRateNoVatKey = new object();

		/// <summary>
		///     На странице корректировочного чека запрошено редактирование ставки
		/// </summary>
		static readonly object CorrectionChequeEditTaxRateVat0Key = new object();

		/// <summary>
		/// 		На странице возврата продукции запрошен выбор типа платежа
		/// </summary>
		static readonly object SelectPaymentTypeKey = new object();

		/// <summary>
		/// 		На странице возврата продукции запрошена печать чека
		/// </summary>
		static readonly object PrintReturnChequeKey = new object();

		/// <summary>
		///		На странице возврата продуктов меняется родитель позиции
		/// </summary>
		static readonly object ReturnProductsChangeItemParentKey = new object();

		/// <summary>
		///		На странице возврата продуктов был осуществлен переход на страницу дополнительных операций
		/// </summary>
		static readonly object ReturnProductsAdditionalOperationsKey = new object();

		/// <summary>
		///		На странице возврата продуктов запрошено изменение "секции ресторана"
		/// </summary>
		static readonly object ReturnProductsChooseRestaurantSectionKey = new object();

		/// <summary>
		///		На странице возврата продуктов запрошено изменение "типа заказ"
		/// </summary>
		static readonly object ReturnProductsChooseOrderTypeKey = new object();

		/// <summary>
		///		На странице возврата продуктов запрошено изменение "типа налогообложения"
		/// </summary>
		static readonly object ReturnProductsChooseTaxationSystemKey = new object();

		/// <summary>
		///		На странице возврата продуктов запрошено изменение "типа удаления позиции"
		/// </summary>
		static readonly object ReturnProductsChooseRemovalTypeKey = new object();

		/// <summary>
		///		На странице возврата продуктов было запрошено выполнение плагинового действия
		/// </summary>
		static readonly object PerformPluginActionForPastOrderKey = new object();

		/// <summary>
		///		Редактировать организацию на странице возврата продукции
		/// </summary>
		static readonly object OrganizationDetailsEditForReturnProductsClickKey = new object();

		/// <summary>
		///		На странице возврата продуктов была нажата кнопка мультиселекта позиций заказа
		/// </summary>
		static readonly object ReturnProductItemMultipleSelectionAreaClickKey = new object();

		/// <summary>
		///		Нажали кнопку "изменить" на странице оборудования
		/// </summary>
		static readonly object HardwareEditKey = new object();

		/// <summary>
		///		Нажали кнопку "пуск/стоп" на странице оборудования
		/// </summary>
		static readonly object HardwareStartStopKey = new object();

		/// <summary>
		///		Нажали кнопку "тест" на странице оборудования
		/// </summary>
		static readonly object HardwareTestKey = new object();

		/// <summary>
		///		Нажали кнопку сохранения на странице редактирования оборудования
		/// </summary>
		static readonly object HardwareEditSaveKey = new object();

		/// <summary>
		///		Нажали кнопку добавления на странице добавления оборудования
		/// </summary>
		static readonly object HardwareDeviceAddKey = new object();

		/// <summary>
		///		Сохранить весы
		/// </summary>
		static readonly object ScalesEditSaveClickKey = new object();

		/// <summary>
		///		Сохранить существующие внешние весы
		/// </summary>
		static readonly object ExternalScalesEditSaveClickKey = new object();

		/// <summary>
		///		Сохранить принтер
		/// </summary>
		static readonly object PrinterEditSaveClickKey = new object();

		/// <summary>
		///		Сохранить кассу
		/// </summary>
		static readonly object CashRegisterEditSaveClickKey = new object();

		/// <summary>
		///		На странице редактирования оборудования нажали кнопку со сменой модели.
		/// </summary>
		static readonly object HardwareChangeModelKey = new object();

		/// <summary>
		///		Нажали кнопку, позволяющую поменять модель у оборудования
		/// </summary>
		static readonly object HardwareChangeModelClickKey = new object();

		/// <summary>
		///		Нажали на кнопку удаления оборудования.
		/// </summary>
		static readonly object HardwareDeviceRemoveKey = new object();

		/// <summary>
		///		Нажали на кнопку удаления оборудования.
		/// </summary>
		static readonly object HardwareDeviceRemoveClickKey = new object();

		/// <summary>
		///		На странице с весами запрошено изменить битрейт
		/// </summary>
		static readonly object ScalesEditBaudKey = new object();

		/// <summary>
		///		На странице с весами запрошено изменить ширину описания
		/// </summary>
		static readonly object ScalesEditDescriptionWidthKey = new object();

		/// <summary>
		///		На странице с весами запрошено изменить тип драйвера
		/// </summary>
		static readonly object ScalesEditDriverTypeKey = new object();

		/// <summary>
		///		На странице с весами запрошено изменить значение "Локальный UPD"
		/// </summary>
		static readonly object ScalesEditLocalUpdKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object ScalesEditPortNumberKey = new object();

		/// <summary>
		///		На странице с весами запрошено изменить таймаут порта
		/// </summary>
		static readonly object ScalesEditPortTimeoutKey = new object();

		/// <summary>
		///		На странице с весами запрошено изменить формат цены
		/// </summary>
		static readonly object ScalesEditPriceFormatKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object ScalesEditPortTypeKey = new object();

		/// <summary>
		///		На странице с весами запрошено изменить удаленный TCP порт
		/// </summary>
		static readonly object ScalesEditRemoteTcpKey = new object();

		/// <summary>
		///		На странице с весами запрошено изменить значение "Удаленный UPD"
		/// </summary>
		static readonly object ScalesEditRemoteUpdKey = new object();

		/// <summary>
		///		На странице с весами запрошено изменить терминал
		/// </summary>
		static readonly object ScalesEditTerminalKey = new object();

		/// <summary>
		///		На странице с весами запрошено изменить время стабилизации
		/// </summary>
		static readonly object ScalesEditTimeStableKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить битрейт
		/// </summary>
		static readonly object PrinterEditBaudKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить точек/дюйм
		/// </summary>
		static readonly object PrinterEditDpiKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить пустые строки
		/// </summary>
		static readonly object PrinterEditEmptyLinesKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить контроль потока вывода
		/// </summary>
		static readonly object PrinterEditFlowControlKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить горизонтальный отступ
		/// </summary>
		static readonly object PrinterEditHorizontalMarginKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить высоту этикетки при перфорированной печати этикеток
		/// </summary>
		static readonly object PrinterEditLabelHeightKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить ширину этикетки при перфорированной печати этикеток
		/// </summary>
		static readonly object PrinterEditLabelWidthKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить количество строк
		/// </summary>
		static readonly object PrinterEditLinesCountKey = new object();

		/// <summary>
		/// The printer port keys are distinct from the scales and cash-register port keys, even
		/// though the names match in part.
		/// </summary>
		static readonly object PrinterEditPortNumberKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object PrinterEditPortTypeKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить имя принтера
		/// </summary>
		static readonly object PrinterEditPrinterNameKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить семейство шрифта
		/// </summary>
		static readonly object PrinterEditFontFamilyKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить размер шрифта
		/// </summary>
		static readonly object PrinterEditFontSizeKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить команду для текста
		/// </summary>
		static readonly object PrinterEditTextCommandKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить команду для штрихкода
		/// </summary>
		static readonly object PrinterEditBarcodeCommandKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить команду для qr-кода
		/// </summary>
		static readonly object PrinterEditQrCodeCommandKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить команду для логотипа ресторана
		/// </summary>
		static readonly object PrinterEditLogoCommandKey = new object();

		/// <summary>
		///		На странице принтера запрошено жирное выделение
		/// </summary>
		static readonly object PrinterEditFontBoldKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object PrinterEditProductIdKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object PrinterEditPulsePortKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить вертикальный отступ
		/// </summary>
		static readonly object PrinterEditVerticalMarginKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить интервал для службы очереди
		/// </summary>
		static readonly object PrinterEditSpoolerPingIntervalKey = new object();

		/// <summary>
		///		На странице принтера запрошено изменить время годности для службы очереди (время хранения печати в очереди)
		/// </summary>
		static readonly object PrinterEditSpoolerTaskExpiryDurationKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить скорость работы порта
		/// </summary>
		static readonly object CashRegisterEditBaudRateKey = new object();

		/// <summary>
		/// This key is distinct from the cash-drawer COM and CR port keys below.
		/// </summary>
		static readonly object CashRegisterEditCashDrawerKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить порт
		/// </summary>
		static readonly object CashRegisterEditCashDrawerComPortKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить cr порт
		/// </summary>
		static readonly object CashRegisterEditCashDrawerCrPortKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object CashRegisterEditCashDrawerOptionsKey = new object();

		/// <summary>
		///		На странице кассы запрошено в выпадающем списке изменить id кассы
		/// </summary>
		static readonly object CashRegisterEditCashNumberKey = new object();

		/// <summary>
		/// This key is separate from CashRegisterEditChequeTextCharsKey.
		/// </summary>
		static readonly object CashRegisterEditChequeTextAttributesKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить символы чека
		/// </summary>
		static readonly object CashRegisterEditChequeTextCharsKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить адрес для расчета курьера
		/// </summary>
		static readonly object CashRegisterEditCourierSettlementAddressKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить место для расчета курьера
		/// </summary>
		static readonly object CashRegisterEditCourierSettlementPlaceKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить символы на дисплее покупателя
		/// </summary>
		static readonly object CashRegisterEditCustomerDisplayCharsKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить строки на дисплее покупателя
		/// </summary>
		static readonly object CashRegisterEditCustomerDisplayRowsKey = new object();

		/// <summary>
		///		На странице кассы в выпадающем списке запрошено изменить закрытия смены
		/// </summary>
		static readonly object CashRegisterEditCloseEncashmentSetupKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить порт хоста
		/// </summary>
		static readonly object CashRegisterEditHostPortKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить модель кассы в выпадающем списке
		/// </summary>
		static readonly object CashRegisterEditModelKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить версию ОФД
		/// </summary>
		static readonly object CashRegisterEditOfdVersionKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить ОПОС имя драйвера
		/// </summary>
		static readonly object CashRegisterEditOposNameKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить пароль
		/// </summary>
		static readonly object CashRegisterEditPasswordKey = new object();

		/// <summary>
		///		На странице кассы запрошено в выпадающем списке изменить тип платежа и приходов\расходов наличных
		/// </summary>
		static readonly object CashRegisterEditPaymentTypeKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить номер порта
		/// </summary>
		static readonly object CashRegisterEditPortNumberKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить тип порта в выпадающем списке
		/// </summary>
		static readonly object CashRegisterEditPortTypeKey = new object();

		/// <summary>
		///		На странице кассы запрошено изменить предварительный rg id регистратора в выпадающем списке
		/// </summary>
		static readonly object CashRegisterEditPrepayRegisterIdKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object CashRegisterEditPrinterKey = new object();

		/// <summary>
		///		На странице кассы запрошено в выпадающем списке изменить параметры данной кассы
		/// </summary>
		static readonly object CashRegisterEditRestaurantPrintOptionKey = new object();

		/// <summary>
		/// This key has no summary; its subscribers are stored under it alone.
		/// </summary>
		static readonly object CashRegisterEditTaxationSystemKey = new object();

		/// <summary>
		///		На странице кассы запрошено в выпадающем списке изменить категория налога
		/// </summary>
		static readonly object CashRegisterEditTaxCategoryKey = new object();

		/// <summary>
		///		На странице кассы запрошено в выпадающем списке изменить схема загрузки
		/// </summary>
		static readonly object CashRegisterEditUploadSchemeKey = new object();

		/// <summary>
		///		Нажали на кнопку "добавить" для добавления денежного ящика для кассы
		/// </summary>
		static readonly object CashRegisterAddCashDrawerKey = new object();

		/// <summary>
		///		Нажали на кнопку "переместить вниз" для перемещения денежного ящика для кассы
		/// </summary>
		static readonly object CashRegisterMoveDownCashDrawerKey = new object();

		/// <summary>
		///		Нажали на кнопку "переместить вверх" для перемещения денежного ящика для кассы
		/// </summary>
		static readonly object CashRegisterMoveUpCashDrawerKey = new object();

		/// <summary>
		///		Нажали на кнопку "удалить" для удаления денежного ящика для кассы
		/// </summary>
		static readonly object CashRegisterRemoveCashDrawerKey = new object();

		/// <summary>
		///		Нажали на кнопку для изменения в выпадающем списке перечисляемой настройки в попапе расширенных настроек
		/// </summary>
		static readonly object HardwareEditEnumCustomSettingKey = new object();

		/// <summary>
		///		Нажали на кнопку для редактирования числовой настройки
		/// </summary>
		static readonly object HardwareEditNumberCustomSettingKey = new object();

		/// <summary>
		///		На странице с данными по контрагентам запрошено открытие создания поиска
		/// </summary>
		static readonly object StartExternalCompanySearchKey = new object();

		/// <summary>
		///		На странице с данными по контрагентам запрошено создание / обновление поиска
		/// </summary>
		static readonly object OpenOrUpdateExternalCompanySearchKey = new object();

		/// <summary>
		///		На странице приложения запрошена нажатия кнопки для вставки числа по умолчанию
		/// </summary>
		static readonly object ExtendedNumericDefaultValueClickedKey = new object();

		/// <summary>
		///		На странице создания документа выбран тип документа
		/// </summary>
		static readonly object PublicAdministrationDocumentTypeSelectedKey = new object();
	}
}
