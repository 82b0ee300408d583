/*
 * Code-behind whose constructor only loads the markup-defined content of this screen view.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class CurrentCafeSessionOrdersScreenView : View
    {
        public CurrentCafeSessionOrdersScreenView()
        {
            InitializeComponent();
        }
    }
}
