using System.Collections.Generic;
using IxteMex.Api.V5.Data.View;

namespace IxteMex.Api.V5.UI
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

        IInputResult ShowExtendedNumericInputPopup(string title, string hint, ExtendedInputSettings settings);

        IInputResult ShowInputPopup(string title, InputTypes type);
    }
}
