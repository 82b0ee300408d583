using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.Events
{
    /// <summary>
    /// Интерфейс менеджера событий.
    /// </summary>
    internal interface IEventsManager : IEventsManagerBase, IDisposable
    {
        /// <summary>
        /// Производит инициализацию текущего состояния БД.
        /// </summary>
        void Init(bool verifyDatabase);

        #region Data obtaining and modification methods

        /// <summary>
        /// Удаляет информацию о событиях сервера, связанных с переданной сессией кассира.
        /// </summary>
        /// <param name="sessionid">Идентификатор кассовой сессии</param>
        void DeleteServerEventsBySessionId(Guid sessionid);

        /// <summary>
        /// Возвращает событие оплаты заказа.
        /// </summary>
        /// <param name="orderId">Идентификатор заказа</param>
        /// <returns>Событие оплаты заказа.</returns>
        IOrderPaymentEvent GetEvent(Guid orderId);

        /// <summary>
        /// Сохраняет события в БД
        /// </summary>
        /// <param name="paymentEvent">Событие оплаты заказа</param>
        /// <param name="saleEvents">События продажи блюд</param>
        void Save(OrderPaymentEvent paymentEvent, IReadOnlyCollection<ItemSaleEvent> saleEvents);

        /// <summary>
        /// Возвращает список событий закрытия кассовых сессий
        /// </summary>
        /// <param name="condition">Условие выборки</param>
        /// <returns>Коллекция событий закрытия кассовых сессий</returns>
        IReadOnlyList<ICloseSessionEvent> SelectCloseSessionEvents(
            Expression<Func<ICloseSessionEvent, bool>> condition);

        /// <summary>
        /// Выбирает одно событие сервера.
        /// </summary>
        /// <typeparam name="T">Тип события</typeparam>
        /// <param name="condition">Условие выборки, должно быть вычислимо в SQL</param>
        /// <returns>Событие, соответствующее условию.</returns>
        T SelectServerEvent<T>(Expression<Func<T, bool>> condition) where T : BrarovoEvent;

        /// <summary>
        /// Выбирает события сервера.
        /// </summary>
        /// <param name="condition">Условие выборки. Должно быть вычислимо в SQL</param>
        /// <typeparam name="T">Тип события</typeparam>
        /// <returns>События, соответствующие условию.</returns>
        IReadOnlyList<T> SelectServerEvents<T>(Expression<Func<T, bool>> condition) where T : BrarovoEvent;

        /// <summary>
        /// Резервное копирование БД.
        /// </summary>
        void BackupDb();

        #endregion
    }
}
