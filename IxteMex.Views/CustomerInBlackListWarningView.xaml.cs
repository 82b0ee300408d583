/*
 * Code-behind that builds its visual tree from XAML by calling InitializeComponent.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class CustomerInBlackListWarningView : View
	{
		public CustomerInBlackListWarningView()
		{
			InitializeComponent();
		}
	}
}
