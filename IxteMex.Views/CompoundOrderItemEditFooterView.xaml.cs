/*
 * Code-behind for a sealed View that adds no behaviour; its constructor only loads the layout from
 * XAML.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Interaction logic for CompoundOrderItemEditFooterView.xaml
    /// </summary>
    public sealed partial class CompoundOrderItemEditFooterView : View
    {
        public CompoundOrderItemEditFooterView()
        {
            InitializeComponent();
        }
    }
}
