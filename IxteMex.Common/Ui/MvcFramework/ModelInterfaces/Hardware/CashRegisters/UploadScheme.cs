/*
 * Lists two upload targets; MainCash is first, so it is the zero value a new variable or field
 * starts with.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    public enum UploadScheme
    {
        MainCash,

        FirstTerminal
    }
}
