/*
 * Sealed View whose constructor just runs the XAML-generated InitializeComponent to create its
 * elements.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.Kitchen
{
    public sealed partial class KitchenProductsFilterEditView : View
    {
        public KitchenProductsFilterEditView()
        {
            InitializeComponent();
        }
    }
}
