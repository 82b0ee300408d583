/*
 * Code-behind whose only work is loading its XAML markup during construction.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class DateNumpadView : View
	{
		public DateNumpadView()
		{
			InitializeComponent();
		}
	}
}
