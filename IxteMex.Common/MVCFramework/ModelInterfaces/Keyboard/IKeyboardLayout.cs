/*
 * A keyboard layout: its two-letter name, default and alternative pages each with a shifted
 * variant, and a default flag.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Keyboard
{
	public interface IKeyboardLayout
	{
		string TwoLetterName { get; }

		IKeyboardLayoutPage DefaultPage { get; }

		IKeyboardLayoutPage DefaultShiftedPage { get; }

		IKeyboardLayoutPage AlternativePage { get; }

		IKeyboardLayoutPage AlternativeShiftedPage { get; }

		bool IsDefault { get; }
	}
}
