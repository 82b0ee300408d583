/*
 * Code-behind with no logic of its own beyond loading the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public partial class ProductSizeChooserView
    {
        public ProductSizeChooserView()
        {
            InitializeComponent();
        }
    }
}
