using System;
using System.Collections.Generic;
using IxteMex.Localization.Resources;
using R7Data = Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Reports {
  /// <summary>
  /// The built-in definitions of the front reports the cash server prints from its own templates:
  /// the parameter pages their settings start from. Each has one page with the report's period
  /// ("Period": Period.Begin/Period.End in the template's settings), which starts at the cafe
  /// session for session reports and at the current day for server reports; the problem operations
  /// report also chooses its terminals ("TerminalsScope").
  /// </summary>
  public static class DefaultReports {
    private static readonly R7Data::ReportSource[] sessionReports = {
      R7Data::ReportSource.DELIVERY_REPORT, R7Data::ReportSource.DELIVERY_DISHES_REPORT,
      R7Data::ReportSource.EGAIS_PRODUCT_UNSEAL_REPORT, R7Data::ReportSource.EMPLOYEE_DEBTS_REPORT,
      R7Data::ReportSource.DISH_EXPENSE_SESSION_REPORT, R7Data::ReportSource.SESSION_HOURLY_REPORT,
      R7Data::ReportSource.SESSION_SALES_REPORT, R7Data::ReportSource.SESSION_WRITEOFF_REPORT,
      R7Data::ReportSource.PROBLEM_OPERATIONS_REPORT
    };

    /// <summary>A new definition each call, as its pages become the caller's own settings.</summary>
    public static R7Data::FrontReport GetReportFor(R7Data::ReportSource source) {
      if (source == null) {
        throw new ArgumentNullException(nameof(source));
      }
      var period = Array.IndexOf(sessionReports, source) >= 0
        ? R7Data::DateTimePeriodReportParameterValue.CAFE_SESSION
        : R7Data::DateTimePeriodReportParameterValue.CURRENT_DAY;
      var parameters = new List<R7Data::ReportParameter> {
        new R7Data::DateTimePeriodReportParameter("Period", ReportLocalResources.Period, period)
      };
      if (source == R7Data::ReportSource.PROBLEM_OPERATIONS_REPORT) {
        parameters.Add(new R7Data::TerminalsScopeReportParameter("TerminalsScope", ReportLocalResources.HeadTerminal,
          R7Data::TerminalsScopeReportParameterValue.CURRENT_TERMINAL));
      }
      // Built in, not stored: the definition has no id of its own.
      return new R7Data::FrontReport(Guid.Empty, new R7Data::LocalizableValue(source._Value)) {
        ReportSource = source,
        Pages = new List<R7Data::ReportParametersPage> {
          new R7Data::ReportParametersPage(source._Value, ReportLocalResources.SpecifyPeriod) { Parameters = parameters }
        }
      };
    }
  }
}
