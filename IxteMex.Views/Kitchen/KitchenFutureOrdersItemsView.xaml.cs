/*
 * Code-behind for a WPF view on the framework's View base class; all behaviour comes from its XAML
 * markup.
 */
using System.Windows;

namespace IxteMex.Views.Kitchen
{
    /// <summary>
    /// Interaction logic for KitchenFutureOrdersItemsView.xaml
    /// </summary>
    public sealed partial class KitchenFutureOrdersItemsView : Common.Ui.MvcFramework.View
    {
        public KitchenFutureOrdersItemsView()
        {
            InitializeComponent();
        }
    }
}
