/*
 * Lists three print choices; None is first, so it is the enum's zero and default value, and
 * TapeAndCr extends Tape.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    public enum RestaurantPrintOption
    {
        None,
        Tape,
        TapeAndCr
    }
}
