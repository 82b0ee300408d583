/*
 * Wraps one option of a custom enum report parameter for the UI. Name and Label are read straight
 * from the wrapped value and GroupName is fixed at construction, so Selected is the only editable,
 * bindable state.
 */
namespace IxteMex.Model.Settings.CustomReports
{
  #region Using namespaces

  using System;
  using System.Windows;
  using Brarovo.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;

  #endregion

  internal sealed class CustomEnumReportSettingsPropertyValueModel
    : ModelBase<CustomEnumReportSettingsPropertyValueModel>,
      ICustomEnumReportSettingsPropertyValueModel
  {
    public static readonly DependencyProperty SelectedProperty = Register((CustomEnumReportSettingsPropertyValueModel o) => o.Selected);

    private readonly Brarovo.CashServer.Services.Data.Reports.CustomEnumReportParameterValue value;

    private readonly string groupName;

    /// <summary>
    /// Both arguments are required: a null value would make Name and Label fail on first read, so
    /// it is rejected here instead.
    /// </summary>
    public CustomEnumReportSettingsPropertyValueModel(Brarovo.CashServer.Services.Data.Reports.CustomEnumReportParameterValue value, string groupName)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      if (groupName == null)
      {
        throw new ArgumentNullException("groupName");
      }

      this.value = value;
      this.groupName = groupName;
    }

    public string Name
    {
      get { return value.Name; }
    }

    public string Label
    {
      get { return value.Label; }
    }

    public string GroupName
    {
      get { return groupName; }
    }

    /// <summary>
    /// CustomEnumReportSettingsPropertyModel.ApplyChanges reads this flag, and it requires exactly
    /// one option in the list to be true.
    /// </summary>
    public bool Selected
    {
      get { return (bool)GetValue(SelectedProperty); }
      set { SetValue(SelectedProperty, value); }
    }
  }
}
