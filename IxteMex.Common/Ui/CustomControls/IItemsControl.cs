/*
 * Exposes an items control's host panel and its item container generator.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxteMex.Common.Ui.CustomControls
{
    public interface IItemsControl
    {
        Panel ItemsHostPanel { get; set; }
        IItemContainerGenerator ItemContainerGenerator { get; }
    }
}
