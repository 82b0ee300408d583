/*
 * Code-behind for a view that builds its XAML-declared content in its constructor.
 */
using System.Windows;
using System.Windows.Controls;

using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class WaiterOrdersView
    {
        public WaiterOrdersView()
        {
            InitializeComponent();
        }
    }
}
