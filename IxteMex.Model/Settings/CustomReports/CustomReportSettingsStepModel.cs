/*
 * Builds one page of a custom report's settings wizard. The constructor asks the settings for the
 * properties on the given page and turns each into a property model chosen by its concrete type.
 * It keeps them as a read-only list passed through the base class's
 * AddCollectionWithDisposableItems. A page that yields no properties is rejected, so a constructed
 * instance always has at least one property. Name and Prompt come from the page, and Prompt falls
 * back to Name.
 */
namespace IxteMex.Model.Settings.CustomReports
{
  #region Using namespaces

  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
  using Brarovo.CashServer.Services.Data.Reports;
  using Brarovo.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;

  #endregion

  internal sealed class CustomReportSettingsStepModel : DisposableModelBase<CustomReportSettingsStepModel>, ICustomReportSettingsStepModel
  {
    private readonly ReportParametersPage page;
    private readonly ReadOnlyCollection<IReportSettingsPropertyModel> properties;

    /// <exception cref="ArgumentNullException"><paramref name="settings" /> is <see langword="null" />. -or-
    /// <paramref name="page" /> is <see langword="null" />.</exception>
    /// <exception cref="ArgumentException">Report parameters page is empty.</exception>
    internal CustomReportSettingsStepModel(CustomReportSettings settings, ReportParametersPage page)
    {
      // Both arguments are checked before anything is built, so a null page never reaches
      // GetPropertiesFor.
      if (settings == null)
      {
        throw new ArgumentNullException(nameof(settings));
      }

      if (page == null)
      {
        throw new ArgumentNullException(nameof(page));
      }

      this.page = page;
      // ToList builds every property model now, so an unsupported property type throws from the
      // constructor rather than on first enumeration.
      properties = AddCollectionWithDisposableItems(settings.GetPropertiesFor(page).Select(CreatePropertyModel).ToList().AsReadOnly());

      if (properties.IsEmpty())
      {
        throw new ArgumentException("Page contains no properties");
      }
    }

    /// <exception cref="ArgumentNullException"><paramref name="property" /> is <see langword="null" />.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Unsupported <paramref name="property" /> type.</exception>
    private static IReportSettingsPropertyModel CreatePropertyModel(ReportSettingsProperty property)
    {
      if (property == null)
      {
        throw new ArgumentNullException(nameof(property));
      }

      // Dispatches on the runtime type: each supported property type has its own model, and any
      // other type falls through to ArgumentOutOfRangeException.
      if (property is BooleanReportSettingsProperty)
      {
        return new BooleanReportSettingsPropertyModel((BooleanReportSettingsProperty)property);
      }

      if (property is NumberReportSettingsProperty)
      {
        return new NumberReportSettingsPropertyModel((NumberReportSettingsProperty)property);
      }

      if (property is StringReportSettingsProperty)
      {
        return new StringReportSettingsPropertyModel((StringReportSettingsProperty)property);
      }

      if (property is DateTimePeriodReportSettingsProperty)
      {
        var dateTimePeriodProperty = (DateTimePeriodReportSettingsProperty)property;
        // One property type maps to two models: the date-only model when ShowTimeEditor is false,
        // the time-period model when it is true.
        return !dateTimePeriodProperty.Parameter.ShowTimeEditor
          ? new DatePeriodReportSettingsPropertyModel(dateTimePeriodProperty)
          : new TimePeriodReportSettingsPropertyModel(dateTimePeriodProperty);
      }
      
      if (property is CustomEnumReportSettingsProperty)
      {
        return new CustomEnumReportSettingsPropertyModel((CustomEnumReportSettingsProperty)property);
      }

      if (property is TerminalsScopeReportSettingsProperty)
      {
        return new TerminalsScopeReportSettingsPropertyModel((TerminalsScopeReportSettingsProperty)property);
      }
      
      if (property is CounteragentsReportSettingsProperty)
      {
        return new CounteragentsReportSettingsPropertyModel((CounteragentsReportSettingsProperty)property);
      }

      throw new ArgumentOutOfRangeException(nameof(property), property, "Unsupported report settings property");
    }

    public string Name
    {
      get { return page.Name; }
    }

    public string Prompt
    {
      get
      {
        string prompt = page.Prompt;
        // A null, empty or whitespace-only prompt such as "  " shows the page Name instead.
        return string.IsNullOrWhiteSpace(prompt) ? Name : prompt;
      }
    }

    public IEnumerable<IReportSettingsPropertyModel> Properties
    {
      get { return properties; }
    }
  }
}
