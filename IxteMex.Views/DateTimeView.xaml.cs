/*
 * View subclass whose constructor calls InitializeComponent to load its XAML layout.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class DateTimeView : View
	{
		public DateTimeView()
		{
			InitializeComponent();
		}
	}
}
