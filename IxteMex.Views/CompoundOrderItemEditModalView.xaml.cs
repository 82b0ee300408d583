/*
 * Sealed View code-behind with no logic of its own; construction only calls InitializeComponent to
 * build the XAML layout.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Interaction logic for CompoundOrderItemEditModalView.xaml
    /// </summary>
    public sealed partial class CompoundOrderItemEditModalView : View
    {
        public CompoundOrderItemEditModalView()
        {
            InitializeComponent();
        }
    }
}
