/*
 * Builds one page of report parameters from its data-layer counterpart. It copies the page name
 * and prompt, then converts every data-layer parameter into the matching wrapper type. The result
 * is fixed after construction, and Parameters hands out a read-only view, so callers cannot add or
 * remove entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.Common.Extensions;
using R7Data = Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Reports {
  public sealed class ReportParametersPage {
    private readonly string name;
    private readonly string prompt;
    private readonly List<ReportParameter> parameters = new List<ReportParameter>();

    private ReportParametersPage() {}

    public ReportParametersPage(R7Data::ReportParametersPage page) {
      if (page == null) {
        throw new ArgumentNullException(nameof(page));
      }
      name = page.Name;
      prompt = page.Prompt;
      // Conversion keeps the source order, and one unconvertible parameter throws and aborts
      // building the whole page.
      parameters.AddRange(page.GetParametersNullSafe().Select(Convert));
    }

    public string Name => name;

    public string Prompt => prompt;

    public IEnumerable<ReportParameter> Parameters => parameters.AsReadOnly();

    /// <summary>
    /// Dispatches on runtime type, testing the seven supported kinds in turn and calling the
    /// matching wrapper constructor. A null entry throws, and so does any other parameter type, the
    /// latter carrying the parameter itself in the exception.
    /// </summary>
    private static ReportParameter Convert(R7Data::ReportParameter parameter) {
      if (parameter == null) {
        throw new ArgumentNullException(nameof(parameter));
      }
      if (parameter is R7Data::BooleanReportParameter) {
        return new BooleanReportParameter((R7Data::BooleanReportParameter)parameter);
      }
      if (parameter is R7Data::NumberReportParameter) {
        return new NumberReportParameter((R7Data::NumberReportParameter)parameter);
      }
      if (parameter is R7Data::StringReportParameter) {
        return new StringReportParameter((R7Data::StringReportParameter)parameter);
      }
      if (parameter is R7Data::DateTimePeriodReportParameter) {
        return new DateTimePeriodReportParameter((R7Data::DateTimePeriodReportParameter)parameter);
      }
      if (parameter is R7Data::CustomEnumReportParameter) {
        return new CustomEnumReportParameter((R7Data::CustomEnumReportParameter)parameter);
      }
      if (parameter is R7Data::TerminalsScopeReportParameter) {
        return new TerminalsScopeReportParameter((R7Data::TerminalsScopeReportParameter)parameter);
      }
      if (parameter is R7Data::CounteragentsReportParameter) {
        return new CounteragentsReportParameter((R7Data::CounteragentsReportParameter)parameter);
      }
      throw new ArgumentOutOfRangeException(nameof(parameter), parameter, "Unsupported report parameter");
    }
  }
}
