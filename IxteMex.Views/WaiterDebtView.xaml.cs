/*
 * Code-behind view; the constructor only loads its XAML-defined content.
 */
using System.Windows;

using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class WaiterDebtView
    {
        public WaiterDebtView()
        {
            InitializeComponent();
        }
	}
}
