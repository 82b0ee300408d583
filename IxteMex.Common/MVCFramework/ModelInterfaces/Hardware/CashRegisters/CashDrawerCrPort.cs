/*
 * Lists the two ports, Cr1 and Cr2, that can be selected for a cash drawer.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
    public enum CashDrawerCrPort
    {
        Cr1,
        Cr2
    }
}
