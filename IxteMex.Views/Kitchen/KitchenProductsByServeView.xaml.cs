/*
 * Builds the view from its XAML markup on construction and otherwise inherits everything from
 * View.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.Kitchen
{
    public sealed partial class KitchenProductsByServeView : View
    {
        public KitchenProductsByServeView()
        {
            InitializeComponent();
        }
    }
}
