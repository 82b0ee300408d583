/*
 * Code-behind whose constructor only loads the XAML layout and bindings for this view.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public partial class PrintStickersForRegularOrderAmountView
    {
        public PrintStickersForRegularOrderAmountView()
        {
            InitializeComponent();
        }
    }
}
