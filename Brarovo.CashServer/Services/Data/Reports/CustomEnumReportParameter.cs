/*
 * Wraps a data-layer enumeration-style report parameter, converting each offered choice into a
 * CustomEnumReportParameterValue at construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using R7Data = Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Reports {
  public sealed class CustomEnumReportParameter : ReportParameter {
    private readonly List<CustomEnumReportParameterValue> values = new List<CustomEnumReportParameterValue>();

    private CustomEnumReportParameter() {}

    internal CustomEnumReportParameter(R7Data::CustomEnumReportParameter parameter) : base(parameter) {
      // A null Values list gives an empty choice set, while a null element throws from the value
      // constructor.
      values.AddRange((parameter.Values ?? Enumerable.Empty<R7Data::CustomEnumReportParameterValue>()).Select(value => new CustomEnumReportParameterValue(value)));
    }

    public ReadOnlyCollection<CustomEnumReportParameterValue> Values => values.AsReadOnly();
  }
}
