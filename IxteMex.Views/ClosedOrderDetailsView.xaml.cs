/*
 * Builds the view from its XAML and lets its tooltip react to every mouse press first.
 */
using System.Windows;
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Interaction logic for ClosedOrderDetailsView.xaml
    /// </summary>
    public sealed partial class ClosedOrderDetailsView : View
    {
        public ClosedOrderDetailsView()
        {
            InitializeComponent();
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // The preview event tunnels, so the tooltip sees the press before child controls can
            // handle it.
            tooltip.OnExternalMouseDown(e);
            base.OnPreviewMouseDown(e);
        }
    }
}
