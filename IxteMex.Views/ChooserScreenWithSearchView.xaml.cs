/*
 * Code-behind for a view that calls ScrollToSelectedItem on the item list each time that list
 * becomes visible.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public partial class ChooserScreenWithSearchView : View
	{
		public ChooserScreenWithSearchView()
		{
			InitializeComponent();
		}

		private void lstItems_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// NewValue holds the new IsVisible state, so hiding the list does nothing.
			if ((bool)e.NewValue)
			{
				lstItems.ScrollToSelectedItem();
			}
		}
	}
}
