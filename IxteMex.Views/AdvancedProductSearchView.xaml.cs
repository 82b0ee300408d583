/*
 * Code-behind for a View subclass that loads its XAML content and reacts when lstItems changes
 * visibility by calling its ScrollToSelectedItem.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.UserControls;

namespace IxteMex.Views
{
    public sealed partial class AdvancedProductSearchView : View
    {
        public AdvancedProductSearchView()
        {
            InitializeComponent();
        }

        private void lstItems_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue holds the new IsVisible value, so the call runs only when the list is being
            // shown, not hidden.
            if ((bool)e.NewValue) lstItems.ScrollToSelectedItem();
        }
    }
}
