/*
 * A time-only variant of the date-time period property model, adding only the
 * ITimePeriodReportSettingsPropertyModel interface to the inherited Begin/End editing, ordering
 * correction and apply behaviour.
 */
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;

namespace IxteMex.Model.Settings.CustomReports
{
	internal sealed class TimePeriodReportSettingsPropertyModel : DateTimePeriodReportSettingsPropertyModel, ITimePeriodReportSettingsPropertyModel
	{
		#region Construtores

		internal TimePeriodReportSettingsPropertyModel(DateTimePeriodReportSettingsProperty property) : base(property)
		{
		}

		#endregion
	}
}
