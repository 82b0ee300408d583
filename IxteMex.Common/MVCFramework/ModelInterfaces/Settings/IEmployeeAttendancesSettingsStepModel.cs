/*
 * Settings step with three flags for including open attendances and those opened before or closed
 * after the period.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings
{
	public interface IEmployeeAttendancesSettingsStepModel : ISettingsStepModelBase
	{
		bool IncludeOpenAttendances { get; set; }

		bool IncludeAttendancesOpenedBeforePeriodBegin { get; set; }

		bool IncludeAttendancesClosedAfterPeriodEnd { get; set; }
	}
}
