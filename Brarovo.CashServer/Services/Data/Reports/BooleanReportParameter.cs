/*
 * Wraps a data-layer boolean report parameter, copying its name, label and persistence through the
 * base class and its default value.
 */
using R7Data = Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Reports {
  public sealed class BooleanReportParameter : ReportParameter {
    private readonly bool defaultValue;

    private BooleanReportParameter() {}

    internal BooleanReportParameter(R7Data::BooleanReportParameter parameter) : base(parameter) {
      defaultValue = parameter.DefaultValue;
    }

    public bool DefaultValue => defaultValue;
  }
}
