/*
 * Base for the report parameter wrappers. It copies the name, label and persistence flag from a
 * data-layer parameter, rejecting null, and exposes them read-only to the derived kinds.
 */
using System;

using R7Data = Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Reports {
  public abstract class ReportParameter {
    private readonly string name;
    private readonly string label;
    private readonly bool persistent;

    protected ReportParameter() {}

    protected ReportParameter(R7Data::ReportParameter parameter) {
      if (parameter == null) {
        throw new ArgumentNullException(nameof(parameter));
      }
      name = parameter.Name;
      label = parameter.Label;
      persistent = parameter.Persistent;
    }

    public string Name => name;
    public string Label => label;
    public bool Persistent => persistent;
  }
}
