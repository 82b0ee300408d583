/*
 * Presents a report setting that picks one named option from a fixed list. Each option of the
 * parameter becomes a selectable value model, and ApplyChanges stores the Name of the selected one
 * back into the property.
 */
namespace IxteMex.Model.Settings.CustomReports
{
  #region Using namespaces

  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
  using Brarovo.CashServer.Services.Data.Reports;
  using Brarovo.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;

  #endregion

  internal sealed class CustomEnumReportSettingsPropertyModel
    : ReportSettingsPropertyModel<CustomEnumReportSettingsProperty, CustomEnumReportParameter, CustomEnumReportSettingsPropertyModel>,
      ICustomEnumReportSettingsPropertyModel
  {
    private readonly ReadOnlyCollection<ICustomEnumReportSettingsPropertyValueModel> values;

    public IEnumerable<ICustomEnumReportSettingsPropertyValueModel> Values
    {
      get { return values; }
    }

    internal CustomEnumReportSettingsPropertyModel(CustomEnumReportSettingsProperty property)
      : base(property)
    {
      // Options are matched to the current Property.Value by Name, and every option gets
      // Parameter.Name as its group name. If no name matches, no option starts selected.
      values = Parameter.Values.Select(
        value => new CustomEnumReportSettingsPropertyValueModel(value, Parameter.Name) { Selected = value.Name == Property.Value }).
        ToList<ICustomEnumReportSettingsPropertyValueModel>().AsReadOnly();
    }

    public override void ApplyChanges()
    {
      // Single throws InvalidOperationException unless exactly one option is Selected, for example
      // when none matched on load and the user picked none.
      Property.Value = values.Single(value => value.Selected).Name;
    }
  }
}
