/*
 * A sort-mode choice with a settable mode, display name and checked state.
 */
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenProductSortModeModel
    {
        KitchenProductSortMode SortMode { get; set; }

        string Name { get; set; }

        bool IsChecked { get; set; }
    }
}
