/*
 * Code-behind whose constructor only loads the view's markup-defined content.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class CookedProductsView : View
    {
        public CookedProductsView()
        {
            InitializeComponent();
        }
    }
}
