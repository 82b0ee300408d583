using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using DeliveryAdditionalPaymentData = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using ReserveCancelCause = Brarovo.CashServer.Services.Data.ReserveCancelCause;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Dictionary operation controller that encapsulates actions with orders.
    /// </summary>
    public interface IOrderOperationsController
    {
        /// <summary>
        /// Method for checking if order is a donated.
        /// Shows message in low-rights mode of waiter.
        /// </summary>
        /// <param name="order">Checking order.</param>
        /// <param name="errorMessage">Message to show on order is donated.</param>
        /// <param name="title">Title of Message to show on order is donated.</param>
        bool IsOrderDonated(IBaseOrder order, string errorMessage, string title);

        /// <summary>
        /// Method for checking if order is a prepaid.
        /// Doesn't check in the admin mode of current user.
        /// Shows message in waiter mode.
        /// </summary>
        /// <param name="order">Checking order.</param>
        /// <param name="errorMessage">Message to show on order is prepaid.</param>
        /// <param name="title">Title of Message to show on order is prepaid.</param>
        bool IsOrderPrepaid(IBaseOrder order, string errorMessage, string title);

        /// <summary>
        /// Tries to open (create) order for tables.
        /// </summary>
        /// <param name="selectedTables">Tables for addition order.</param>
        /// <param name="selectedWaiter">Selected waiter for new order.</param>
        /// <param name="selectedPosition">Selected position for seating.</param>
        /// <param name="guestCount">Guest count. Not empty value unless <paramref name="isBanquet"/> is false.</param>
        /// <param name="isBanquet">Is banquet order.</param>
        /// <param name="checkMultipleOrdersOnTable">Indicates that extended checks should be performed.</param>
        /// <param name="profiler">Profiler.</param>
        /// <returns>Lock holder for new order entity.</returns>
        ILockHolder<IBaseOrderEntity> TryAddOrder(
            TableModelsList selectedTables, IWaiterModel selectedWaiter,
            int selectedPosition, int? guestCount, bool isBanquet,
            bool checkMultipleOrdersOnTable, IProfiler profiler);

        /// <summary>
        /// Tries to add creation of new order for the tables and navigates to Reserve screen in case of need.
        /// Checks reserves on selected tables.
        /// Method is asynchronous!
        /// </summary>
        /// <param name="selectedTables">List of selected tables for new order.</param>
        /// <param name="selectedWaiter">Selected waiter for new order.</param>
        /// <param name="selectedPosition">Selected position for seating.</param>
        void TryAddOrderAndCheckReserve(
            TableModelsList selectedTables, IWaiterModel selectedWaiter,
            int selectedPosition);

        /// <summary>
        /// Adds new fast food order, opens <see cref="Brarovo.Data.IOrder"/> and navigates to Edit Order screen.
        /// </summary>
        /// <param name="needTab">True needs tab in new order.</param>
        /// <param name="selectedWaiter">Selected waiter for new order.</param>
        /// <param name="selectedPosition">Selected position for seating.</param>
        void AddFastFoodOrderAndNavigate(
            bool needTab = false, IWaiterModel selectedWaiter = null, int selectedPosition = -1);

        /// <summary>
        /// Gets order type for new regular order, or <see cref="Maybe.Null{T}"/>.
        /// </summary>
        /// <param name="section">Restaurant section.</param>
        /// <returns>Order type for new regular order, or <see cref="Maybe.Null{T}"/>.</returns>
        Maybe<IOrderType> GetOrderTypeForNewRegularOrder(IRestaurantSection section);

        /// <summary>
        /// Заполняет <paramref name="orderBuilder"/> подходящим по критериям <paramref name="requirements"/> общим типом заказа, если он ещё не заполнен.
        /// </summary>
        /// <param name="orderBuilder">Заказ.</param>
        /// <param name="requirements">Требования к общему типу заказов.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <param name="silentMode">Считать ли, что идёт попытка создания заказа в новом терминале.</param>
        /// <returns>Заполнен ли <paramref name="orderBuilder"/> общим типом заказов.</returns>
        bool TryFillCommonOrderTypeIfRequired(IBaseOrderBuilder orderBuilder, OrderTypeFillRequirements requirements, ILockedObjectsToken token, bool silentMode = false);

        /// <summary>
        /// Извлекает подходящий по критериям <paramref name="requirements"/> общий тип заказов.
        /// </summary>
        /// <param name="requirements">Требования к типу заказов.</param>
        /// <param name="silentMode">Считать ли, что идёт попытка создания заказа в новом терминале.</param>
        /// <returns>Подходящий по критериям <paramref name="requirements"/> общий тип заказов.</returns>
        Maybe<IOrderType> GetCommonOrderTypeForRequirements(OrderTypeFillRequirements requirements, bool silentMode = false);

        /// <summary>
        /// Проверяет наличие официанта у заказа, если ещё не вызывался метод обработки заказа <see cref="OrderBill"/>.
        /// </summary>
        /// <param name="orderModel">Модель заказа.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <param name="checkMultipleOrdersOnTable">Проверять ли множественные заказы на столе.</param>
        bool EnsureOrderRealWaiter(IOrderModel orderModel, ILockedObjectsToken token, bool checkMultipleOrdersOnTable);

        /// <summary>
        /// Открывает готовые заказы для подтверждения общей привязанной карты.
        /// </summary>
        /// <param name="orderId">Идентификатор заказа.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        void OpenCardBoundOrder(Guid orderId, ILockedObjectsToken token);

        /// <summary>
        /// Открывает выбранный заказ.
        /// </summary>
        /// <param name="order">Информация о заказе.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <exception cref="LockConflictException">Исключение конфликта блокировок при открытии заказа.</exception>
        void OpenOrder(IOpenedOrderInfoModel order, ILockedObjectsToken token);

        /// <summary>
        /// Открывает выбранный заказ. Перед этим открывает экран управления столами и запускает мастер посадки.
        /// Используется для открытия заказов при выборе их на экране заказов, в интерфейсном контроллере или на экране управления столами.
        /// </summary>
        /// <param name="candidateOrders">Информация о существующих на терминале открытых заказах.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <param name="selectedTables">Выбранные столы.</param>
        void OpenOrder(IReadOnlyCollection<IOpenedOrderInfoModel> candidateOrders, ILockedObjectsToken token, TableModelsList selectedTables = null);
        
        /// <summary>
        /// Проверяет всю необходимую информацию и печатает выбранные для печати позиции.
        /// </summary>
        /// <param name="orderBuilder">Заказ.</param>
        /// <param name="itemsToPrint">Позиции заказа для печати.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <param name="permissionChecker">Делегат проверки привелегий.</param>
        /// <param name="backgroundRunner">Делегат запуска параллельных задач.</param>
        /// <param name="user">Текущий пользователь в админском режиме, если есть</param>
        /// <param name="needToPrintItems">Если <c>true</c>, нужно распечатать блюда.</param>
        /// <returns><c>true</c> - позиции успешно напечатаны, <c>false</c> - не удалось напечатать позиции.</returns>
        bool CheckAndPrint(
            IBaseOrderBuilder orderBuilder, List<IRootOrderItemBuilder> itemsToPrint, ILockedObjectsToken token,
            IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner, IUser user = null, bool needToPrintItems = true);

        /// <summary>
        /// Возвращает кассу для печати возвратного фискального чека перед оплатой. Если не нужно, то возвращает null.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="needUserConfirmReturnCheque">Требуется ли подтверждение пользователя.</param>
        ICashRegister GetCashRegisterForReturnFiscalChequeBeforePayment(IBaseOrder order, bool needUserConfirmReturnCheque = true);

        /// <summary>
        /// Удаляет заказ из модального окна с подтверждением удаления.
        /// </summary>
        /// <param name="orderInfo">Информация о заказе.</param>
        bool DeleteOrder(IOpenedOrderInfoModel orderInfo);

        /// <summary>
        /// Удаляет заказ (модель), если он открыт из модального окна с подтверждением.
        /// </summary>
        /// <param name="order">Заказ (модель).</param>
        /// <param name="showConfirmation">Нужно ли отображать confirmation.</param>
        /// <param name="deliveryCancellation">Параметры отмены доставки.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <param name="receiptCashRegister">Касса фискализации для фискального удаления заказа.</param>
        /// <param name="reserveCancelCause">Причина отмены связанного резерва.</param>
        bool DeleteOrder(
            IBaseOrderEntity order, bool showConfirmation,
            DeliveryCancellationParams deliveryCancellation,
            ILockedObjectsToken token, ICashRegister receiptCashRegister = null, ReserveCancelCause? reserveCancelCause = null);

        /// <summary>
        /// Удаляет несколько заказов (модели), если они открыты и без оплаты из модального окна с подтверждением.
        /// </summary>
        /// <param name="orders">Заказы (модели).</param>
        /// <param name="showConfirmation">Нужно ли показывать подтверждение удаления.</param>
        bool DeleteOrders(IOpenedOrderInfoModel[] orders, bool showConfirmation);

        /// <summary>
        /// Удаление резервной брони из модального окна с подтверждением. Можно удалить только брони, которые не были еще активированы.
        /// </summary>
        /// <param name="reserve">Резервная бронь.</param>
        /// <param name="showConfirmation">Нужно ли показывать подтверждение удаления.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        bool DeleteReserve(IReserveModel reserve, bool showConfirmation, ILockedObjectsToken token);

        /// <summary>
        /// Удаляет резерв после внесения оплаты по заказу.
        /// </summary>
        /// <param name="reserve">Резерв.</param>
        /// <param name="cause">Причина отмены резерва.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        void DeleteReserveAfterOrderPayment(IReserveEntity reserve, ReserveCancelCause cause, ILockedObjectsToken token);

        /// <summary>
        /// Сторнирует (удаляет) закрытый заказ.
        /// </summary>
        /// <param name="order">Чек.</param>
        /// <param name="showConfirmation">Нужно ли показывать подтверждение удаления.</param>
        /// <param name="needNavigateToOrderEdit">Нужно ли переходить на окно редактирования заказа.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <param name="disableRemovingOrderObserving">Делегат отключения мониторинга на удаление заказа</param>
        /// <param name="organizationDetails">Информация о ресторане.</param>
        /// <param name="orderCancelInfo">Информация об удаляемом заказе, его сумме.</param>
        /// <param name="authData">Информация об авторизации. Если null, то определяется автоматически.</param>
        /// <param name="isReturnPayment">Выполняется ли возврат внесенной по заказу оплаты.</param>
        void StornoOrder(
            IClosedOrderInfoModel order, bool showConfirmation, bool needNavigateToOrderEdit,
            ILockedObjectsToken token, Func<IDisposable> disableRemovingOrderObserving = null, OrganizationDetailsInfo organizationDetails = null,
            OrderCancelInfo orderCancelInfo = default, IAuthData authData = null, bool isReturnPayment = false);

        /// <summary>
        /// Рассчитывает заказ.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <param name="discounts">Информация о применённой на кассе скидке.</param>
        /// <param name="orderPrices">Информация о ценах продуктов, если была расчитана ранее.</param>
        /// <param name="orderTaxes">Информация о налогах заказа, если были расчитаны ранее.</param>
        /// <param name="printBill">Требуется ли печатать чек для гостя при закрытии заказа (если в настройках тоже включена такая печать).</param>
        /// <param name="isQuickPay">Внесение единственной кассовой операции оплаты на терминале (быстрая оплата).</param>
        /// <param name="needToPrintItems">Нужно ли распечатать блюда при закрытии заказа (если в настройках тоже включена такая печать).</param>
        bool OrderBill(
            IOrderModel order, ILockedObjectsToken token,
            IReadOnlyCollection<IAppliedDiscountItem> discounts = null,
            IOrderPrices orderPrices = null, IOrderTaxes orderTaxes = null, bool printBill = true, bool isQuickPay = false, bool needToPrintItems = true);

        /// <summary>
        /// Пытается проверить и автоматически зачислить посетителя в заказ.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="customer">Посетитель.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        void TryCheckinCustomerIntoOrder(
            IOrderModel order, ICustomerEntity customer, ILockedObjectsToken token);

        /// <summary>
        /// Проверяет, что банкет начат, и если нет - начинает его.
        /// False - стоит отменить действие, где вызывается этот метод.
        /// </summary>
        /// <param name="order">Модель заказа</param>
        /// <param name="token">Токен блокировок объектов.</param>
        bool EnsureBanquetIsStarted(IOrderModel order, ILockedObjectsToken token);

        /// <summary>
        /// Открыта ли кассовая смена. Если нет, то предлагает перейти к окну её открытия.
        /// </summary>
        bool CheckIfCafeSessionOpenAndNavigateToOpenWizardIfNot();

        /// <summary>
        /// Возвращает true, если кассовая смена открыта и false, если удалось перейти к окну её открытия.
        /// Возвращает null, если не удалось проверить открыта ли смена.
        /// </summary>
        /// <param name="messageHeader">Заголовок предупреждения.</param>
        bool? AskAndNivagateToCafeSessionOpenWizard(
            string messageHeader = null);

        /// <summary>
        /// Проверяет можно ли для пречека или закрытого заказа (чека) произвести сторнирование на текущем рабочем месте.
        /// </summary>
        /// <param name="order">Заказ.</param>
        bool CheckCanStornoOrderOnCurrentTerminal(IBaseOrder order);

        /// <summary>
        /// Проверяет можно ли для прошлого закрытого заказа произвести сторнирование.
        /// </summary>
        /// <param name="order">История закрытого заказа (статистики).</param>
        bool CheckCanStornoPastOrder(PastOrder order);

        /// <summary>
        /// Проверяет можно ли для заказа произвести печать накладной на текущем рабочем месте.
        /// </summary>
        /// <param name="order">Заказ.</param>
        bool CheckCanPrintVatInvoiceOnCurrentTerminal(IBaseOrder order);

        /// <summary>
        /// Выводит сообщение о невозможности закрыть заказ на текущем рабочем месте.
        /// </summary>
        /// <param name="msg">Сообщение.</param>
        void ShowCannotCloseOrderOnCurrentTerminalError(string msg);

        /// <summary>
        /// Печатает заказ при оплате, если это требуется по настройкам.
        /// </summary>
        /// <param name="orderBuilder">Заказ.</param>
        /// <param name="printOption">Опция печати.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <param name="permissionChecker">Делегат проверки привелегий.</param>
        /// <param name="backgroundRunner">Делегат запуска параллельных задач.</param>
        bool PrintOrderOnPayIfNeeded(
            IBaseOrderBuilder orderBuilder, AutoServicePrintTimeOption printOption, ILockedObjectsToken token,
            IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner);

        /// <summary>
        /// Попробовать сменить тип оплаты для конкретного заказа.
        /// </summary>
        /// <param name="model">Модель заказа.</param>
        /// <param name="payments">Список оплат и их сумм.</param>
        /// <param name="cafeSession">Открытая кассовая смена.</param>
        /// <param name="needHideOnCashRegister">Переводить ли смену способа оплаты в состояние "Скрыта с кассы".</param>
        /// <param name="token">Токен блокировок объектов.</param>
        bool TryChangePaymentType(
            IClosedOrderInfoModel model, IReadOnlyList<(IPaymentType paymentType, decimal sum)> payments,
            ICafeSession cafeSession, bool needHideOnCashRegister, ILockedObjectsToken token);

        /// <summary>
        /// Попробовать сменить тип оплаты для конкретного закрытого заказа.
        /// </summary>
        /// <param name="model">Модель заказа.</param>
        /// <param name="newPaymentType">Новый тип оплаты.</param>
        /// <param name="cafeSession">Открытая кассовая смена.</param>
        /// <param name="authData">Информация об авторизации. Если null, то определяется автоматически.</param>
        bool TryChangePaymentTypeInClosedSession(IPastOrderModel model, IPaymentType newPaymentType, ICafeSession cafeSession, IAuthData authData = null);

        /// <summary>
        /// Печатает накладную для заказа закрытой смены, если это возможно.
        /// </summary>
        /// <param name="model">Модель заказа.</param>
        /// <param name="cafeSession">Открытая кассовая смена.</param>
        /// <param name="organizationDetailsInfo">Информация о ресторане.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        void TryPrintVatInvoiceForClosedSessionOrder(IClosedOrderInfoModel model, ICafeSession cafeSession, OrganizationDetailsInfo organizationDetailsInfo, ILockedObjectsToken token);

        /// <summary>
        /// Нужно ли при оплате проводить платеж на главной кассе.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <returns>Нужно ли при оплате проводить платеж на главной кассе.</returns>
        bool? ShouldOrderBePaidOnMainCashRegister(IBaseOrder order);

        /// <summary>
        /// Проверяет, нужно ли распечатывать заказ при выходе из него, и печатает, если нужно.
        /// </summary>
        /// <param name="orderBuilder">Заказ.</param>
        /// <param name="exitToReserve">Выход в резерв.</param>
        /// <param name="lockedObjectsToken">Токен блокировок объектов.</param>
        void ServicePrintOvaldeNexit(IBaseOrderBuilder orderBuilder, bool exitToReserve, ILockedObjectsToken lockedObjectsToken);

        /// <summary>
        /// Остановить продукт с оплатой временем если остановка заказа влечет за собой остановку таймера
        /// </summary>
        /// <param name="order">Модель заказа</param>
        /// <param name="operationTitle">Заголовок операции</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <returns>Удалось ли остановить продукт</returns>
        bool StopTimePayProductIfNeed(IOrderModel order, string operationTitle, ILockedObjectsToken token);

        /// <summary>
        /// Сбрасывает скидки и ценовые категории гостей, если это требуется.
        /// </summary>
        /// <param name="orderBuilder">Заказ.</param>
        /// <param name="isReserve">Резерв ли это.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        void ResetAllCustomersDiscountsAndPriceCategoriesIfRequired(IBaseOrderBuilder orderBuilder, bool isReserve, ILockedObjectsToken token);

        /// <summary>
        /// Проверяет, требуется ли сбросить скидки и ценовые категории гостей.
        /// </summary>
        /// <param name="orderBuilder">Заказ.</param>
        /// <param name="isReserve">Резерв ли это.</param>
        /// <param name="entriesToDeleteCount">Количество записей, которые должны быть удалены.</param>
        bool IsResetAllCustomersDiscountsAndPriceCategoriesRequired(IBaseOrderBuilder orderBuilder, bool isReserve, int entriesToDeleteCount = 0);

        /// <summary>
        /// Попытаться перейти на экран работы с проблемным предоплатным заказом.
        /// Возвращает результат перехода.
        /// </summary>
        /// <param name="problemOrder">Проблемный предоплатный заказ.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <param name="deliveryAdditionalPaymentInfo">Информация об оплате доставки.</param>
        /// <param name="organizationDetailsInfo">Информация о ресторане.</param>
        /// <param name="detailedOrganizationDetailsInfo">Информация о ресторанах.</param>
        bool TryNavigateToProblemPaymentOrder(IBaseOrderEntity problemOrder, ILockedObjectsToken token, DeliveryAdditionalPaymentData deliveryAdditionalPaymentInfo,
            OrganizationDetailsInfo organizationDetailsInfo, IReadOnlyDictionary<Guid, OrganizationDetailsInfo> detailedOrganizationDetailsInfo);

        /// <summary>
        /// Попытаться перейти на экран работы с проблемным заказом, требующим пречек или оплату.
        /// Возвращает результат перехода.
        /// </summary>
        /// <param name="problemOrder">Заказ, требующий пречек/оплату.</param>
        /// <param name="cashRegister">Касса, с которой производится печать пречека/чека об оплате.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        bool TryNavigateToProblemPrepayOrder(IBaseOrderEntity problemOrder, ICashRegister cashRegister, ILockedObjectsToken token);

        /// <summary>
        /// Показывает предупреждение о невозможности закрыть заказ доставки на текущем рабочем месте.
        /// </summary>
        /// <param name="paymentName">Название типа оплаты.</param>
        /// <param name="pointOfSaleName">Имя отделения.</param>
        /// <param name="msg">Сообщение.</param>
        void ShowCannotCloseDeliveryOrderOnCurrentTerminalWarning(string paymentName, string pointOfSaleName, string msg = null);

        /// <summary>
        /// Проверяет место приготовления продукта.
        /// </summary>
        /// <param name="product">Продукт.</param>
        /// <param name="restaurantSection">Зал.</param>
        bool CheckProductCookingPlace(IProduct product, IRestaurantSection restaurantSection);

        /// <summary>
        /// Cобирает информацию об отмене (удалении).
        /// </summary>
        /// <param name="orderItems">Позиции удаляемого заказа.</param>
        /// <param name="comment">Комментарий удаления.</param>
        /// <param name="isFastCancel">Быстрая отмена.</param>
        /// <param name="canCancel">Можно ли удалить (не истекло ли время).</param>
        IDeletionInfo CollectDeletionInfo(
            IReadOnlyCollection<IOrderItemModel> orderItems,
            string comment = null,
            bool isFastCancel = false,
            bool canCancel = true);

        /// <summary>
        /// Вернуть авторизованного пользователя или предложить авторизоваться, если позиции только что были напечатаны.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="isOrderClose">Заказ закрывается или удаляется.</param>
        IAuthData CanUserFastCancelOrder(IBaseOrder order, bool isOrderClose);

        /// <summary>
        /// Спросить подтверждения быстрой отмены заказа.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="isOrderClose">Заказ закрывается или удаляется.</param>
        bool ConfirmFastCancelOrder(IBaseOrder order, bool isOrderClose);

        /// <summary>
        /// Попытаться удалить незавершенный заказ.
        /// </summary>
        /// <param name="order">Удаляемый заказ.</param>
        /// <param name="orderCancelInfo">Информация об удаляемом заказе, его сумме.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        bool TryFastCancelOpenedOrder(
            IOrderModel order, OrderCancelInfo orderCancelInfo, ILockedObjectsToken token);

        /// <summary>
        /// Проверить незавершенный заказ перед удалением.
        /// </summary>
        /// <param name="order">Удаляемый заказ.</param>
        /// <param name="authData">Информация авторизации пользователя.</param>
        /// <returns>Если заказ можно удалять, возвращает подготовленную информацию об удаляемом заказе.</returns>
        OrderCancelInfo BeforeFastCancelOpenedOrder(IOrderModel order, IAuthData authData);

        /// <summary>
        /// Проверить завершенный заказ перед удалением.
        /// </summary>
        /// <param name="order">Удаляемый заказ.</param>
        /// <param name="authData">Информация авторизации пользователя.</param>
        OrderCancelInfo BeforeFastCancelClosedOrder(IBaseOrderEntity order, IAuthData authData);

        /// <summary>
        /// Проверяет кассовую смену перед удалением.
        /// </summary>
        bool PrepareDeleteAndCheckCafeSession(bool isFromDeletePrintedItems);

        /// <summary>
        /// Выбирает доступный тип заказа.
        /// </summary>
        /// <param name="orderType">Исходный тип заказа.</param>
        /// <param name="isDeliveryOrder">Это заказ с доставкой?</param>
        Maybe<IOrderType> SelectOrderType(IOrderType orderType, bool isDeliveryOrder);

        /// <summary>
        /// Сохраняет привязанный резерв, если это нужно.
        /// </summary>
        /// <param name="order">Модель заказа.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        void SaveLinkedReserveIfNeeded(IOrderModel order, ILockedObjectsToken token);

        /// <summary>
        /// Автоматически собирает комбо по настройке "Автозаполнение комбо".
        /// </summary>
        /// <param name="order">Модель заказа.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        void AutoCollectCombos(IOrderModel order, ILockedObjectsToken token);

        /// <summary>
        /// Напечатать кассовый чек для закрытого заказа.
        /// </summary>
        /// <param name="order">Закрытый заказ.</param>
        void PrintCashMemo(IClosedOrderInfoModel order);

        /// <summary>
        /// Выполняет отложенную маркировку товаров, которые требуют отдельное сканирование.
        /// </summary>
        /// <param name="order">Заказ, к которому привязаны маркируемые позиции.</param>
        /// <param name="token">Токен объектов, к которым осуществляется доступ.</param>
        /// <returns>Возвращает результат, что товар промаркирован.</returns>
        bool MarkDelayedCommodities(IOrderModel order, ILockedObjectsToken token);

        /// <summary>
        /// Выполняет маркировку товаров, которые требуют отдельное сканирование.
        /// </summary>
        /// <param name="order">Заказ, к которому привязаны маркируемые позиции.</param>
        /// <param name="token">Токен объектов, к которым осуществляется доступ.</param>
        /// <returns>Возвращает результат, что товар промаркирован.</returns>
        bool TrySetCommodityMark(IOrderModel order, ILockedObjectsToken token);

        /// <summary>
        /// Получить информацию о марке в блюде.
        /// </summary>
        /// <param name="order">Текущий заказ.</param>
        /// <param name="dish">Блюдо.</param>
        /// <param name="parentOrderItem">Родительская позиция, если есть.</param>
        /// <param name="forceMarking">Разрешить маркировку для продуктов, которые отмечены как не относящиеся к маркировке (например, еда).</param>
        /// <param name="intermediateMarkBarcodes">Маркировки, полученные при групповом сканировании (если режим включен).</param>
        /// <param name="isSingleScanMode">В каком режиме сканируется марка (одиночный или групповой). Если true - одиночный. Применяется только для кег в режиме онлайн маркировки ИС МП "Честный Знак".</param>
        /// <param name="minMarksCount">Минимальное количество марок, которое может быть отсканировано (если режим групповой). Применяется только для кег в режиме онлайн маркировки ИС МП "Честный Знак".</param>
        /// <param name="maxMarksCount">Максимальное количество марок, которое может быть отсканировано (если режим групповой). Применяется только для кег в режиме онлайн маркировки ИС МП "Честный Знак".</param>
        /// <returns>Кортеж: (Состояние марки, информация об используемой в заказе марке, список марок).
        /// </returns>
        (CommodityMarkState state, ICommodityMarkInfo commodityMarkInfo, List<string> siblingMarks) GetCommodityMarkForDish(IOrderModel order, IDishOrderEntry dish, IProductOrderItem parentOrderItem,
            bool forceMarking = false, IReadOnlyCollection<string> intermediateMarkBarcodes = null, 
            bool isSingleScanMode = true, int minMarksCount = 0, int maxMarksCount = 0);

        /// <summary>
        /// Получить информацию о марке в продукте возврата.
        /// </summary>
        /// <param name="order">Закрытый документ.</param>
        /// <param name="returnProduct">Продукт возврата.</param>
        /// <returns>Кортеж: (Состояние марки, информация об используемой в заказе марке, список марок).
        /// </returns>
        (CommodityMarkState state, ICommodityMarkInfo commodityMarkInfo, List<string> siblingMarks) GetCommodityMarkForDishReturn(IClosedOrderBaseModel order, IProduct returnProduct);

        /// <summary>
        /// Проверить марку в блюде.
        /// </summary>
        /// <param name="order">Текущий заказ.</param>
        /// <param name="dish">Блюдо.</param>
        /// <param name="parentOrderItem">Родительская позиция, если есть.</param>
        /// <param name="forceMarking">Разрешить маркировку для продуктов, которые отмечены как не относящиеся к маркировке (например, еда).</param>
        /// <param name="isSingleScanMode">В каком режиме сканируется марка (одиночный или групповой). Если true - одиночный. Применяется только для кег в режиме онлайн маркировки ИС МП "Честный Знак".</param>
        /// <param name="minMarksCount">Минимальное количество марок, которое может быть отсканировано (если режим групповой). Применяется только для кег в режиме онлайн маркировки ИС МП "Честный Знак".</param>
        /// <param name="maxMarksCount">Максимальное количество марок, которое может быть отсканировано (если режим групповой). Применяется только для кег в режиме онлайн маркировки ИС МП "Честный Знак".</param>
        bool CheckCommodityMark(IOrderModel order, IDishOrderEntryBuilder dish, IProductOrderItem parentOrderItem,
            bool forceMarking = false, bool isSingleScanMode = true, int minMarksCount = 0, int maxMarksCount = 0);

        /// <summary>
        /// Отменить выбранный продукт.
        /// </summary>
        /// <param name="order">Текущий заказ.</param>
        /// <param name="orderItemProductModel">Продукт с маркой.</param>
        /// <param name="orderItemId">Идентификатор Продукта с маркировкой.</param>
        /// <param name="canSkipScanMark">Может ли пользователь отменить продукт без скана кода марки.</param>
        /// <param name="isSingleScanMode">В каком режиме сканируется марка (одиночный или групповой). Если true - одиночный. Применяется только для кег в режиме онлайн маркировки ИС МП "Честный Знак".</param>
        /// <param name="requiredMarksCount">Требуемое кол-во марок. Применяется только для кег в режиме онлайн маркировки ИС МП "Честный Знак".</param>
        MarkDeletionResult DeleteProductMark(IOrderModel order, IOrderItemProductModel orderItemProductModel,
            Guid orderItemId, bool canSkipScanMark = false,
            bool isSingleScanMode = true, int requiredMarksCount = 0);

        /// <summary>
        /// Отменить выбранную позицию.
        /// </summary>
        /// <param name="order">Текущий заказ.</param>
        /// <param name="orderItemLeafModifier">Выбранная позиция.</param>
        /// <param name="productOrderItem">Родительская позиция.</param>
        /// <param name="orderItemId">Идентификатор продукта с маркировкой.</param>
        /// <param name="canSkipScanMark">Можно ли пропустить сканирование при удалении блюда.</param>
        /// <param name="isSingleScanMode">В каком режиме сканируется марка (одиночный или групповой).
        /// Применяется только для кег в режиме онлайн маркировки ИС МП "Честный Знак".</param>
        MarkDeletionResult DeleteSimpleModifierMark(IOrderModel order,
            IOrderItemLeafModifierModel orderItemLeafModifier, IProductOrderItem productOrderItem, Guid orderItemId, bool canSkipScanMark = true, bool? isSingleScanMode = null);

        /// <summary>
        /// Отменить выбранную групповую позицию.
        /// </summary>
        /// <param name="order">Текущий заказ.</param>
        /// <param name="choiceBindingEntryBuilder">Групповая позиция.</param>
        /// <param name="productOrderItem">Родительская позиция.</param>
        /// <param name="orderItemId">Идентификатор продукта с маркировкой.</param>
        /// <param name="intermediateMarkBarcodes">Маркировки, полученные при групповом сканировании (если режим включен).</param>
        Pair<bool, string> DeleteGroupModifierMark(IOrderModel order,
            IChoiceBindingEntryBuilder choiceBindingEntryBuilder, IProductOrderItem productOrderItem, Guid orderItemId, IReadOnlyCollection<string> intermediateMarkBarcodes);

        /// <summary>
        /// Проверяет отношение модификатора с маркой к продукту.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="choiceBindingEntryBuilder">Модификатор блюда.</param>
        /// <param name="productOrderItem">Блюдо.</param>
        /// <param name="orderItemId">Идентификатор продукта с маркировкой.</param>
        bool VerifyModifierMarkBelongsToProduct(IOrderModel order, IChoiceBindingEntryBuilder choiceBindingEntryBuilder,
            IProductOrderItem productOrderItem, Guid orderItemId);

        /// <summary>
        /// Проверяет отношение модификаторов с марками к продукту.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="choiceBindingEntryBuilder">Модификатор блюда.</param>
        /// <param name="productOrderItem">Блюдо.</param>
        /// <param name="orderItemId">Идентификатор продукта с маркировкой.</param>
        /// <param name="maxMarksToCheck">Максимальное количество проверяемых марок.</param>
        bool VerifyModifierMarksBelongToProduct(IOrderModel order, IChoiceBindingEntryBuilder choiceBindingEntryBuilder, IProductOrderItem productOrderItem, Guid orderItemId, int maxMarksToCheck);

        /// <summary>
        /// Пытается получить прошлую кассовую смену заказа.
        /// </summary>
        ICafeSession TryGetPastCafeSessionWithCashRegister(Guid orderId);
    }
}
