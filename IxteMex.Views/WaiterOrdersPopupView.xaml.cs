/*
 * Code-behind for a popup view whose constructor loads its XAML-declared content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class WaiterOrdersPopupView
    {
        public WaiterOrdersPopupView()
        {
            InitializeComponent();
        }
    }
}
