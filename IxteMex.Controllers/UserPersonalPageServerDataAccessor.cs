/*
 * Loads a user's personal page data in the background and passes it to callbacks.
 * GetPersonalPageDataAsync waits requestDelay, then asks the service to recalculate the user's
 * incentive programs. After that it loads announcements and, when loadCash is set, runs four cash
 * queries over twelve monthly periods built by GetStarts. Each query writes its result into a
 * local variable captured by its lambda. When the combined task completes, onSuccess receives all
 * of them; if it faults, onFail receives the exception. The method must pass
 * UiDispatcher.VerifyAccess, and it returns the token source that the load continuations use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using JetBrains.Annotations;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers
{
    internal sealed class UserPersonalPageServerDataAccessor
    {
        public IDisposable GetPersonalPageDataAsync(
            bool loadCash,
            [NotNull] IUser user,
            DateTime start,
            DateTime end,
            [NotNull] Action<
                bool,
                Dictionary<DateTime, List<PersonalReportRow>>,
                IList<EmployeeTransactionInfo>,
                Dictionary<DateTime, List<ProgramDescription>>,
                Dictionary<DateTime, EmployeeTransactionsAggregatedInfo>,
                IList<Announcement>> onSuccess
            , [NotNull] Action<Exception> onFail,
            TimeSpan requestDelay)
        {
            // Проверка параметров
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (onSuccess == null)
            {
                throw new ArgumentNullException("onSuccess");
            }
            if (onFail == null)
            {
                throw new ArgumentNullException("onFail");
            }
            // Negative delays are rejected here. This also rules out the -1 ms value that
            // Task.Delay would treat as an infinite wait.
            if (requestDelay.TotalMilliseconds < 0.0)
            {
                throw new ArgumentOutOfRangeException("requestDelay", requestDelay, "Delay value must be nonnegative");
            }

            // Проверка доступа к UiDispatcher
            UiDispatcher.VerifyAccess();

            // Создаем источник токенов отмены, чтобы можно было отменять исполнение задач из вызывающего кода
            var cancellationTokenSource = new CancellationTokenSource();

            // Задержанная задача для пересчета мотивационных программ
            // Все остальные запросы выполняются после ее завершения
            var recalculationTask = Task.Delay(requestDelay).ContinueWith(
                _ => ServiceFactory.Instance.RmsUsers.RecalculateIncentivePrograms(new[] { user }),
                cancellationTokenSource.Token);
            // This continuation only logs. The load continuations below use default options, so
            // they run whether the recalculation succeeded or faulted. A failed recalculation
            // therefore shows up only as this warning.
            recalculationTask.ContinueWith(
                ancestor => LogFactory.Instance.GetLogger(GetType()).Warn("Recalculate incentive programs fails", ancestor.Exception),
                TaskContinuationOptions.OnlyOnFaulted);

            // Выходные параметры
            IList<EmployeeTransactionInfo> allTrancactions = null;
            // These stay null unless their task assigns them. With loadCash false, every value
            // except announcements reaches onSuccess as null.
            IList<Announcement> announcements = null;
            Dictionary<DateTime, List<ProgramDescription>> programDescriptions = null;
            Dictionary<DateTime, EmployeeTransactionsAggregatedInfo> sums = null;
            Dictionary<DateTime, List<PersonalReportRow>> report = null;

            // формируем список start'ов периодов за которые будет запрос
            List<DateTime> startsOfPeriods = GetStarts(start, 12)
                .OrderBy(i => i)
                .ToList();

            // список задач
            var tasks = new List<Task>();

            // Получение объявлений не зависит от того, нужно ли запрашивать кассовую информацию 
            var loadAnn = recalculationTask.ContinueWith(_ => announcements = ServiceFactory.Instance.RmsUsers.SelectPersonalAnnouncements(user), cancellationTokenSource.Token);
            tasks.Add(loadAnn);

            if (loadCash)
            {
                // Получение транзакций пользователя
                var loadTransactionTask = recalculationTask.ContinueWith(_ => allTrancactions = ServiceFactory.Instance.RmsUsers.GetLastUserTransactions(user, int.MaxValue), cancellationTokenSource.Token);
                tasks.Add(loadTransactionTask);

                // словарь периодов: начало периода -> конец периода
                var periods = startsOfPeriods.ToDictionary(s => s, s => s.Equals(start) ? end : s.MonthEnd());

                // periods maps each period start to its end. Only the key equal to start is closed
                // by the caller's end; the older keys run to MonthEnd of their own month.
                // GetStarts yields strictly decreasing keys, so ToDictionary never sees a
                // duplicate.
                var loadSumsTask = recalculationTask.ContinueWith(_ => sums = ServiceFactory.Instance.RmsUsers.GetSumsForPeriods(user, periods), cancellationTokenSource.Token);
                tasks.Add(loadSumsTask);

                // получаем строки персонального отчета за запрошенные периоды
                var loadMonthlyRptTask = recalculationTask.ContinueWith(_ => report = ServiceFactory.Instance.RmsUsers.SelectPersonalReportRows(user, periods), cancellationTokenSource.Token);
                tasks.Add(loadMonthlyRptTask);

                var loadProgramDescriptionsTask = recalculationTask.ContinueWith(_ => programDescriptions = ServiceFactory.Instance.RmsUsers.GetProgramDescription(user, periods), cancellationTokenSource.Token);
                tasks.Add(loadProgramDescriptionsTask);
            }

            // Объединенная задача для загрузки информации
            Task loadInfoTask = TaskUtils.Consolidate(tasks.ToArray());

            // Обработчик успешного завершения - вызываем onSuccess
            loadInfoTask.ContinueWith(
                _ => onSuccess(loadCash, report, allTrancactions, programDescriptions, sums, announcements),
                TaskContinuationOptions.OnlyOnRanToCompletion);

            // Обработчик ошибки
            loadInfoTask.ContinueWith(
                ancestor => onFail(ancestor.Exception),
                TaskContinuationOptions.OnlyOnFaulted);

            // Возвращаем объект для возможности отмены
            return cancellationTokenSource;
        }

        /// <summary>
        /// Yields monthsBefore period starts, newest first, so the caller has to sort them. The
        /// first is start itself, which may fall mid-month. Each later one steps one day back from
        /// the current month's beginning and takes that month's beginning. For a start on the 15th
        /// and 12 months, this gives the 15th, then the 1st of each of the 11 preceding months. The
        /// sequence is lazy.
        /// </summary>
        private static IEnumerable<DateTime> GetStarts(DateTime start, int monthsBefore)
        {
            DateTime prev = start;
            for (int i = 0; i < monthsBefore; i++)
            {
                yield return prev;
                prev = (prev.MonthBegin() - TimeSpan.FromDays(1)).MonthBegin();
            }
        }
    }
}
