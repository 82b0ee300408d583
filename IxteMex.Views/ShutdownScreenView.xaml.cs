namespace IxteMex.Views {
    using System.Windows;

    /// <summary>
    /// Interaction logic for ShutdownScreenView.xaml
    /// </summary>
    public sealed partial class ShutdownScreenView {
        /// <summary>
        /// Loads the XAML; this view holds only an empty grid.
        /// </summary>
        public ShutdownScreenView() {
            this.InitializeComponent();
        }
    }
}
