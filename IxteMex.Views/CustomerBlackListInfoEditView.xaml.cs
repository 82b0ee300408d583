/*
 * Code-behind whose constructor only loads the view's XAML markup through InitializeComponent.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class CustomerBlackListInfoEditView : View
	{
		public CustomerBlackListInfoEditView()
		{
			InitializeComponent();
		}
	}
}
