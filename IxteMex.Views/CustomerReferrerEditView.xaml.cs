/*
 * Code-behind holding no logic beyond loading its XAML layout when constructed.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class CustomerReferrerEditView : View
	{
		public CustomerReferrerEditView()
		{
			InitializeComponent();
		}

	}
}
