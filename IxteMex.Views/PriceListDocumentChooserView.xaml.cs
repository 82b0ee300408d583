/*
 * Code-behind for a view defined entirely in XAML; the constructor only loads it.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class PriceListDocumentChooserView
    {
        public PriceListDocumentChooserView()
        {
            InitializeComponent();
        }
    }
}
