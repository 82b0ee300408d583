/*
 * Code-behind that only loads its XAML markup when the view is created.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class DeliveriesScreenView : View
	{
		public DeliveriesScreenView()
		{
			InitializeComponent();
		}
	}
}
