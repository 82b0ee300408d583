/*
 * One layout page mapping each Key to a string, with a flag for an empty page.
 */
using System.Windows.Input;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Keyboard
{
	public interface IKeyboardLayoutPage
	{
		string this[Key key] { get; }
		bool IsEmpty { get; }
	}
}
