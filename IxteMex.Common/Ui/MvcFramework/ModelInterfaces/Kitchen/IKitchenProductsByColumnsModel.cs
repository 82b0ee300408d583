/*
 * Describes a column-based kitchen screen. It holds the full list of columns and a ScrollProxyList
 * of the columns in view, tracks the selected column, a selection mode, the selected blocks and a
 * selected order item, and offers methods to select blocks or an item. GetKitchenBlocks returns a
 * group of blocks starting from a given one.
 */
using System;
using System.Collections.Generic;

using IxteMex.Common.Ui.CustomControls;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenProductsByColumnsModel :
        IKitchenProductsBaseModel,
        IDisposable
    {
        IList<IKitchenBlocksColumn> Columns { get; }

        /// <summary>
        /// ViewColumns is typed separately from Columns as a ScrollProxyList of the same column
        /// type.
        /// </summary>
        ScrollProxyList<IKitchenBlocksColumn> ViewColumns { get; }

        int SelectedColumnIndex { get; }

        KitchenProductsSelectionMode SelectionMode { get; }

        IReadOnlyCollection<IKitchenBlock> SelectedBlocks { get; }

        IKitchenBlockOrderItemModel SelectedItem { get; }

        void SelectBlocks(IReadOnlyCollection<IKitchenBlock> blocks);

        void SelectItem(IKitchenBlockOrderItemModel item);

        /// <summary>
        /// Returns a read-only collection of blocks starting at firstBlock, which fits SelectBlocks
        /// taking that same collection type.
        /// </summary>
        IReadOnlyCollection<IKitchenBlock> GetKitchenBlocks(IKitchenBlock firstBlock);
    }
}
