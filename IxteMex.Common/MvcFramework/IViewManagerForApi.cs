using System.Collections.Generic;
using Brarovo.CashServer.Services.Api;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.Settings;

namespace IxteMex.Common.MvcFramework
{
    /// <summary>
    /// The part of the front's view manager the plug-in API may call; ViewManagerForApi resolves
    /// it from the container.
    /// </summary>
    public interface IViewManagerForApi
    {
        IMessageBoxBase MessageBoxForApi { get; }

        /// <summary>
        /// type names the input kind (Keyboard, Card or Number); null when cancelled.
        /// </summary>
        IInputResult ShowInputPopup(string title, string type, int? initialValue, string okBtnText = null, string closeBtnText = null);

        /// <summary>
        /// Returns the chosen string, or null when the popup is closed.
        /// </summary>
        string ShowPluginChooserPopup(IList<string> input, string title, string selectedItem, int buttonWidth, string closeBtnText = null);

        /// <summary>
        /// Returns the quantity set for each item, in the items' order; null when cancelled.
        /// </summary>
        IReadOnlyCollection<int> ShowPluginQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity,
            IReadOnlyCollection<(string name, int quantity, int minimalQuantity, int maximalQuantity)> items,
            string okBtnText = null, string cancelBtnText = null);

        /// <summary>
        /// Opens one tab per input type, titled by its hint; decimalSettings bound a decimal or cost
        /// entry. Null when cancelled.
        /// </summary>
        IInputResult ShowExtendedNumericInputPopup(string title, string hint, Dictionary<InputTypes, string> inputTypeHints,
            bool enableCardSlider = false, DecimalInputDialogSettings decimalSettings = null, string okBtnText = null, string cancelBtnText = null);
    }
}
