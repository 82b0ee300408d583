/*
 * Sealed View code-behind; construction just runs InitializeComponent to build the XAML markup.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.Kitchen
{
    public sealed partial class KitchenProductsByOrderView : View
    {
        public KitchenProductsByOrderView()
        {
            InitializeComponent();
        }
    }
}
