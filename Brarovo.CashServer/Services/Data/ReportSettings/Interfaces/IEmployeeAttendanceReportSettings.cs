using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.CashServer.Services.Data.Settings;

namespace Brarovo.CashServer.Services.Data.ReportSettings.Interfaces {
	///<summary>
	///Interface of settings for IEmployeeAttendanceReport
	///</summary>
	public interface IEmployeeAttendanceReportSettings: IReportSettings, ISettings {
		///<summary>
		///Gets or sets value that determines should be included in report employees with opened attendances
		///</summary>
		bool IncludeOpenAttendances { get; set; }

		///<summary>
		///Gets or sets value that determines whether to include attendances that were opened before the beginning of the report period.
        ///Attendances that were opened in report period will anyway be included in report result, no matter what includeAttendancesOpenedBeforeBegin setting is. If there were multiple attendances
        ///for an employee in report period, the earlier parts of those attendances will also be included in the report.
		///</summary>
		bool IncludeAttendancesOpenedBeforePeriodBegin { get; set; }

		///<summary>
		///Gets or sets value that determines whether to include attendances that were closed after the end of the report period.
        ///Attendances that were closed in report period will anyway be included in report result, no matter what includeAttendancesClosedAfterEnd setting is. If there were multiple attendances
        ///for an employee in report period, the later parts of those attendances will also be included in the report.
		///</summary>
		bool IncludeAttendancesClosedAfterPeriodEnd { get; set; }
	}
}
