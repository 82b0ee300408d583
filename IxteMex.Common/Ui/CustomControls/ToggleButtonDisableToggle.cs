using System.Windows.Controls.Primitives;

namespace IxteMex.Common.Ui.CustomControls
{
	/// <summary>
	/// Clicks never change IsChecked. The checked state comes only from outside, such as a binding.
	/// </summary>
	public sealed class ToggleButtonDisableToggle : ToggleButton
	{
		protected override void OnToggle()
		{
			// делаем так, чтобы кнопка не реагировала на клик
		}
	}
}
