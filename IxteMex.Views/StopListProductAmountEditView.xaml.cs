/*
 * Code-behind for the stop-list product amount editor: it only loads the markup layout and has no
 * handlers or state of its own.
 */
namespace IxteMex.Views {
    using System.Windows;
    using IxteMex.Common.Ui.CustomControls.Numpad;
    using IxteMex.Common.Ui.MvcFramework;



    /// <summary>
    /// Interaction logic for StopListProductAmountEditView.xaml
    /// </summary>
    public sealed partial class StopListProductAmountEditView {
        public StopListProductAmountEditView() {
            this.InitializeComponent();
        }
    }
}
