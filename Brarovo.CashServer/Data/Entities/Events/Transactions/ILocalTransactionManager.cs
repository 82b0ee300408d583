using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.Events.Transactions
{
    /// <summary>
    /// Интерфейс менеджера локальных транзакций
    /// </summary>
    internal interface ILocalTransactionManager : ILocalTransactionManagerBase, IDisposable
    {
        /// <summary>
        /// Производит инициализацию текущего состояния БД.
        /// </summary>
        void Init(bool verifyDatabase);

        #region Data obtaining and modification methods

        /// <summary>
        /// Возвращает список транзакций пожертвований по заказу
        /// </summary>
        /// <param name="orderId">Идентификатор заказа</param>
        /// <returns>Коллекция транзакций</returns>
        List<IOrderDonationTransaction> GetDonationTransactions(Guid orderId);

        /// <summary>
        /// Возвращает список транзакций о предоплате заказа
        /// </summary>
        /// <param name="orderId">Идентификатор заказа</param>
        /// <returns>Коллекция транзакций</returns>
        List<IOrderPrepayTransaction> GetPrepayTransactions(Guid orderId);

        /// <summary>
        /// Возвращает список транзакций по Id кассовой сессии и заранее заданному условию
        /// </summary>
        /// <param name="sessionId">Идентификатор кассовой сессии</param>
        /// <param name="condition">Условие</param>
        /// <returns>Коллекция транзакций</returns>
        /// <typeparam name="T">Тип транзакции</typeparam>
        List<T> GetTransactionsBySessionId<T>(Guid sessionId, Expression<Func<T, bool>> condition) where T: IFrontDataTransaction;

        /// <summary>
        /// Удаляет информацию о транзакциях, связанных с переданной сессией кассира.
        /// </summary>
        /// <param name="sessionid">Идентификатор кассовой сессии</param>
        /// <summary>
        /// Puts the transaction on the invalid list: it stays stored, but the transaction lists no longer hold it.
        /// </summary>
        void AddInvalidTransaction(Guid transactionId);

        void DeleteTransactionsBySessionId(Guid sessionid);

        /// <summary>
        /// Резервное копирование БД.
        /// </summary>
        void BackupDb();

        /// <summary>
        /// Возвращает суммы оплаты заказа по типам транзакций
        /// </summary>
        /// <param name="orderId">Id заказа</param>
        AmountMap<TransactionType> GetPaymentByType(Guid orderId);

        #endregion
    }
}
