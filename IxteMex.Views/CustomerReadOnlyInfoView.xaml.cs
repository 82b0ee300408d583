/*
 * Unsealed View code-behind, so it can be subclassed; its constructor loads its XAML.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public partial class CustomerReadOnlyInfoView : View
	{
		public CustomerReadOnlyInfoView()
		{
			InitializeComponent();
		}
	}
}
