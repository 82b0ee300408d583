/*
 * Chooses between the default keyboard and the phone keyboard; Default is the zero value.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard
{
    public enum KeyboardStyle
    {
        Default,
        Phone
    }
}
