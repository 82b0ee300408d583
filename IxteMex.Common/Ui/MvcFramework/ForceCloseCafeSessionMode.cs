/*
 * None, the default value 0, plus three steps: reports, Z report and closing employee attendances.
 */
namespace IxteMex.Common.Ui.MvcFramework
{
    public enum ForceCloseCafeSessionMode
    {
        None,
        StepReports,
        StepZReport,
        StepCloseEmployeeAttendances
    }
}
