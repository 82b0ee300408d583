using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис для работы с внешними расширениями.
    /// </summary> 
    public interface IApiExtensionsService
    {

        #region Payment extensions
        
        /// <summary>
        /// Возвращает расширения чека по Id заказа
        /// </summary>
        CashRegisterChequeExtensions GetCashRegisterChequeExtensions(Guid orderId);

        /// <summary>
        /// Takes the same item, key, register, cashier and progress callback as Pay, but no sum.
        /// Here orderId is a plain Guid, while Pay allows a null order.
        /// </summary>
        void CollectData(IExternalPaymentItem item, string key, Guid orderId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Проведение платежа
        /// </summary>
        void Pay(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Экстренная отмена платежа
        /// </summary>
        void EmergencyCancelPayment(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Отмена платежа
        /// </summary>
        void ReturnPayment(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Выполняется при открытии/закрытии кафе-сессии
        /// </summary>
        void CafeSessionStateChanging(bool isOpening, ICashRegister cashRegister, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Получить список кнопок от плагинов
        /// </summary>
        ReadOnlyCollection<IPluginActionButtonWrapper> GetPluginButtons();

        /// <summary>
        /// Выполняется после добавления платежа в заказ
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="token">Блокировка объекта</param>
        /// <param name="item">Элемент типа внешнего платежа</param>
        /// <param name="key">Номер подтверждённой карты</param>
        /// <param name="cashRegister">Касса</param>
        /// <param name="cashier">Кассир</param>
        /// <param name="changeProgressBarMessage">Действие для вывода сообщения в базовый шаблон магнитной карты</param>
        void OnPaymentAdded(IBaseOrderEntity order, ILockedObjectsToken token, IExternalPaymentItem item, string key, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Выполняется перед предварительным редактированием платежа
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="token">Блокировка объекта</param>
        /// <param name="item">Элемент типа внешнего платежа</param>
        /// <param name="key">Номер подтверждённой карты</param>
        /// <param name="cashRegister">Касса</param>
        /// <param name="cashier">Кассир</param>
        /// <param name="changeProgressBarMessage">Действие для вывода сообщения в базовый шаблон магнитной карты</param>
        /// <returns>Разрешен ли возврат платежа</returns>
        bool OnPreliminaryPaymentEditing(IBaseOrderEntity order, ILockedObjectsToken token, IExternalPaymentItem item, string key, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Выполняется перед печатью платежа
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="changeProgressBarMessage">Действие для вывода сообщения в базовый шаблон магнитной карты</param>
        /// <returns>Список ошибок если вернули пустоту - значит ошибок не было</returns>
        IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity order, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Выполняется перед закрытием заказа с таймерами после печати платежа
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="token">Блокировка объекта</param>
        /// <param name="changeProgressBarMessage">Действие для вывода сообщения в базовый шаблон магнитной карты</param>
        void OnServiceChequePrinted(IBaseOrderEntity order, ILockedObjectsToken token, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Вызывается перед печатью счёта
        /// </summary>
        /// <param name="order">Заказ, документ которого печатается</param>
        /// <param name="changeProgressBarMessage">Действие для вывода сообщения в базовый шаблон магнитной карты</param>
        /// <returns>Список ошибок если вернули пустоту - значит ошибок не было</returns>
        IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity order, Action<string> changeProgressBarMessage);

        /// <summary>
        /// Вызывается перед удалением напечатанной позиции
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="changeProgressBarMessage">Действие для вывода сообщения в базовый шаблон магнитной карты</param>
        /// <returns>Список ошибок если вернули пустоту - значит ошибок не было</returns>
        IReadOnlyCollection<string> OnBeforeDeletePrintedItem(IBaseOrderEntity order, Action<string> changeProgressBarMessage);

        #endregion Payment extensions

        #region Event log observable

        /// <summary>
        /// Поток событий из журнала событий.
        /// </summary>
        IObservable<UserEvent> JournalEventLogged { get; }

        /// <summary>
        /// Paired with JournalEventLogged above. It takes one UserEvent, the element type of that
        /// stream.
        /// </summary>
        void OnJournalEventLogged(UserEvent journalEvent);

        #endregion Event log observable

        /// <summary>
        /// Вызывается перед переходом на окно выбора платежных средств
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="cashRegister">Кассовый аппарат</param>
        /// <param name="token">Блокировка объекта</param>
        /// <param name="changeProgressBarMessage">Действие для вывода сообщения в базовый шаблон магнитной карты</param>
        void OnNavigatingToPaymentScreen(IBaseOrderEntity order, ICashRegister cashRegister, ILockedObjectsToken token, Action<string> changeProgressBarMessage);

        #region Unbound payment return

        /// <summary>
        /// Проверяет, может ли плагин вернуть выручку без заказа
        /// </summary>
        /// <param name="key">Ключ выручки</param>
        bool CanProcessPaymentReturnWithoutOrder(string key);

        /// <summary>
        /// Возвращает выручку без заказа
        /// </summary>
        /// <param name="paymentType">Тип платежного средства</param>
        /// <param name="key">Подтвержденный ключ выручки, например номер карты</param>
        /// <param name="sum">Сумма</param>
        /// <param name="cashRegister">Касса</param>
        /// <param name="cashier">Кассир</param>
        /// <param name="changeProgressBarMessage">Действие для вывода сообщения в базовый шаблон магнитной карты</param>
        void ReturnPaymentWithoutOrder(IExternalPaymentType paymentType, string key, decimal sum, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage);

        #endregion Unbound payment return
    }
}
