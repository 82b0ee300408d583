/*
 * Code-behind for a XAML-defined view; the constructor only loads the markup.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class ProductSearchView
    {
        public ProductSearchView()
        {
            InitializeComponent();
        }
    }
}
