/*
 * Pairs a View subclass with its XAML; construction just loads that markup.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class CustomerEditView : View
	{
		public CustomerEditView()
		{
			InitializeComponent();
		}
	}
}
