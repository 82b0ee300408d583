/*
 * Code-behind for a WPF view on the framework's View base class that only loads its XAML.
 */
using System.Windows;

namespace IxteMex.Views.ProductStocks
{
    /// <summary>
    /// Interaction logic for ProductStocksView.xaml
    /// </summary>
    public sealed partial class ProductStocksView : Common.Ui.MvcFramework.View
    {

        public ProductStocksView()
        {
            InitializeComponent();
        }

    }
}
