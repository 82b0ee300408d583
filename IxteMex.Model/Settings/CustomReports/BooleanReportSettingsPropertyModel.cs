/*
 * Presents a boolean report setting for editing: the constructor copies the stored value into the
 * bindable Value, and edits stay on this model until ApplyChanges writes Value back to the
 * underlying property.
 */
namespace IxteMex.Model.Settings.CustomReports
{
  #region Using namespaces

  using System.Windows;
  using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
  using Brarovo.CashServer.Services.Data.Reports;
  using Brarovo.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;

  #endregion

  internal sealed class BooleanReportSettingsPropertyModel
    : ReportSettingsPropertyModel<BooleanReportSettingsProperty, BooleanReportParameter, BooleanReportSettingsPropertyModel>,
      IBooleanReportSettingsPropertyModel
  {

    public static readonly DependencyProperty ValueProperty = Register((BooleanReportSettingsPropertyModel o) => o.Value);

    public bool Value
    {
      get { return (bool)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }

    internal BooleanReportSettingsPropertyModel(BooleanReportSettingsProperty property)
      : base(property)
    {
      Value = Property.Value;
    }

    /// <summary>
    /// This is the only path from Value back to the property, so an edit is kept only once this is
    /// called.
    /// </summary>
    public override void ApplyChanges()
    {
      Property.Value = Value;
    }
  }
}
