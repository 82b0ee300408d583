/*
 * Maps a WPF Key to the text a layout page gives for it, and reports whether the page is empty.
 */
using Key = System.Windows.Input.Key;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard
{
    public interface IKeyboardLayoutPage
    {
        /// <summary>
        /// A read-only indexer keyed by System.Windows.Input.Key, so a page is looked up by
        /// physical key rather than by position.
        /// </summary>
        string this[Key key] { get; }

        bool IsEmpty { get; }
    }
}
