/*
 * WPF view code-behind that adds no logic beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class AllergenGroupsView : View
    {
		public AllergenGroupsView()
		{
			// Loads the controls declared in the paired XAML.
			InitializeComponent();
		}
	}
}
