/*
 * Code-behind for the server connection code numpad view: it loads its markup and moves keyboard
 * focus to the PIN numpad whenever that numpad becomes visible.
 */
namespace IxteMex.Views {
    using System.Windows;



    /// <summary>
    /// Interaction logic for ServerConnectionCodeNumpadView.xaml
    /// </summary>
    public sealed partial class ServerConnectionCodeNumpadView {
        public ServerConnectionCodeNumpadView() {
            this.InitializeComponent();
        }

        private void numPin_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // This runs on both show and hide, but only the show case calls Focus.
            if (numPin.IsVisible)
                numPin.Focus();
        }
    }
}
