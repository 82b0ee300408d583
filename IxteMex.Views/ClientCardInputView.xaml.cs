/*
 * Code-behind whose only work is loading the view's XAML markup when it is constructed.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class ClientCardInputView : View
	{
		public ClientCardInputView()
		{
			InitializeComponent();
		}
	}
}
