/*
 * Code-behind for the cash drawer unbind view; it only loads its XAML.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
#nullable disable

namespace IxteMex.Views;

public sealed partial class UnbindCashDrawerView
{
	public UnbindCashDrawerView()
	{
		InitializeComponent();
	}
}
