/*
 * Code-behind for a WPF view on the framework's View base class; the constructor just loads the
 * XAML, which defines everything shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxteMex.Views.ProductStocks
{
    /// <summary>
    /// Interaction logic for ProductStockActionsView.xaml
    /// </summary>
    public sealed partial class ProductStockActionsView : Common.Ui.MvcFramework.View
    {
        public ProductStockActionsView()
        {
            InitializeComponent();
        }
    }
}
