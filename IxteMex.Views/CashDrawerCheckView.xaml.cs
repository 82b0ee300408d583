/*
 * Code-behind for a cash-drawer check view. It gives keyboard focus to the numeric card field each
 * time that field becomes visible. Init unchecks the expand checkbox and returns the view so the
 * call can chain.
 */
#region

using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.CustomControls.Numpad;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

#endregion

namespace IxteMex.Views {
    public sealed partial class CashDrawerCheckView {

        public CashDrawerCheckView() {
            InitializeComponent();
        }

        private void numCard_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (numCard.IsVisible)
                numCard.Focus();
        }

        public CashDrawerCheckView Init() {
            chkExpand.IsChecked = false;
            return this;
        }
    }
}
