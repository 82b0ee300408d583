/*
 * Code-behind for this view whose constructor only loads the markup-defined content.
 */
using IxteMex.Common.Ui.MvcFramework;

#nullable enable

namespace IxteMex.Views
{
    public sealed partial class CompoundOrderItemEditView : View
    {
        public CompoundOrderItemEditView()
        {
            InitializeComponent();
        }
    }
}
