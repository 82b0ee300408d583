/*
 * Code-behind for the string search view: it turns a Return key press into an item-selected
 * notification and scrolls each list to its selected item whenever that list is shown.
 */
namespace IxteMex.Views {
    using IxteMex.Common.Ui.MvcFramework;
    using System;
    using System.Windows;
    using System.Windows.Input;



    /// <summary>
    /// Interaction logic for StringSearchView.xaml
    /// </summary>
    public sealed partial class StringSearchView {

        public StringSearchView() {
            this.InitializeComponent();
            // The handler is attached to the view itself, so it sees Return as the key event
            // bubbles up from a focused child, unless that child marks the event handled.
            this.KeyDown+=StringSearchView_KeyDown;
        }

        private void StringSearchView_KeyDown(Object sender, KeyEventArgs e) {
            // Return with nothing selected does nothing.
            if (e.Key == Key.Return && lstItems.SelectedItem != null) {
                Events.OnStringSearchItemSelected(sender, lstItems.SelectedItem);
            }
        }

        private void lstItems_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // NewValue carries the new IsVisible flag, so scrolling happens only when the list
            // appears.
            if ((Boolean)e.NewValue) {
                lstItems.ScrollToSelectedItem();
            }
        }

        private void lstCustomItems_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if ((Boolean)e.NewValue) {
                lstCustomItems.ScrollToSelectedItem();
            }
        }
    }
}
