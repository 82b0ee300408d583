/*
 * The keyboard style choice: Default or Phone.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Keyboard
{
	public enum KeyboardStyle
	{
		Default,
		Phone
	}
}
