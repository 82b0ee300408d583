/*
 * Phone number entry: the number, a title, and commands for a key press, delete and clear.
 */
using System.Windows.Input;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Keyboard
{
	public interface IPhoneKeyboardModel
	{
		string Phone { get; set; }
		string Title { get; }
		ICommand ProcessKeyCommand { get; }
		ICommand DeleteCommand { get; }
		ICommand ClearCommand { get; }
	}
}
