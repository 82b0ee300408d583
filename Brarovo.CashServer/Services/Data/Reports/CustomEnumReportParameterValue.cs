/*
 * Holds one choice of a custom enumeration parameter, copying its name, label and default flag
 * from the data-layer value at construction; a null source throws.
 */
using System;

using R7Data = Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Reports {
  public sealed class CustomEnumReportParameterValue {
    private readonly string name;
    private readonly string label;
    private readonly bool isDefault;

    private CustomEnumReportParameterValue() {}

    internal CustomEnumReportParameterValue(R7Data::CustomEnumReportParameterValue value) {
      if (value == null) {
        throw new ArgumentNullException(nameof(value));
      }
      name = value.Name;
      label = value.Label;
      isDefault = value.IsDefault;
    }

    public string Name => name;

    public string Label => label;

    public bool IsDefault => isDefault;
  }
}
