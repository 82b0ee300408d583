using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Address = Brarovo.Data.Address;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    ///     Текущая смена работы на кассе
    /// </summary>
    public interface ICafeSession : ISynchronizedFrontEntity, IFrontEntity
    {
        /// <summary>
        /// Проводит операцию "выплата"(расходы)
        /// </summary>
        /// <param name="authData">Информация об авторизации</param>
        /// <param name="loggedUser">Текущий сотрудник из сессии</param>
        /// <param name="cashier">Кассир</param>
        /// <param name="cashSumPayOut">Сумма выплаты</param>
        /// <param name="cashDrawer">Касса, из которой делается выплата</param>
        /// <param name="determinator">Определитель вызывателя</param>
        /// <returns>Результат операции выплаты</returns>
        AgentPostResult DoPayOut(IAuthData authData, IUser loggedUser, IUser cashier,
            decimal cashSumPayOut, ICashDrawer cashDrawer,
            CallerDeterminator determinator, Action<string> changeProgressBarMessage);

		/// <summary>
		/// Проводит операцию "выплата"(расходы) при закрытии кассовой сессии с занулением наличных
		/// </summary>
		/// <param name="authData">Информация об авторизации</param>
		/// <param name="loggedUser">Текущий сотрудник из сессии</param>
		/// <param name="cashSum">Сумма наличных</param>
		/// <param name="zeroCashOnClose">Зануление наличных</param>
		/// <param name="payOutPerformed">Была ли произведена выплата</param>
		/// <param name="determinator">Определитель вызывателя</param>
		/// <param name="changeProgressBarMessage">Меняет сообщение на прогрессбаре на новое</param>
		/// <returns>Результат операции выплаты</returns>
		AgentPostResult DoPayOutOnClose(IAuthData authData, IUser loggedUser, ref decimal cashSum, bool zeroCashOnClose, out bool payOutPerformed, CallerDeterminator determinator, Action<string> changeProgressBarMessage = null);

		/// <summary>
		/// Проводит операцию "внесение"(расходы) при закрытии кассовой сессии с занулением наличных
		/// </summary>
		/// <param name="authData">Информация об авторизации</param>
		/// <param name="loggedUser">Текущий сотрудник из сессии</param>
		/// <param name="payInSum">Сумма вносимых наличных</param>
		/// <param name="determinator">Определитель вызывателя</param>
		/// <param name="changeProgressBarMessage">Меняет сообщение на прогрессбаре на новое</param>
		/// <returns>Результат операции внесения</returns>
		AgentPostResult DoPayInOnClose(IAuthData authData, IUser loggedUser, decimal payInSum, CallerDeterminator determinator, Action<string> changeProgressBarMessage);

		/// <summary>
		/// Завершает операцию "выплата"(расходы) при закрытии кассовой сессии с занулением наличных
		/// </summary>
		/// <param name="authData">Информация об авторизации</param>
		/// <param name="loggedUser">Текущий сотрудник из сессии</param>
		/// <param name="cashSum">Сумма наличных</param>
		void CompletePayOutOnClose(IAuthData authData, IUser loggedUser, decimal cashSum);

		/// <summary>
		/// Закрывает кафе-сессию
		/// </summary>
		/// <param name="parameters">Параметры операции закрытия</param>
		/// <param name="zReportMarkup">Разметка z отчета для последующей печати</param>
		/// <param name="determinator">Определитель вызывателя</param>
		/// <param name="suggestRepeatOnError">Предлагать повторить операцию при провале или автоматически откатывать</param>
		/// <param name="changeProgressBarMessage">Функция, для смены сообщения при закрытии капексесии на прогрессбаре</param>
		/// <returns>Результат операции закрытия</returns>
		AgentPostResult Close(ISessionCloseParameters parameters, XElement zReportMarkup,
            CallerDeterminator determinator, bool suggestRepeatOnError,
            Action<string> changeProgressBarMessage);

        /// <summary>
        /// Информация о закрытии
        /// </summary>
        ISessionCloseInfo CloseInfo { get; }

        /// <summary>
        /// Флаг указывающий - закрыта ли данная сессия
        /// </summary>
        bool IsClosed { get; }

        /// <summary>
        /// Кассовый аппарат
        /// </summary>
        ICashRegister CashRegister { get; }

        /// <summary>
        /// Номер смены
        /// </summary>
        int CashRegisterSessionNumber { get; }

        /// <summary>
        /// Номер с начала дня
        /// </summary>
        int Number { get; }

        /// <summary>
        /// Открыта с
        /// </summary>
        DateTime OpenDate { get; }

        /// <summary>
        /// Ответственный менеджер
        /// </summary>
        IUser ResponsibleManager { get; }

        /// <summary>
        /// Кассир, который произвел открытие
        /// </summary>
        IUser OpenedCashier { get; }

        /// <summary>
        /// Сумма начального открытия
        /// </summary>
        decimal StartCash { get; }

        /// <summary>
        /// Получить наличные
        /// </summary>
        /// <returns>Наличные</returns>
        decimal GetCash();

        /// <summary>
        /// Получить расчетную кассу
        /// </summary>
        /// <returns>Расчетная касса</returns>
        decimal GetCalculatedBookCash();

		/// <summary>
		/// Получить сумму всех внесений без учета замен наличности
		/// </summary>
		/// <returns>Cумма всех внесений</returns>
		decimal GetPayInCorrectionSum();

		/// <summary>
		/// Получить сумму всех выплат без учета замен наличности
		/// </summary>
		/// <returns>Cумма всех выплат</returns>
		decimal GetPayOutCorrectionSum();

        /// <summary>
        /// Получить расчетную кассу
        /// </summary>
        /// <param name="cashDrawerHolder">Касса</param>
        /// <returns>Расчетная касса</returns>
        decimal GetCalculatedBookCash(ICashDrawerHolder cashDrawerHolder);

        /// <summary>
        /// Возвращает список всех внесений-выплат
        /// </summary>
        /// <returns>Список всех внесений-выплат</returns>
        IReadOnlyCollection<IPayInOutTransaction> GetPayInOutTransactions();

		/// <summary>
		/// Возвращает список платежей, за которые отвечает сессия
		/// </summary>
		/// <returns>Список платежей, за которые отвечает сессия</returns>
		IReadOnlyCollection<IOrderPaymentTransaction> GetPayments();

        /// <summary>
        /// ИНН налогоплательщика
        /// </summary>
        string TaxpayerIdNumber { get; }

        /// <summary>
        /// Возвращает список закрытых заказов
        /// </summary>
        /// <returns>Список закрытых заказов</returns>
        IReadOnlyCollection<IBaseOrderEntity> GetClosedOrders();

	    /// <summary>
	    /// Unlike GetClosedOrders, returns closed orders across all sessions rather than only this
	    /// one.
	    /// </summary>
	    IReadOnlyCollection<IBaseOrderEntity> GetClosedOrdersFromAllSessions();

		/// <summary>
		/// Возвращает список аннулированных заказов
		/// </summary>
		IReadOnlyCollection<IBaseOrderEntity> GetStornedOrders();

        /// <summary>
        /// Трансакций отвечающие за предоплаты
        /// </summary>
        void AddPrepayTransactions(IReadOnlyCollection<IOrderPrepayTransaction> transactions);

        /// <summary>
        /// Обновить полный отчет о кафе-сессии
        /// </summary>
        void UpdateFullReport(bool forced = false);

        /// <summary>
        /// Обработать закрытие заказа
        /// </summary>
        /// <param name="order">Закрываемый заказ</param>
        /// <param name="payments">Платежи</param>
        /// <param name="paymentEvent">Событие оплаты</param>
        /// <param name="saleEvents">События продажи товаров</param>
        void ProcessOrderClose(
            IBaseOrder order,
            List<IOrderPaymentTransaction> payments,
            IOrderPaymentEvent paymentEvent,
            IReadOnlyCollection<IItemSaleEvent> saleEvents,
            IReadOnlyCollection<IAggregatorCommissionTransaction> aggregatorCommissionTransactions = null);

        /// <summary>
        /// Обработать список заказов, которые еще НЕ закрыты
        /// </summary>
        /// <returns>Список id заказов, которые последовательно обрабатываются</returns>
        List<Guid> OrdersInProcessing { get; }

        /// <summary>
        /// Производит прием или выплату наличности
        /// </summary>
        /// <param name="lroBuilder">LRO</param>
        /// <param name="date">Дата для события связанного с этой операцией</param>
        /// <param name="eventType">Тип события</param>
        /// <param name="counterAgent">Контрагент</param>
        /// <param name="sum">Сумма</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="cashier">Кассир</param>
        /// <param name="auth">Авторизационные данные</param>
        /// <param name="session">Акутальная кафе-сессия</param>
        /// <param name="type">Тип выплаты или внесения</param>
        /// <param name="externalCashDrawer">Внешняя касса</param>
        /// <param name="isWaiterDebt">Является ли платеж погашением долга официанта</param>
        /// <param name="determinator">Определить вызывателя</param>
        /// <param name="changeProgressBarMessage">Функция для смены сообщения в прогресс-баре на новое</param>
        /// <param name="orderId">Guid заказа</param>
        /// <param name="needPrintServiceCheque">Флаг необходимости вывести чек накатки</param>
        AgentPostResult ProcessPayInOrOut(ILongRunningOperationBuilder lroBuilder,
            DateTime date,
            UserActionEventType eventType,
            IUser counterAgent,
            decimal sum,
            string comment,
            IUser cashier,
            IAuthData auth,
            ICafeSession session,
            IPayInOutType type,
            ICashDrawer externalCashDrawer,
            bool isWaiterDebt,
            CallerDeterminator determinator,
            Action<string> changeProgressBarMessage,
            Guid? orderId = null,
            bool? needPrintServiceCheque = null,
            bool needOpenDrawer = true);

        /// <summary>
        /// Добавить внесение
        /// </summary>
        /// <param name="authData">Информация об авторизации</param>
        /// <param name="loggedUser">Текущий сотрудник из сессии</param>
        /// <param name="sum">Сумма внесения</param>
        /// <param name="determinator">Определитель вызывателя</param>
        void PayInEvent(IAuthData authData, IUser loggedUser,
            decimal sum, CallerDeterminator determinator);

        /// <summary>
        /// Создать Uncomplete-перерасчет
        /// </summary>
        IUncompleteRecalculateInfo CreateUncompleteRecalculation(IUser user, decimal cashRest);

        /// <summary>
        /// Добавить перерасчет
        /// </summary>
        /// <param name="cashDrawerHolder">Касса</param>
        /// <param name="determinator">Определить вызывателя</param>
        /// <param name="changeProgressBarMessage">Функция для обработки прогресс бара</param>
        void AddRecalculation(decimal priorCashRest, decimal finalCashRest, IUser user, List<IAuthData> auths, ICashDrawerHolder cashDrawerHolder,
            CallerDeterminator determinator, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Список перерасчётов
        /// </summary>
        ICloneableList<IRecalculateInfo> Recalculations { get; }

        /// <summary>
        /// Серийный номер фискального регистратора
        /// </summary>
        string CashRegisterSerial { get; }

        /// <summary>
        /// Аварийное закрытие кафе-сессии
        /// </summary>
        /// <param name="parameters">Параметры закрытия сессии</param>
        void EmergencyClose(ISessionCloseParameters parameters);

		/// <summary>
		/// Получает сумму транзакций наличных платежей, в том числе не попавших в кассу
		/// </summary>
		/// <returns>Сумма транзакций наличных платежей</returns>
		decimal GetCashTransactionSum();

		/// <summary>
		/// Получает сумму транзакций наличных платежей, относящихся к определенной кассе
		/// </summary>
		/// <returns>Сумма транзакций наличных платежей, относящихся к определенной кассе</returns>
		/// <param name="cashDrawerId">Id кассы</param>
		decimal GetCashTransactionSum(Guid? cashDrawerId);

		/// <summary>
		/// Возвращает сумму всех доходов в сессии (в какие кассы они не попали - неважно)
		/// </summary>
		/// <returns>Сумма всех доходов в сессии</returns>
		decimal GetTotalIncomeTransactionSum();

		/// <summary>
		/// Возвращает пару "сумма наличных / сумма безналичка" для транзакций, относящихся к определенной кассе
		/// </summary>
		/// <returns>Пары "сумма наличных / сумма безналичка" для транзакций, сгруппированных по кассам</returns>
		/// <param name="cashDrawerId">Id кассы</param>
		IDictionary<Guid, Pair<decimal, decimal>> GetTransactionCashAndNonCashSum(Guid? cashDrawerId);

		/// <summary>
		/// Сохраняет данные в CloseSessionEvent
		/// </summary>
		/// <param name="order">Заказ</param>
		/// <param name="paymentTransactions">Платежи</param>
		/// <param name="prepayTransactions">Транзакции прептэйов</param>
		/// <param name="payInOutTransactions">Внесения-списания</param>
		/// <param name="orderPaymentEvents">Если бинден заказа закрывается не в момент event, то передаем event заказа и события товаров заказа, по которым в свою очередь можно достать бинден заказа</param>
		/// <param name="updateStatusFromCashRegister">Обновить состояние ФР</param>
		/// <remarks><paramref name="updateStatusFromCashRegister"/> применяется для внешних ФР, когда нужно в CloseSessionEvent
		/// записать состояние ФР, с которым закрыли заказ, после того, как ФР не вернул таймаут. Эти данные нужны для репликации.
		/// Когда состояние ФР записывается до обращения к внешнему ФР, это приводит к тому, что он может посчитать себя закрытым,
		/// и репликация может воспроизвести фискалку</remarks>
		void PartialUpdateCloseSessionEvent(IBaseOrder order,
			IReadOnlyCollection<IOrderPaymentTransaction> paymentTransactions,
			IReadOnlyCollection<IOrderPrepayTransaction> prepayTransactions,
			IReadOnlyCollection<IPayInOutTransaction> payInOutTransactions,
			Pair<IOrderPaymentEvent, IReadOnlyCollection<IItemSaleEvent>>? orderPaymentEvents = null,
			bool updateStatusFromCashRegister = false);

		/// <summary>
		/// Производит трансакции и сохраняет данные по ним в CloseSessionEvent для операции возврата товара
		/// </summary>
		/// <param name="payments">Платежи</param>
		/// <param name="event">Событие оплаты</param>
		/// <param name="saleEvents">События продаж</param>
		void ProcessProductsReturn(IReadOnlyCollection<IOrderPaymentTransaction> payments,
			IOrderPaymentEvent @event,
			IReadOnlyCollection<IItemSaleEvent> saleEvents);
	}
}
