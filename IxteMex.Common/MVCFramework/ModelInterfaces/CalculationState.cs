/*
 * NotStarted is zero, so a default value reads as not started.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public enum CalculationState
    {
        NotStarted,
        Done,
        Failed
    }
}
