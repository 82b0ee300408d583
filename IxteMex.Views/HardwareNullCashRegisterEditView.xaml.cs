/*
 * Code-behind for a WPF view; its constructor only loads the layout declared in XAML.
 */
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class HardwareNullCashRegisterEditView
    {
        public HardwareNullCashRegisterEditView()
        {
            InitializeComponent();
        }
    }
}
