/*
 * Code-behind that loads the XAML and keeps the item list scrolled to its selection.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Interaction logic for ProductFullInfoView.xaml
    /// </summary>
    public sealed partial class ProductFullInfoView
    {
        public ProductFullInfoView()
        {
            InitializeComponent();
            // Each time the list gets a new DataContext, the selected item is scrolled into view.
            items.DataContextChanged += delegate { items.ScrollToSelectedItem(); };
        }
    }
}
