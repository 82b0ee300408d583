/*
 * Code-behind for the stop list view, which does nothing beyond loading its markup in the
 * constructor.
 */
namespace IxteMex.Views {
    using System.Windows;
    using System.Windows.Controls;

    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.Messages;



    /// <summary>
    /// Interaction logic for StopListView.xaml
    /// </summary>
    public sealed partial class StopListView {
        public StopListView() {
            this.InitializeComponent();
        }
    }
}
