using System.Collections.Generic;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.UI
{
    /// <summary>
    /// The front's view manager as a plug-in gets it (the host's PluginViewManager implements it).
    /// </summary>
    public interface IViewManager
    {
        /// <summary>
        /// The index of the chosen item, or -1 when nothing was chosen.
        /// </summary>
        int ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth = ButtonWidth.Single);

        IInputDialogResult ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings);

        IInputDialogResult ShowInputDialog(string title, InputDialogTypes type);

        bool ShowYesNoPopup(string title, string message);

        string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false);
    }
}
