/*
 * Code-behind for the time-limit edit view; it only loads its XAML.
 */
using IxteMex.Common.Ui.MvcFramework;
#nullable disable

namespace IxteMex.Views;

public sealed partial class TimePayServiceTimeLimitEditView
{
	public TimePayServiceTimeLimitEditView()
	{
		InitializeComponent();
	}
}
