/*
 * None is the zero default; the other three members name Step stages.
 */
namespace IxteMex.Common.MVCFramework
{
    public enum ForceCloseCafeSessionMode
    {
        None,
        StepReports,
        StepZReport,
        StepCloseEmployeeAttendances
    }
}
