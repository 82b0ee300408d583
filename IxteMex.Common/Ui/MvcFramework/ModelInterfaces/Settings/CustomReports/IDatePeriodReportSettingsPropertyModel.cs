namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports
{
    /// <summary>
    /// Date-only period property of a custom report: the view picks its editor by this interface.
    /// </summary>
    public interface IDatePeriodReportSettingsPropertyModel : IDateTimePeriodReportSettingsPropertyModel
    {
    }
}
