/*
 * Code-behind for a change view whose constructor only loads the XAML layout. No other logic lives
 * here.
 */
#region

using System.Windows.Controls;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

#endregion

namespace IxteMex.Views {
    public sealed partial class ChangeView {

        public ChangeView() {
            InitializeComponent();
        }
    }
}
