/*
 * Translates this layer's counteragent kinds back into the data layer's user-type flags, either by
 * testing an existing user type or by producing the flag for a kind.
 */
using System;

using R7Data = Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Reports {
  public static class CounteragentsReportParameterKindExtensions {
    /// <summary>
    /// HasFlag tests bits, so a user type carrying several flags, such as EMPLOYEE combined with
    /// CLIENT, is compatible with both Employee and Client.
    /// </summary>
    public static bool IsCompatibleWith(this CounteragentsReportParameterKind counteragentType, R7Data::UserType userType) {
      switch(counteragentType) {
        case CounteragentsReportParameterKind.Employee:
          return userType.HasFlag(R7Data::UserType.EMPLOYEE);
        case CounteragentsReportParameterKind.Client:
          return userType.HasFlag(R7Data::UserType.CLIENT);
        case CounteragentsReportParameterKind.Supplier:
          return userType.HasFlag(R7Data::UserType.SUPPLIER);
      }
      // Reached only for values outside the three named members, such as an integer cast to the
      // enum.
      throw new ArgumentOutOfRangeException(nameof(counteragentType), "Unsupported counteragent type");
    }

    public static R7Data::UserType ToUserType(this CounteragentsReportParameterKind counteragentType) {
      switch(counteragentType) {
        case CounteragentsReportParameterKind.Employee:
          return R7Data::UserType.EMPLOYEE;
        case CounteragentsReportParameterKind.Client:
          return R7Data::UserType.CLIENT;
        case CounteragentsReportParameterKind.Supplier:
          return R7Data::UserType.SUPPLIER;
      }
      throw new ArgumentOutOfRangeException(nameof(counteragentType), "Unsupported counteragent type");
    }
  }
}
