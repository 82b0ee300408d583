/*
 * Code-behind for the open-orders view, whose constructor only builds the components declared in
 * its XAML markup.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.CurrentOrders
{
    /// <summary>
    /// Interaction logic for CurrentOpenOrdersView.xaml
    /// </summary>
    public sealed partial class CurrentOpenOrdersView : View
    {
        public CurrentOpenOrdersView()
        {
            InitializeComponent();
        }
    }
}
