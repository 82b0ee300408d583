/*
 * Code-behind for a buttons view whose constructor only loads the markup-defined layout. No other
 * logic is here.
 */
#region

using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

#endregion

namespace IxteMex.Views {
    public sealed partial class ButtonsView {
        public ButtonsView() {
            InitializeComponent();
        }
    }
}
