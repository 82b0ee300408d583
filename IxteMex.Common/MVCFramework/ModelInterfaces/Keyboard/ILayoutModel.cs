/*
 * The current layout and its current page, the next layout's name, and the Caps Lock and AltGr
 * state.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Keyboard
{
	public interface ILayoutModel
	{
		IKeyboardLayout CurrentLayout { get; set; }
		IKeyboardLayoutPage CurrentPage { get; }
		string NextLayoutName { get; set; }
		bool CapsLockPressed { get; set; }
		bool AltGrPressed { get; set; }
	}
}
