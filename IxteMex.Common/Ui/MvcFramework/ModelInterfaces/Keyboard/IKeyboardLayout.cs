/*
 * Describes a keyboard layout by a two-letter name and four pages: default and alternative, each
 * with a plain and a shifted form, plus a flag marking the default layout.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard
{
    public interface IKeyboardLayout
    {
        string TwoLetterName { get; }

        IKeyboardLayoutPage DefaultPage { get; }
        IKeyboardLayoutPage DefaultShiftedPage { get; }

        IKeyboardLayoutPage AlternativePage { get; }
        IKeyboardLayoutPage AlternativeShiftedPage { get; }

        /// <summary>
        /// A flag on the layout itself, so picking the default layout means searching the available
        /// layouts for the one that sets it.
        /// </summary>
        bool IsDefault { get; }
    }
}
