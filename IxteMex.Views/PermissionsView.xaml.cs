/*
 * Code-behind for the permissions view: it focuses the card number field when that field is shown,
 * and Init collapses the expander.
 */
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Framework.Common;

namespace IxteMex.Views
{
    using Brarovo.CashServer.Services;

    public sealed partial class PermissionsView
    {
        public PermissionsView()
        {
            InitializeComponent();
        }

        private void numCard_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus is taken only when the field becomes visible, not when it is hidden.
            if ((bool) e.NewValue)
                this.numCard.Focus();
        }

        /// <summary>
        /// Returns this view so the call can be chained.
        /// </summary>
        public PermissionsView Init()
        {
            this.chkExpand.IsChecked = false;
            return this;
        }
    }
}
