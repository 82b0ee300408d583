using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;

namespace Brarovo.CashServer.Services {
  /// <summary> Сервис для работы с отчетами </summary>
  public interface IReportService {
    /// <summary> Добавить отчет </summary>
    void Add(IReport report, Func<IReport> reportFactory);

    /// <summary> Добавить отчет </summary>
    void Add(Func<IReport> reportFactory);

    /// <summary> Добавить обязательный отчет </summary>
    void AddMandatoryReport(IReport report);

    /// <summary> Возвращает отчеты </summary>
    ICollection<IReport> GetReports(bool includeDeleted = false);

    /// <summary>
    /// Returns the summary report built when a cafe session is closed; no session argument is
    /// taken, so the implementation picks the session itself.
    /// </summary>
    IReport GetCafeSessionClosingSummaryReport();

    /// <summary>
    /// Builds the X report for one cash register without executing it.
    /// </summary>
    IReport GetXReport(ICashRegister cashRegister);

    /// <summary>
    /// The flag chooses between an X and a Z report; unlike GetXReport the report is also executed
    /// on the register.
    /// </summary>
    IReport GetAndExecuteXReport(bool isZReport, ICashRegister cashRegister);

    /// <summary>
    /// Returns markup for the cash drawers report of the given session.
    /// </summary>
    IReport GetCashDrawersReportMarkup(ICafeSession cafeSession);

    /// <summary> Сохранить настройки отчета </summary>
    void SaveSettings(IReport report);

    /// <summary> Загрузить настройки отчета </summary>
    void LoadSettings(IReport report);

    /// <summary>
    /// The full session report may be cached; call InvalidateFullReportCache when the session data
    /// changes so a stale report is not returned.
    /// </summary>
    IReport GetFullReport(ICafeSession cafeSession);

    /// <summary>
    /// Drops the cached full report of one session by its id.
    /// </summary>
    void InvalidateFullReportCache(Guid cafeSessionId);

    /// <summary>
    /// The factory supplies the standard report used for the given system report type.
    /// </summary>
    IReport CreateSystemReport(ReportType systemReportType, Func<IReport> standardReportFactory);
  }
}
