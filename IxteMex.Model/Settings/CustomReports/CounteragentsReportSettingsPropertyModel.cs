/*
 * Presents a counteragent report setting for editing. The constructor copies three values from the
 * underlying property into dependency properties. The UI can change the chosen counteragent and
 * the all-counteragents flag, and ApplyChanges copies just those two back. CounteragentType is
 * read-only here: it is set once from the property and never written back.
 */
namespace IxteMex.Model.Settings.CustomReports
{
  #region Using namespaces

  using Brarovo.CashServer.Services.Data;
  using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
  using Brarovo.CashServer.Services.Data.Reports;
  using Brarovo.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;
  using Brarovo.Framework;
  using System.Windows;

  #endregion

  internal sealed class CounteragentsReportSettingsPropertyModel
    : ReportSettingsPropertyModel<CounteragentsReportSettingsProperty, CounteragentsReportParameter, CounteragentsReportSettingsPropertyModel>,
      ICounteragentsReportSettingsPropertyModel
  {
    /// <summary>
    /// The key stays private, so only the private setter in this class can assign CounteragentType,
    /// while bindings use the public CounteragentTypeProperty.
    /// </summary>
    private static readonly DependencyPropertyKey CounteragentTypePropertyKey = RegisterReadOnly((CounteragentsReportSettingsPropertyModel o) => o.CounteragentType);
    
    public static readonly DependencyProperty CounteragentTypeProperty = CounteragentTypePropertyKey.DependencyProperty;

    public CounteragentsReportParameterKind CounteragentType
    {
      get { return (CounteragentsReportParameterKind)GetValue(CounteragentTypeProperty); }
      private set { SetValue(CounteragentTypePropertyKey, value); }
    }

    public static readonly DependencyProperty SelectedCounteragentProperty =
      Register((CounteragentsReportSettingsPropertyModel o) => o.SelectedCounteragent);

    public IUser SelectedCounteragent
    {
      get { return (IUser)GetValue(SelectedCounteragentProperty); }
      set { SetValue(SelectedCounteragentProperty, value); }
    }

    public static readonly DependencyProperty IsAllCounteragentsSelectedProperty =
      Register((CounteragentsReportSettingsPropertyModel o) => o.IsAllCounteragentsSelected);

    public bool IsAllCounteragentsSelected
    {
      get { return (bool)GetValue(IsAllCounteragentsSelectedProperty); }
      set { SetValue(IsAllCounteragentsSelectedProperty, value); }
    }

    internal CounteragentsReportSettingsPropertyModel(CounteragentsReportSettingsProperty property)
      : base(property)
    {
      CounteragentType = Property.CounteragentType;
      SelectedCounteragent = Property.SelectedCounteragent;
      IsAllCounteragentsSelected = Property.IsAllCounteragentsSelected;
    }

    /// <summary>
    /// CounteragentType is left out because this model cannot edit it. The two written values are
    /// stored as they stand, even when a counteragent is chosen while IsAllCounteragentsSelected is
    /// true.
    /// </summary>
    public override void ApplyChanges()
    {
      Property.SelectedCounteragent = SelectedCounteragent;
      Property.IsAllCounteragentsSelected = IsAllCounteragentsSelected;
    }
  }
}
