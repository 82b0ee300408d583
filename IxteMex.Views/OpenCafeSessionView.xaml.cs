/*
 * Code-behind view whose constructor only loads the components declared in its markup.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class OpenCafeSessionView : View
	{
		public OpenCafeSessionView()
		{
			this.InitializeComponent();
		}
	}
}
