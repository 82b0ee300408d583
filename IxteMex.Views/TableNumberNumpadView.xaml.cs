/*
 * Code-behind for the table number numpad view; it only loads its XAML.
 */
using IxteMex.Common.Ui.MvcFramework;
#nullable disable

namespace IxteMex.Views;

public sealed partial class TableNumberNumpadView
{
	public TableNumberNumpadView()
	{
		InitializeComponent();
	}
}
