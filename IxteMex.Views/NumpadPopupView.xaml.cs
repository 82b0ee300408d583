/*
 * Code-behind view whose constructor only loads the components declared in its markup.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class NumpadPopupView : View
	{
		public NumpadPopupView()
		{
			this.InitializeComponent();
		}
	}
}
