/*
 * View code-behind; InitializeComponent in the constructor loads the XAML-declared content.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class CustomerWithDiscountInfoView : View
	{
		public CustomerWithDiscountInfoView()
		{
			InitializeComponent();
		}
	}
}
