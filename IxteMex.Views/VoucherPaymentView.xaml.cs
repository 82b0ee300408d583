/*
 * Code-behind for a view whose constructor loads its XAML-declared content via
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class VoucherPaymentView
    {
        public VoucherPaymentView()
        {
            InitializeComponent();
        }
    }
}
