/*
 * Holds the on-screen keyboard's live state: the settable current layout, the page to show, the
 * name of the next layout and the Caps Lock and AltGr toggles.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard
{
    public interface ILayoutModel
    {
        IKeyboardLayout CurrentLayout { get; set; }
        /// <summary>
        /// Read-only, so the page shown is derived from CurrentLayout together with the modifier
        /// toggles rather than assigned.
        /// </summary>
        IKeyboardLayoutPage CurrentPage { get; }

        string NextLayoutName { get; set; }
        bool CapsLockPressed { get; set; }
        bool AltGrPressed { get; set; }
    }
}
