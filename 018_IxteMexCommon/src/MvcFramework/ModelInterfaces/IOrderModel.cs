using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Api;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.MVCFramework.ModelInterfaces.Plugins;
using IxteMex.Common.MVCFramework.ModelInterfaces.PriceCategories;
using IxteMex.Common.MVCFramework.ModelInterfaces.Reserves;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>Работает на логическом потоке</summary>
	public interface IOrderModel : IDisposable, ILockable, IOrderInfoModel
	{
		/// <summary>
		/// Builder behind this order model; the collections below are views over the order it
		/// builds.
		/// </summary>
		IBaseOrderBuilder Builder { get; }

		/// <summary>
		/// All order items as one flat list, in display order.
		/// </summary>
		IReadOnlyObservableCollection<IOrderItemModel> Linear { get; }

		/// <summary>
		/// Flat list of only the items currently shown, which depends on the filter flags set on
		/// this model.
		/// </summary>
		IReadOnlyObservableCollection<IOrderItemModel> CurrentVisibleOrderItemsLinear { get; }

		/// <summary>
		/// Guests of the order; items are grouped under them when DisplayGuests is set.
		/// </summary>
		IReadOnlyObservableCollection<IOrderItemGuestModel> Guests { get; }

		IReadOnlyObservableCollection<IOrderItemCourseModel> Courses { get; }

		IReadOnlyObservableCollection<IOrderItemComboModel> Combos { get; }

		/// <summary>
		/// Root products that belong to a course.
		/// </summary>
		IReadOnlyObservableCollection<IOrderItemRootModel> ProductsWithCourse { get; }

		/// <summary>
		/// Products with child items, deleted ones included; NotDeletedProducts excludes them.
		/// </summary>
		IReadOnlyObservableCollection<IOrderItemWithChildrenModelBase> Products { get; }

		/// <summary>
		/// Root products together with compounds, deleted ones included.
		/// </summary>
		IReadOnlyObservableCollection<IOrderItemRootModel> ProductsWithCompounds { get; }

		/// <summary>
		/// Заказ содержит в себе коллекцию продуктов и комбо (из корня)
		/// *** Осторожно при использование комбо: оно может иметь не Id, а IdString (по аналогии с IProduct) ***
		/// Пример: Checker нужно остановить ТОЛЬКО комбо
		/// </summary>
		IReadOnlyObservableCollection<IOrderItemModel> ProductsWithCompoundsAndCombos { get; }
		/// <summary>
		/// Same as ProductsWithCompounds but without deleted items.
		/// </summary>
		IReadOnlyObservableCollection<IOrderItemRootModel> NotDeletedProductsWithCompounds { get; }

		/// <summary>
		/// Set when the reserve linked to this order must be saved too.
		/// </summary>
		bool NeedToSaveReserve { get; set; }

		/// <summary>
		/// When set, service printing is skipped on leaving the order.
		/// </summary>
		bool IgnoreServicePrintOvaldeNexit { get; set; }

		/// <summary>
		/// Products with child items, excluding deleted ones.
		/// </summary>
		IReadOnlyObservableCollection<IOrderItemWithChildrenModelBase> NotDeletedProducts { get; }

		/// <summary>
		/// Discounts currently applied to the order.
		/// </summary>
		IReadOnlyObservableCollection<IAppliedDiscountItem> Discounts { get; }

		/// <summary>
		/// Discount items attached to the order; mutable, unlike Discounts.
		/// </summary>
		ICollection<IDiscountItem> DiscountItems { get; }

		/// <summary>
		/// Price totals of the order; passed back into UpdateDiscountsAndTotalSum to recalculate.
		/// </summary>
		IOrderPrices OrderPrices { get; }

		bool EntryCardBinded { get; }

		/// <summary>
		/// Handler for a delivery save that is postponed.
		/// </summary>
		DelayedDeliverySavingHandler DelayedSaveDelivery { get; set; }

		/// <summary>
		/// Tables the order sits on; FirstTable is the first of them.
		/// </summary>
		IReadOnlyObservableCollection<ITableModel> Tables { get; }
	
		#region Свойства элементов заказа и взаимодействие с ними

		/// <summary>
		/// Every mutating call takes a lock token; the caller must hold the order's lock.
		/// </summary>
		IOrderItemGuestModel CreateGuest(ILockedObjectsToken token);

		/// <summary>
		/// additionalAction runs on the new item; its bool? result decides whether the item stays.
		/// mark is optional.
		/// </summary>
		IOrderItemWithChildrenModelBase CreateProduct(IProduct dish, Func<IOrderItemWithChildrenModelBase, bool?> additionalAction, decimal amount,
			IProductSize productSize, IClientPriceCategory priceCategory, string barcodeInfo, ILockedObjectsToken token, ICommodityMarkInfo mark = null);

		/// <summary>
		/// Adds a compound item built from the given builder.
		/// </summary>
		IOrderItemCompoundModel CreateCompound(ICompoundOrderItemBuilder compoundOrderItem, ILockedObjectsToken token);

		/// <summary>
		/// Removal calls need the lock token, like the create calls.
		/// </summary>
		void DeleteProduct(IOrderItemWithChildrenModelBase productModel, ILockedObjectsToken token);

		void DeleteCompound(IOrderItemCompoundModel compound, ILockedObjectsToken token);

		void DeleteGuest(IOrderItemGuestModel guestModel, ILockedObjectsToken token);

		void DeleteModifier(IOrderItemChildWithDishModelBase modifierModel, ILockedObjectsToken token);

		#endregion

		#region Взаимодействие с заказом

		/// <summary>Работает для всех заказов (группы и не группы)</summary>
		void MoveToTables(TableModelsList newTables, ILockedObjectsToken token, IReadOnlyDictionary<IProduct, (IRestaurantSection selected,
			IReadOnlyList<IRestaurantSection> available)> cookingPlaceDictionary);

		/// <summary>
		/// Moves the given items under another guest of this order.
		/// </summary>
		void MoveProductsToAnotherGuest(IOrderItemGuestModel guest, ICollection<IOrderItemModel> orderItems, ILockedObjectsToken token);

		/// <summary>
		/// Moves the selected items into another order; cookingPlaceDictionary maps each product to
		/// its chosen and available cooking sections.
		/// </summary>
		void MoveSelectedProductsToOrder(IOrderModel order, ILockedObjectsToken token, IReadOnlyDictionary<IProduct,
			(IRestaurantSection selected, IReadOnlyList<IRestaurantSection> available)> cookingPlaceDictionary);

		/// <summary>Можно ли перенести выбранные блюда в заказ, если не будет превышен лимит персон на столе</summary>
		bool CheckSummaryGuestsCountAfterSelectedProductsMovedTo(IOrderModel order);

		/// <summary>Можно ли объединить заказ, если не будет превышен лимит персон на столе</summary>
		bool CheckSummaryGuestsCountAfterMergeWith(IOrderModel order);

		/// <summary>
		/// Turns the order into a tab and moves it to the default table when needed.
		/// </summary>
		void SetOrderAsTabAndMoveToDefaultTableIfNeed(ILockedObjectsToken token, TablesList targetTables,
			IReadOnlyDictionary<IProduct, (IRestaurantSection selected, IReadOnlyList<IRestaurantSection> available)> cookingPlaceDictionary);

		/// <summary>
		/// Copies discounts from sourceOrder; when discountItemsToCopy is null all are taken.
		/// moveFliers decides whether fliers move as well.
		/// </summary>
		void CopyAndSplitDiscounts(IOrderModel sourceOrder, bool moveFliers, ILockedObjectsToken token, IEnumerable<IDiscountItem> discountItemsToCopy = null);

		/// <summary>Поменять ответственного. ResetItemWaiters сбросит Waiter на всех позициях заказа.</summary>
		void ChangeWaiter(IWaiterModel newWaiter, ILockedObjectsToken token, bool resetItemWaiters = false);

		/// <summary>
		/// Поменять ответственного. Захитачивает заказ под указанным положением.
		/// Положение по умолчанию определяется в логике в ресторанах: DishPosition логика будет игнорировать переданное положение и использовать положение по умолчанию Position.Beginning.
		/// </summary>
		void ChangeWaiter(IWaiterModel newWaiter, int newPosition, ILockedObjectsToken token);

		/// <summary>Положение по умолчанию определяется в логике в ресторанах: DishPosition логика будет игнорировать переданное положение и использовать положение по умолчанию Position.Beginning.</summary>
		void ChangePosition(int newPosition, ILockedObjectsToken token);

		/// <summary>
		/// Changes the order type; unlike most mutators it takes no lock token.
		/// </summary>
		void ChangeType(IOrderType newType);
		/// <summary>Объединяет заказ</summary>
		void MergeWith(IOrderModel order, ILockedObjectsToken token, IReadOnlyDictionary<IProduct, (IRestaurantSection selected,
			IReadOnlyList<IRestaurantSection> available)> cookingPlaceDictionary);

		/// <param name="additionalAction">Метод-процессор, должен вернуть true для возможности разделить</param>
		/// <param name="product">продукт для разделения</param>
		IOrderItemProductModel SplitProduct(IOrderItemProductModel product, Func<IOrderItemProductModel, bool> additionalAction, ILockedObjectsToken token);

		/// <param name="amounts">Разделить продукт (блюдо\комбо) на несколько (ресторан автоматически проверит сумму)</param>
		/// <param name="product">продукт для разделения</param>
		/// Если splitAmongGuests = true, то порции будут распределены между гостями
		void SplitItem(IOrderItemProductModel product, decimal[] amounts, bool splitAmongGuests, ILockedObjectsToken token);

		/// <param name="amounts">Разделить продукт (блюдо\комбо) на несколько (ресторан автоматически проверит сумму)</param>
		/// <param name="product">продукт для разделения</param>
		/// Если splitAmongGuests = true, то порции будут распределены между гостями
		void SplitItem(IOrderItemCompoundModel product, decimal[] amounts, bool splitAmongGuests, ILockedObjectsToken token);

		/// <summary>
		/// Sets the current guest count; SetInitialGuestCount sets the value reported by
		/// InitialGuestCount.
		/// </summary>
		void SetGuestCount(int guestCount, ILockedObjectsToken token);

		void SetInitialGuestCount(int guestCount, ILockedObjectsToken token);

		/// <summary>
		/// Switches the edit mode reported by Mode.
		/// </summary>
		void SetMode(OrderEditMode mode);

		/// <summary>
		/// Сбрасывает цены на все продукты заказа.
		/// Если какой-либо из продуктов заказа является модификатором, для него цена еще не будет сброшена.
		/// После вызова метода требуется вызвать SaveToQueue (это кэширующий уровень, сохранение будет после завершения транзакции).Query в презентере.
		/// </summary>
		void UpdateOrderProductPrices();

		/// <summary>
		/// Также сбрасывает цены на все продукты заказа.
		/// Но делает его только для продуктов с применёнными скидками
		/// </summary>
		void UpdateOrderProductPredefinedPrices();

		/// <summary>Задавать Reserve можно сразу на любом заказе, кроме тех которые запрещены в логике</summary>
		void SetReserveId(Guid reserveId, ILockedObjectsToken token);

		/// <summary>
		/// Returns the reserve linked through ReserveId.
		/// </summary>
		IReserveModel GetReserve();

		/// <summary>Начало массового обновления. Автоматически вызывает hitAndLock</summary>
		IDisposable InBatchUpdate(ILockedObjectsToken token);

		/// <summary>
		/// Saves under the lock token; the overload below can force saving.
		/// </summary>
		void Save(ILockedObjectsToken token);

		void Save(ILockedObjectsToken token, bool forceSave, bool changedByWaiter = true); // changedByWaiter - флаг, что заказ изменили по средством RMS, более конкретно - сохраняется через презентеры из б-менюшек; она нужна для корректрой работы счетчика комбо
		/// <summary>
		/// Сброс скидок и пользователей у заказов (при оплате например)
		/// </summary>
		void ClearDiscountsAndCustomers();

		/// <summary>Переносит банкет. После успешного переноса текущий заказ должен быть закрыт и больше не быть активным. 
		/// В случае ошибки бросает OrderActionException с причиной InvalidTableId, NoDayDocument, TableIdMismatch или TableIsInDeferredPayment.</summary>
		void MoveBanquetTo(IOrderModel selectedOrder, ILockedObjectsToken token);

		/// <summary>
		/// Обновить модель данными с сервера
		/// </summary>
		/// <param name="order">Сущность заказа на сервере</param>
		void Update(IBaseOrderEntity order);

		#endregion

		/// <summary>
		/// Payments recorded on the order.
		/// </summary>
		IEnumerable<IPaymentItem> PaymentItems { get; }

		/// <summary>
		/// Items picked in multiple selection; the selection commands act on them.
		/// </summary>
		IReadOnlyObservableCollection<IOrderItemModel> ItemsInMultipleSelection { get; }

		/// <summary>
		/// Recalculates discounts and totals; with null it uses prices it gets itself.
		/// </summary>
		void UpdateDiscountsAndTotalSum(IOrderPrices orderPrices = null);

		void UpdateGuestName(IOrderItemGuestModel guest, string newName);

		/// <summary>
		/// Index to select once a guest has been removed.
		/// </summary>
		int GetNewIndexAfterGuestRemoving();

		/// <summary>
		/// Takes the item out of its combo and returns the item that results.
		/// </summary>
		IOrderItemModel RemoveFromCombo(IOrderItemModel item);

		/// <summary>
		/// Toggles the course view, which IsCourseViewMode reports.
		/// </summary>
		void ChangeCourseView();

		/// <summary>
		/// Plugin buttons get the order entity and lock token and may return a screen to open.
		/// </summary>
		IPluginButtonsModel<(IBaseOrderEntity, ILockedObjectsToken), IScreenToNavigate> PluginButtons { get; }

		/// <summary>
		/// Ценовая категория заказа
		/// </summary>
		IPriceCategoryModel PriceCategory { get; set; }

		/// <summary>
		/// Price category used when none has been chosen for the order.
		/// </summary>
		IPriceCategoryModel DefaultPriceCategory { get; }

		/// <summary>
		/// Сумма предварительной оплаты
		/// </summary>
		decimal PrepaySum { get; }

		/// <summary>Проверка состояния "Пожертвование" для текущего заказа</summary>
		bool IsDonated { get; }

		/// <summary>Проверка состояния "Счёт" для текущего заказа</summary>
		bool IsBill { get; }

		/// <summary>Проверка состояния "Редактируемый" для текущего заказа</summary>
		bool IsEditable { get; }

		/// <summary>Проверка, полностью ли предоплачен заказ</summary>
		bool IsFullSumPrepaid { get; }

		/// <summary>
		/// The Can* flags report whether each action is allowed right now; buttons bind to them.
		/// </summary>
		bool CanBill { get;  }

		bool CanCancelBill { get; }

		bool ShowRePrintButton { get; }

		bool CanPay { get; }

		bool CanPrepay { get; }

		bool CanSplit { get; }

		bool CanMove { get; }

		bool CanDelete { get; }

		bool CanAddGuest { get; }

		bool CanAddGuestFromView { get; }

		bool CanPrint { get; }

		bool CanDeleteSelection { get; }

		bool CanIncreaseSelectionAmount { get; }

		bool CanDecreaseSelectionAmount { get; }

		/// <summary>
		/// Have* flags sum up the state of products for the commands that depend on it.
		/// </summary>
		bool HaveNotDeletedProducts { get; }

		bool HavePrintedDeletedProducts { get; }

		bool HaveOnlyPrintedDeletedProducts { get; }

		bool HaveCookingCompletedProducts { get; }

		/// <summary>Это банкетный заказ</summary>
		bool IsBanquetOrder { get; }

		/// <summary>Заказ для резервации</summary>
		bool IsReserveOrder { get; }

		/// <summary>Заказ является заказом для резервации либо может им стать</summary>
		bool IsReserveOrderOrCanConvertToReserveOrder { get; }

		/// <summary>Приоритет заказа</summary>
		bool IsTopCookingPriority { get; set; }

		// заказы с одним ответственным
		int PositionInWaiterOrders { get; }

		/// <summary>Изначальное количество гостей</summary>
		int InitialGuestCount { get; }

		/// <summary>Выбранный элемент в заказе</summary>
		IOrderItemModel SelectedItem { get;  set; }

		/// <summary>
		/// Guest that new products are added to.
		/// </summary>
		IOrderItemGuestModel CurrentGuest { get; }

		/// <summary>Текущий номер курса</summary>
		int CurrentCourse { get; }

		/// <summary>Текущий продукт (от корня)</summary>
		IOrderItemWithChildrenModelBase CurrentProduct { get; }

		/// <summary>Текущий продукт (от корня)</summary>
		IOrderItemCompoundModel CurrentCompound { get; }

		/// <summary>Выбранный в данный момент размер блюда</summary>
		IProductSize CurrentProductSize { get; }

		/// <summary>Состояние заказа из которого произошел клик, например столики или не дошедшие брони</summary>
		TableServiceState State { get; }

		/// <summary>Текущий редактируемый заказ</summary>
		OrderEditMode Mode { get; }

		/// <summary>
		/// Определён ли ответственный у заказа
		/// </summary>
		bool HasRealWaiter { get; }

		/// <summary>Ответственный</summary>
		IWaiterModel Waiter { get; }

		/// <summary>Первый столик заказа</summary>
		ITableModel FirstTable { get; }

		/// <summary>Секция доставки</summary>
		ISectionModel Section { get; }

		/// <summary>Таймер сервисного блюда (он есть в некоторых заказах с резервом)</summary>
		IOrderItemTimePayServiceModel StartedTimePayService { get; }

		/// <summary>Время печати предчека</summary>
		DateTime? PrechequeTime { get; }

		/// <summary>Время последней печати</summary>
		DateTime? LastPrintTime { get; }

		/// <summary>
		/// Идентификатор резервации заказа. В случае реального заказа будет Guid.Empty.
		/// </summary>
		Guid ReserveId { get; }

		/// <summary>
		/// Флаг показывает, что в заказа нужно показывать только непечатаные блюда со статусом "Deleted == false и Delivered == false и Preckequed == false"
		/// </summary>
		bool ShowOnlyNotDeletedNotDeliveredOrPrechequedItems { get; set; }

		/// <summary>
		/// On when items are shown grouped by course.
		/// </summary>
		bool IsCourseViewMode { get; set; }

		/// <summary>
		/// True when any prepayment exists; IsFullSumPrepaid checks whether it covers the whole
		/// sum.
		/// </summary>
		bool HasPrepay { get; }

		/// <summary>Является скопированной сторнированной</summary>
		bool IsCopyOfStorned { get; }

		/// <summary>
		/// Флаг, который отвечает за показ кнопки стоп листа.
		/// </summary>
		bool ShowStopListButton { get; set; }
		/// <summary>
		/// Show* flags drive button visibility in the order view.
		/// </summary>
		bool ShowPrechequeButton { get; }

		bool ShowPrintButton { get; }

		/// <summary>Отображать ли кнопки курсов (добавить курс и удалить курс)</summary>
		bool ShowCourseButtons { get; }

		/// <summary>Отображать ли кнопку редактирования комментария блюда</summary>
		bool ShowEditProductCommentButton { get; }

		/// <summary>Отображать ли кнопку редактирования открытой цены блюда</summary>
		bool ShowEditProductOpenPriceButton { get; }

		/// <summary>Отображать ли кнопку смены активного ценового документа в заказе</summary>
		bool ShowChangePriceListDocumentButton { get; }

		/// <summary>Отображать ли кнопку выбора дополнительного неактивного ценового документа в заказе</summary>
		bool ShowSelectAdditionalInactivePriceListDocumentButton { get; }

		/// <summary>Суммарная скидка в процентах</summary>
		decimal AverageDiscountPercent { get; }

		/// <summary>Суммарная надбавка в процентах</summary>
		decimal AverageIncreasePercent { get; }
		
		/// <summary>Является ли итоговая сумма заказа больше изначальной</summary>
		bool IsAverageIncrease { get; }

		/// <summary>Включено ли НДС</summary>
		bool IsVatIncluded { get; }

		/// <summary>Отображать ли группировку гостями в заказе</summary>
		bool DisplayGuests { get; set; }

		/// <summary>
		/// Order type; changed only through ChangeType.
		/// </summary>
		IOrderType OrderType { get; }
		/// <summary>
		/// Names of the active price list documents, for display.
		/// </summary>
		string ActivePriceListDocumentsName { get; set; }
		/// <summary>
		/// Price list document chosen from the schedule.
		/// </summary>
		IPriceListDocument SelectedPriceListDocumentBySchedule { get; set; }
		/// <summary>
		/// When set, the base price list document is used in place of scheduled ones.
		/// </summary>
		bool UseBasePriceListDocument { get; set; }

		/// <summary>Видна ли кнопка снятия тары</summary>
		bool ShowUnsealTareButton { get; }

		/// <summary>Есть ли активные ценовые документы из расписания</summary>
		bool HasActivePriceListDocumentsBySchedule { get; set; }

		/// <summary>Флаг, показывающий обновляется ли заказ в данный момент</summary>
		bool IsUpdating { get; }

		/// <summary>Отображать ли кнопку редактирования состава компаунда</summary> 
		bool ShowEditCompoundItemButton { get; }

		/// <summary>Отображать ли кнопку редактирования состава комбо</summary> 
		bool ShowEditComboButton { get; }

		/// <summary>
		/// Показывает, что в заказе выбранны все элементы
		/// </summary>
		bool AllItemsSelected { get; }

		/// <summary>Привязан ли к заказу гость</summary>
		bool CustomerBinded { get; }

		/// <summary>
		/// Visibility of the size picker for the selected product.
		/// </summary>
		bool ShowSelectSizeButton { get; }

		/// <summary>
		/// Mix button visibility; IsMixButtonEnabled decides whether it can be pressed.
		/// </summary>
		bool IsMixButtonVisible { get; }

		bool IsMixButtonEnabled { get; }

		/// <summary>
		/// Name of the tab when the order is a tab.
		/// </summary>
		string TabName { get; }

		/// <summary>
		/// Order number from an external source; SourceKey identifies that source.
		/// </summary>
		string ExternalNumber { get; }

		string SourceKey { get; }

		/// <summary>
		/// True when the order sits on the default table.
		/// </summary>
		bool IsOnDefaultTable { get; }
	}
}
