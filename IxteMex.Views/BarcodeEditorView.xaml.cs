/*
 * Code-behind for a barcode editor view. The constructor only loads the markup, so layout and
 * behavior live in the XAML and its bindings.
 */
#region

using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.Resources.Theme;

#endregion

namespace IxteMex.Views {
    public sealed partial class BarcodeEditorView {
        public BarcodeEditorView() {
            InitializeComponent();
        }
    }
}
