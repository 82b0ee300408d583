using JetBrains.Annotations;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using System;
using System.Collections.Generic;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Внесение и выплаты с кофейни и с официанта.
    /// </summary>
    public interface IPayInOutService : IInitable
    {
        /// <summary>
        /// Возвращает все события для указанной кофейной сессии.
        /// </summary>
        IEnumerable<IPayInOutEvent> GetEvents(Guid cafeSessionId);

        /// <summary>
        /// Вносит или снимает деньги с официанта
        /// </summary>
        /// <param name="sum">Сумма</param>
        /// <param name="user">Пользователь</param>
        /// <param name="payOutType">Тип</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="cafeSession">Текущая или требуемая сессия.</param>
        /// <param name="orderId">Идентификатор текущего чека.</param>
        /// <param name="externalCashDrawer">Внешний источник платежа. Если указан, то открывает именно этот ящик.</param>
        /// <param name="determinator">Определитель вызывающего.</param>
        /// <param name="changeProgressBarMessage">Метод для обновления состояния прогресс бара.</param>
        /// <param name="needOpenDrawer">Необходимость открывать денежный ящик для данной операции.</param>
        bool PayInOutOnWaiter(decimal sum, [NotNull] IUser user, [CanBeNull] IPayInOutType payOutType, 
            [CanBeNull] string comment, [CanBeNull] ICafeSession cafeSession, Guid orderId,
            [CanBeNull] ICashDrawer externalCashDrawer, CallerDeterminator determinator, [NotNull] Action<string> changeProgressBarMessage,
            bool needOpenDrawer = true);

        /// <summary>
        /// Получить тип действия пользователя по типу транзакции внесения или выплаты
        /// </summary>
        /// <param name="type">Тип транзакции</param>
        UserActionEventType GetUserActionTypeByTransactionType(TransactionType type);

        /// <summary> Изменение долга официанта.</summary>
        /// <param name="waiter">Официант</param>
        /// <param name="cashRegister">Касса</param>
        /// <param name="delta">Сумма</param>
        /// <returns>Успешность выполнения.</returns>
        bool ChangeWaitersDebt(IUser waiter, ICashRegister cashRegister, decimal delta);

        /// <summary>
        /// Возвращает коллекцию долгов официантов по всем кассам в порядке <see cref="IUser.Name"/>, 
        /// затем <see cref="ICashRegister.Number"/>.
        /// </summary>
        /// <returns>коллекция долгов официантов по всем кассам в порядке <see cref="IUser.Name"/>,
        /// затем <see cref="ICashRegister.Number"/>.</returns>
        IEnumerable<(IUser Waiter, ICashRegister CR, decimal Delta)> GetWaitersDebtItems();

        /// <summary>
        /// Проверяет настройку сервиса задолжности
        /// </summary>
        /// <param name="waiterOnly">если true - только для проверки долгов официантов</param>
        /// <returns>Дополнительная информация, либо null</returns>
        RemotePaymentState IsDebtServiceConfigured(bool waiterOnly = false);

        /// <summary>
        /// Reports whether a remote payment can be made now, as a RemotePaymentState rather than a
        /// bare flag, so callers get a reason as well as a yes or no. It takes no waiter or cash
        /// register, so the answer holds for the whole service, unlike IsDebtServiceConfigured,
        /// which can narrow the check to waiter debts. Call it before ChangeWaitersDebt or
        /// PayInOutOnWaiter so a failure can be shown to the user instead of turning up as a false
        /// result later.
        /// </summary>
        RemotePaymentState IsRemotePaymentPossible();
    }
}
