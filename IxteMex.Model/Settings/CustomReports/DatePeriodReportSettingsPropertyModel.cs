/*
 * A date-only variant of the date-time period property model, adding only the
 * IDatePeriodReportSettingsPropertyModel interface to the inherited Begin/End editing, ordering
 * correction and apply behaviour.
 */
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;

namespace IxteMex.Model.Settings.CustomReports
{
	internal sealed class DatePeriodReportSettingsPropertyModel : DateTimePeriodReportSettingsPropertyModel, IDatePeriodReportSettingsPropertyModel
	{
		#region Construtores

		internal DatePeriodReportSettingsPropertyModel(DateTimePeriodReportSettingsProperty property) : base(property)
		{
		}

		#endregion
	}
}
