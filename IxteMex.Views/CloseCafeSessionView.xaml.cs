/*
 * Code-behind with no logic of its own: the constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class CloseCafeSessionView : View
	{
		public CloseCafeSessionView()
		{
			InitializeComponent();
		}
	}
}
