namespace IxteMex.Views {
    using IxteMex.Common.Ui.MvcFramework;
    using System.Windows;

    /// <summary>
    /// Interaction logic for StreetEditView.xaml
    /// </summary>
    public sealed partial class StreetEditView {
        /// <summary>
        /// Loads the XAML; txtStreetName and the buttons are null before this.
        /// </summary>
        public StreetEditView() {
            this.InitializeComponent();
        }
    }
}
