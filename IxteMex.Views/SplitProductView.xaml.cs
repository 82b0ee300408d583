namespace IxteMex.Views {
    using System.Windows;
    using System.Windows.Controls;



    /// <summary>
    /// Interaction logic for SplitProductView.xaml
    /// </summary>
    public sealed partial class SplitProductView {
        /// <summary>
        /// Loads the XAML, creating numNumber and the split buttons.
        /// </summary>
        public SplitProductView() {
            this.InitializeComponent();
        }
    }
}
