using System.Windows.Controls;

namespace IxteMex.Common.Ui.CustomControls
{
    /// <summary>
    /// Check box that walks its states in the opposite order to CheckBox: unchecked, then
    /// indeterminate (when three-state), then checked. A two-state box toggles as usual.
    /// </summary>
    public class InvertedCheckStatesCheckBox : CheckBox
    {
        protected override void OnToggle()
        {
            if (IsChecked == false)
            {
                IsChecked = IsThreeState ? null : true;
            }
            else
            {
                IsChecked = IsChecked == null;
            }
        }
    }
}
