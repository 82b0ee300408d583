/*
 * Declares operations to add, update, delete, restore and flag non-fiscal reports, each in
 * call-object, callback and Task forms. None returns data, so results are object and callbacks are
 * plain Actions. Add and update send the report wrapped in ByValue, while delete and restore pass
 * it unwrapped.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Сервис управления пользовательскими нефискальными отчетами 
    /// </summary>
    public interface IFrontReportsService
    {
        /// <summary>
        /// Добавление нефискального отчёта
        /// </summary>
        IServiceMethodCall<object> AddFrontReport(ByValue<FrontReport> frontReport);

        /// <summary>
        /// Удаление нефискального отчета
        /// </summary>
        IServiceMethodCall<object> DeleteFrontReport(FrontReport frontReport);

        /// <summary>
        /// Сохранение параметров "Печатать при закрытии смены в Кафе" для репортов из списка
        /// </summary>
        IServiceMethodCall<object> SetPrintOnCafeSessionCloseFlag(
            Dictionary<FrontReport, bool> frontReportsWithPrintOnCafeSessionCloseFlags);

        /// <summary>
        /// Восстановление нефискального отчета
        /// </summary>
        IServiceMethodCall<object> UndeleteFrontReport(FrontReport frontReport);

        /// <summary>
        /// Обновление нефискального отчёта
        /// </summary>
        IServiceMethodCall<object> UpdateFrontReport(ByValue<FrontReport> frontReport);

        /// <summary>
        /// Callback forms only signal completion, since resultHandler is a parameterless Action.
        /// </summary>
        void AddFrontReport(ByValue<FrontReport> frontReport, AsyncErrorHandler errorHandler, Action resultHandler);

        void DeleteFrontReport(FrontReport frontReport, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Flags go in one dictionary keyed by report, so each report appears at most once per call
        /// with exactly one bool. Which reports count as the same key depends on how FrontReport
        /// defines equality.
        /// </summary>
        void SetPrintOnCafeSessionCloseFlag(
            Dictionary<FrontReport, bool> frontReportsWithPrintOnCafeSessionCloseFlags,
            AsyncErrorHandler errorHandler, Action resultHandler);

        void UndeleteFrontReport(FrontReport frontReport, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateFrontReport(ByValue<FrontReport> frontReport, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// asyncState is required, so AddFrontReport(report, state) selects this Task form, while
        /// AddFrontReport(report) selects the deferred call object.
        /// </summary>
        Task<object> AddFrontReport(ByValue<FrontReport> frontReport, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> DeleteFrontReport(FrontReport frontReport, object asyncState, TimeSpan? requestTimeout = null);

        Task<object> SetPrintOnCafeSessionCloseFlag(
            Dictionary<FrontReport, bool> frontReportsWithPrintOnCafeSessionCloseFlags, object asyncState,
            TimeSpan? requestTimeout = null);
        /// <summary>
        /// Restore takes the same unwrapped FrontReport as delete, so the two calls mirror each
        /// other.
        /// </summary>
        Task<object> UndeleteFrontReport(FrontReport frontReport, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> UpdateFrontReport(ByValue<FrontReport> frontReport, object asyncState, TimeSpan? requestTimeout = null);

    }
}
