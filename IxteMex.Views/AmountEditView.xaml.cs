/*
 * Code-behind for an amount-entry view whose Init call sizes grid columns from the bound model.
 * Init must run after DataContext holds an amount-edit model, or it throws
 * InvalidOperationException.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Common.Ui.Resources.Theme;
using IxteMex.Controllers;

#endregion

namespace IxteMex.Views {
    public sealed partial class AmountEditView {
        public AmountEditView() {
            InitializeComponent();
        }

        public AmountEditView Init() {
            var model = DataContext as IAmountEditModel;
            if (model == null)
                throw new InvalidOperationException();

            // Time-span input gives the unit column the first theme width and hides the
            // extra-buttons column with zero width. Other modes use the second theme width for
            // both columns.
            measuringUnitColumn.Width = (model.InputValue.Mode == NumberValueInputModelMode.TimeSpan) ? new GridLength(ThemeManager.Grid_ColumnWidth) : new GridLength(ThemeManager.Grid_ColumnWidth_2);
            additionalButtonsColumn.Width = (model.InputValue.Mode == NumberValueInputModelMode.TimeSpan) ? new GridLength(0) : new GridLength(ThemeManager.Grid_ColumnWidth_2);
            // The balance-for-sell buttons column gets width only when the model enables it.
            useBalanceForCellButtonsColumn.Width = (model.UseBalanceForSell) ? new GridLength(ThemeManager.Grid_ColumnWidth_2) : new GridLength(0);
            return this;
        }
    }
}
