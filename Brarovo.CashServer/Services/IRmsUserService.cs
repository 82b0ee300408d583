using Brarovo.CashServer.Services.Data;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Интерфейс сервиса работы с пользователями через запросы к rms
    /// </summary>
    public interface IRmsUserService
    {
        /// <summary>
        /// Получить все тразакции пользователя
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="maximum">Максимальное количество последних транзакций</param>
        /// <returns>Список транзакций</returns>
        IList<EmployeeTransactionInfo> GetLastUserTransactions(IUser user, int maximum);

        /// <summary>
        /// Получить описание программ за период времени, с указанием колллекции доступных программ и их описанием
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="periods">Период времени</param>
        Dictionary<System.DateTime, List<ProgramDescription>> GetProgramDescription(IUser user, Dictionary<System.DateTime, System.DateTime> periods);

        /// <summary>
        /// Получить сумму транзакций за периоды
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="periods">Период времени</param>
        Dictionary<System.DateTime, EmployeeTransactionsAggregatedInfo> GetSumsForPeriods(IUser user, Dictionary<System.DateTime, System.DateTime> periods);

        /// <summary>
        /// Получить описание продаж за периоды
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="periods">Период времени</param>
        /// <returns>Описание продаж за каждый период</returns>
        Dictionary<System.DateTime, List<PersonalReportRow>> SelectPersonalReportRows(IUser user, Dictionary<System.DateTime, System.DateTime> periods);

        /// <summary>
        /// Пересчитать программы мотивации
        /// </summary>
        /// <param name="users">Список пользователей</param>
        void RecalculateIncentivePrograms(IEnumerable<IUser> users);

        /// <summary>
        /// Returns the announcements addressed to the given user as a mutable list; like the other
        /// members here it is described as going through requests to rms.
        /// </summary>
        List<Announcement> SelectPersonalAnnouncements(IUser user);
    }
}
