using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Common
{
    /// <summary>
    /// Contract for the terminal's main window, exposing its root panels and the glass panes laid
    /// over content.
    /// </summary>
    public interface IMainWindow
    {
        Panel MainPanel { get; }
        Grid MainGrid { get; }
        Ui.UserControls.GlassPane GlassPane { get; }
        Ui.UserControls.GlassPane TransparentGlassPane { get; }

        /// <summary>
        /// Deactivates hotkeys till disposing of returned value.
        /// Wait until hotkeys won't be ignored before calling.
        /// Don't forget to dispose.
        /// </summary>
        IDisposable PauseHotkeys();
        /// <summary>
        /// Raised for key presses on the main window; while a PauseHotkeys token is undisposed,
        /// hotkeys are meant to be ignored.
        /// </summary>
        event KeyEventHandler KeyDown;

        void SetCookedProductsModel(ICookedProductsModel cookedProducts);
    }
}
