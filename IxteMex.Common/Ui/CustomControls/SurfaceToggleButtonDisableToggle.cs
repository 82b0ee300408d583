using Microsoft.Surface.Presentation.Controls.Primitives;

namespace IxteMex.Common.Ui.CustomControls
{
    /// <summary>
    /// The Surface form of ToggleButtonDisableToggle: clicks never change IsChecked, the checked
    /// state comes only from outside, such as a binding.
    /// </summary>
    public sealed class SurfaceToggleButtonDisableToggle : SurfaceToggleButton
    {
        protected override void OnToggle()
        {
            // A click leaves IsChecked as it is.
        }
    }
}
