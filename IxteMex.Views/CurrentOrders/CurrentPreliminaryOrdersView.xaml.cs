/*
 * Code-behind for the preliminary-orders view; its constructor only builds the components declared
 * in its XAML markup and adds no logic of its own.
 */
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.UserControls;

namespace IxteMex.Views.CurrentOrders
{
    /// <summary>
    /// Interaction logic for CurrentPreliminaryOrdersView.xaml
    /// </summary>
    public sealed partial class CurrentPreliminaryOrdersView : View
    {
        public CurrentPreliminaryOrdersView()
        {
            InitializeComponent();
        }
    }
}
