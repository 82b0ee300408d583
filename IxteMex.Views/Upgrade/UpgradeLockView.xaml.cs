using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.Upgrade {
	public sealed partial class UpgradeLockView : View {
		/// <summary>
		/// Has no input of its own; it covers the screen while an upgrade runs.
		/// </summary>
		public UpgradeLockView() {
			InitializeComponent();
		}
	}
}
