/*
 * Code-behind for a cash-register info view. The constructor only loads the markup, which holds
 * all layout and bindings.
 */
#region

using System.Windows.Controls;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

#endregion

namespace IxteMex.Views {
    public sealed partial class CashRegistersInfoView {

        public CashRegistersInfoView() {
            InitializeComponent();
        }
    }
}
