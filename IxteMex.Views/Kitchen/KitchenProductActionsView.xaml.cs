/*
 * Code-behind for a View whose constructor only loads its XAML-declared layout.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.Kitchen
{
    public sealed partial class KitchenProductActionsView : View
    {
        public KitchenProductActionsView()
        {
            InitializeComponent();
        }
    }
}
