namespace IxteMex.Views {
    using System.Windows;



    /// <summary>
    /// Interaction logic for SectionSchemaModalView.xaml
    /// </summary>
    public sealed partial class SectionSchemaModalView {
        /// <summary>
        /// Loads the XAML; btnOk, schemaView and the other named fields stay null until then.
        /// </summary>
        public SectionSchemaModalView() {
            this.InitializeComponent();
        }
    }
}
