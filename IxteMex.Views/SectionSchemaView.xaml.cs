/*
 * Code-behind for the section schema view, which only loads the layout defined in its markup and
 * adds no logic of its own.
 */
namespace IxteMex.Views {
    using System.Windows;
    using System.Windows.Controls;

    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.Messages;
    using IxteMex.Controllers;


    /// <summary>
    /// Interaction logic for SectionSchemaView.xaml
    /// </summary>
    public sealed partial class SectionSchemaView {
        public SectionSchemaView() {
            // InitializeComponent builds the markup's elements and must run before anything uses
            // them.
            this.InitializeComponent();
        }
    }
}
