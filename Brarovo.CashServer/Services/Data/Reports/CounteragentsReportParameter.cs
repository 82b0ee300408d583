/*
 * Wraps a data-layer counteragents report parameter. The base class copies the shared fields, and
 * the constructor maps the data-layer counteragent kind onto this layer's enum, so the kind is
 * fixed for the object's life.
 */
using System;

using R7Data = Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Reports {
  public sealed class CounteragentsReportParameter : ReportParameter {
    private readonly CounteragentsReportParameterKind counteragentType;

    private CounteragentsReportParameter() {}

    internal CounteragentsReportParameter(R7Data::CounteragentsReportParameter parameter) : base(parameter) {
      counteragentType = Convert(parameter.CounteragentType);
    }

    public CounteragentsReportParameterKind CounteragentType => counteragentType;

    /// <summary>
    /// Checks the data-layer kind against each known value in turn. A null kind, or one other than
    /// employee, client and supplier, throws, so construction fails instead of yielding a default.
    /// </summary>
    private static CounteragentsReportParameterKind Convert(R7Data::CounteragentsReportParameterKind counteragentType) {
      if (counteragentType == null) {
        throw new ArgumentNullException(nameof(counteragentType));
      }
      if (counteragentType == R7Data::CounteragentsReportParameterKind.EMPLOYEE) {
        return CounteragentsReportParameterKind.Employee;
      }
      if (counteragentType == R7Data::CounteragentsReportParameterKind.CLIENT) {
        return CounteragentsReportParameterKind.Client;
      }
      if (counteragentType == R7Data::CounteragentsReportParameterKind.SUPPLIER) {
        return CounteragentsReportParameterKind.Supplier;
      }
      throw new ArgumentOutOfRangeException(nameof(counteragentType), counteragentType, "Unsupported counteragent type");
    }
  }
}
